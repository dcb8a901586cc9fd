/*
 * Registers one AutoMapper converter that turns a group status string into the GroupStatus enum,
 * ignoring case.
 */
using TellaRa.Enums;
using AutoMapper;

namespace TellaRa.Mapper.Group
{
    public static class GroupMapper
    {
        public static void CreateMap(IMapperConfigurationExpression cfg)
        {
            CreateMapForGroupStatus(cfg);
        }

        private static void CreateMapForGroupStatus(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<string, GroupStatus>().ConvertUsing((messageType, _) =>
            {
                // "Active" and "ACTIVE" both give Active. Any other text, including an empty
                // string, gives Unidentified.
                return messageType.ToLower() switch
                {
                    "active" => GroupStatus.Active,
                    "inactive" => GroupStatus.Inactive,
                    _ => GroupStatus.Unidentified,
                };
            });
        }
    }
}
