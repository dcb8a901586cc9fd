using TellaRa.Models.Gallery;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using AutoMapper;

namespace TellaRa.Mapper.Gallery;

/// <summary>
/// Mapper to map incoming information to our local models.
/// </summary>
public class GalleryMapper
{
    /// <summary>
    /// Configures the mapping between incoming data models and the ViewModels used in the application.
    /// This method sets up the necessary mappings for `AlbumDto` to `AlbumViewModel` and `AulaFileResultDto` to `MediaViewModel`.
    /// </summary>
    /// <param name="cfg">
    /// The configuration expression from AutoMapper used to configure the mapping between the domain models and view models.
    /// </param>
    public static void CreateMap(IMapperConfigurationExpression cfg)
    {
        // Each call adds an independent map, so the order of these two calls does not matter.
        CreateMapForAlbumViewModel(cfg);
        CreateMapForMediaViewModel(cfg);
    }

    /// <summary>
    /// Configures the mapping between the <see cref="AlbumDto"/> data transfer object and the <see cref="AlbumViewModel"/>.
    /// </summary>
    /// <param name="cfg">The AutoMapper configuration to which the mappings are added.</param>
    /// <remarks>
    /// This method sets up a mapping where the <see cref="AlbumViewModel.SharedGroups"/>,
    /// <see cref="AlbumViewModel.Institution"/>, <see cref="AlbumViewModel.ModelState"/>, <see cref="AlbumViewModel.Notifications"/>,
    /// and <see cref="AlbumViewModel.DeleteNotifications"/> properties are ignored during mapping.
    /// These properties are expected to be handled separately.
    /// </remarks>
    private static void CreateMapForAlbumViewModel(IMapperConfigurationExpression cfg)
    {
        // Every property listed here is filled in by the app after mapping; without the Ignore
        // calls, destination members with no matching source member would fail AutoMapper
        // configuration validation.
        cfg.CreateMap<AlbumDto, AlbumViewModel>()
            .ForMember(x => x.SharedGroups, opt =>
            {
                // Each ignored member keeps whatever value the view model already holds, including
                // its constructor default, when mapping into a new instance.
                opt.Ignore();
            })
            .ForMember(x => x.Institution, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.ModelState, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.Notifications, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.DeleteNotifications, opt =>
            {
                opt.Ignore();
            });
    }

    /// <summary>
    /// Configures the mapping between AulaFileResultDto and MediaViewModel.
    /// </summary>
    /// <param name="cfg">The AutoMapper configuration to which the mapping profile is added.</param>
    /// <remarks>
    /// This method sets up a mapping profile from the AulaFileResultDto, a result model from an API call,
    /// to the MediaViewModel used in the application. It defines mappings for each property, with some
    /// properties like Title, Description, Duration, Tags, SharedWith, MediaType, and MediaTypeEnum
    /// configured to be ignored as they involve custom handling or conversion.
    /// </remarks>
    private static void CreateMapForMediaViewModel(IMapperConfigurationExpression cfg)
    {
        // All other MediaViewModel members are mapped by matching name from AulaFileResultDto, so
        // renaming a property on either side silently changes what gets copied.
        cfg.CreateMap<AulaFileResultDto, MediaViewModel>()
            .ForMember(x => x.Title, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.Description, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.Duration, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.Tags, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.SharedWith, opt =>
            {
                opt.Ignore();
            })
            .ForMember(x => x.MediaType, opt =>
            {
                // MediaType and MediaTypeEnum are ignored together; the app sets both itself, so a
                // mapped source value cannot leave the two out of step.
                opt.Ignore();
            })
            .ForMember(x => x.MediaTypeEnum, opt =>
            {
                opt.Ignore();
            });
    }
}
