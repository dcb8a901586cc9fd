using TellaRa.Models.Institutions;
using TellaRa.ViewModels;
using AutoMapper;

namespace TellaRa.Mapper.Institution
{
    /// <summary>
    /// Static holder for institution mappings, added to the shared configuration by the caller.
    /// </summary>
    public static class InstitutionMapper
    {
        /// <summary>
        /// Configures the mapping between domain classes and view models within the mapper configuration expression.
        /// </summary>
        /// <param name="cfg">The mapper configuration expression to add mapping profiles to.</param>
        public static void CreateMap(IMapperConfigurationExpression cfg)
        {
            CreateMapForInstitution(cfg);
        }

        /// <summary>
        /// Creates a mapping configuration for the <see cref="Models.Institutions.Institution"/> and <see cref="InstitutionViewModel"/> types.
        /// </summary>
        /// <param name="cfg">The mapper configuration expression where the map will be defined.</param>
        /// <remarks>
        /// The mapping skips the <c>IsSelected</c> property of <see cref="InstitutionViewModel"/>.
        /// </remarks>
        private static void CreateMapForInstitution(IMapperConfigurationExpression cfg)
        {
            // IsSelected is screen state set by the app; ignoring it keeps configuration
            // validation passing and stops mapping from resetting a selection.
            cfg.CreateMap<Models.Institutions.Institution, InstitutionViewModel>()
                .ForMember(dest => dest.IsSelected, opt => { opt.Ignore(); });
        }
    }
}
