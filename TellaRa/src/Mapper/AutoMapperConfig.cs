/*
 * Builds the one AutoMapper instance the app shares. Initialize has each feature mapper register
 * its maps into a single configuration, compiles it, stores the result in AulaMapper, and only
 * then raises the Initialized flag. Code that reads AulaMapper must run after Initialize, and
 * IsInitialized reports that flag.
 */
using TellaRa.Mapper.Profile;
using TellaRa.Mapper.Recipients;
using TellaRa.Mapper.Messages;
using TellaRa.Mapper.Notifications;
using TellaRa.Mapper.Group;
using TellaRa.Mapper.Institution;
using TellaRa.Mapper.Consents;
using TellaRa.Mapper.Search;

namespace TellaRa.Mapper
{
    public static class AutoMapperConfig
    {
        public static AutoMapper.IMapper AulaMapper { get; set; }

        public static bool Initialized { get; set; }

        public static void Initialize()
        {
            var config = new AutoMapper.MapperConfiguration(cfg =>
            {
                // Null source collections map to null instead of to an empty collection.
                cfg.AllowNullCollections = true;
                ProfileMapper.CreateMap(cfg);
                RecipientMapper.CreateMap(cfg);
                MessagesMapper.CreateMap(cfg);
                EventMapper.CreateMap(cfg);
                InstitutionMapper.CreateMap(cfg);
                NotificationsMapper.CreateMap(cfg);
                GlobalSearchMapper.CreateMap(cfg);
                ConsentMapper.CreateMap(cfg);
                Gallery.GalleryMapper.CreateMap(cfg);
            });
            
            AulaMapper = config.CreateMapper();
            Initialized = true;
        }

        public static bool IsInitialized()
        {
            return Initialized;
        }
    }
}
