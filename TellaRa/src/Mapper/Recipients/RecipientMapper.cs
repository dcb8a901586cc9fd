/*
 * Registers an AutoMapper conversion from the relation text the server sends to UserRelationType,
 * so mapped models get an enum value instead of a raw string.
 */
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Models;
using TellaRa.Models.Institutions;
using TellaRa.Models.SearchRecipients;
using TellaRa.Utils;

namespace TellaRa.Mapper.Recipients;

public static class RecipientMapper
{
    public static void CreateMap(AutoMapper.IMapperConfigurationExpression cfg)
    {
        CreateMapForRecipientEnums(cfg);
    }

    private static void CreateMapForRecipientEnums(AutoMapper.IMapperConfigurationExpression cfg)
    {
        // Matching is exact and case-sensitive. "child" gives Child, but "Child", an empty string
        // or any unlisted value such as "employee" falls through to Others.
        cfg.CreateMap<string, UserRelationType>().ConvertUsing((messageType, _) =>
        {
            switch (messageType)
            {
                case "child":
                    return UserRelationType.Child;
                case "guardian":
                    return UserRelationType.Guardian;
                case "teacher":
                    return UserRelationType.Teacher;
                default:
                    return UserRelationType.Others;
            }
        });
    }
}
