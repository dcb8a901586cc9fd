/*
 * Registers AutoMapper conversions that turn role strings into the two role enums, falling back to
 * a default for unrecognised text, plus a ChildProfile to InstitutionProfileChild map. CreateMap
 * must run on the configuration expression before the mapper is built, so these maps exist when
 * mapping happens.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.ProfileModels;
using AutoMapper;

namespace TellaRa.Mapper.Profile;

public static class ProfileMapper
{
    /// <summary>
    /// Values act as reverse-lookup keys, so each must be lowercase and distinct; any string not
    /// listed becomes PortalRole.Other.
    /// </summary>
    static readonly Dictionary<PortalRole, string> PortalRoleToStringDictionary = new()
    {
        [PortalRole.Child] = "child",
        [PortalRole.Employee] = "employee",
        [PortalRole.Guardian] = "guardian",
        [PortalRole.Other] = "other",
    };
    /// <summary>
    /// Matching is exact after lowercasing, so "Preschool-Teacher" gives PreschoolTeacher, but
    /// "PreschoolTeacher" becomes "preschoolteacher", is not found, and yields Unknown.
    /// </summary>
    static readonly Dictionary<InstitutionRole, string> InstitutionRoleToStringDictionary = new()
    {
        [InstitutionRole.Unknown] = "unknown",
        [InstitutionRole.Guardian] = "guardian",
        [InstitutionRole.Daycare] = "daycare",
        [InstitutionRole.Leader] = "leader",
        [InstitutionRole.PreschoolTeacher] = "preschool-teacher",
        [InstitutionRole.Teacher] = "teacher",
        [InstitutionRole.EarlyStudent] = "early-student",
        [InstitutionRole.MiddleLateStudent] = "middle-late-student",
        [InstitutionRole.Child] = "child",
        [InstitutionRole.Other] = "other",
    };
    public static void CreateMap(IMapperConfigurationExpression cfg)
    {
        // Each call registers a separate string-to-enum converter, with its own fallback value.
        CreateMapForEnums(cfg, PortalRoleToStringDictionary, PortalRole.Other);
        CreateMapForEnums(cfg, InstitutionRoleToStringDictionary, InstitutionRole.Unknown);
        CreateMapForChildProfile(cfg);
    }
    private static void CreateMapForChildProfile(IMapperConfigurationExpression cfg)
    {
        // Two source members with different names are wired explicitly. Ignored members are
        // skipped during mapping and excluded from AutoMapper's unmapped-member validation.
        cfg.CreateMap<ChildProfile, InstitutionProfileChild>()
            .ForMember(dest => dest.InstitutionCode, opt => opt.MapFrom(src => src.InstCode))
            .ForMember(dest => dest.InstitutionProfileId, opt => opt.MapFrom(src => src.InstProfileId))
            .ForMember(dest => dest.InstitutionRole, opt => opt.Ignore())
            .ForMember(dest => dest.CommunicationBlock, opt => opt.Ignore())
            .ForMember(dest => dest.UploadBlock, opt => opt.Ignore())
            .ForMember(dest => dest.Email, opt => opt.Ignore())
            .ForMember(dest => dest.Phone, opt => opt.Ignore())
            .ForMember(dest => dest.Address, opt => opt.Ignore())
            .ForMember(dest => dest.Birthday, opt => opt.Ignore())
            .ForMember(dest => dest.Relations, opt => opt.Ignore())
            .ForMember(dest => dest.Alias, opt => opt.Ignore())
            .ForMember(dest => dest.InstitutionName, opt => opt.Ignore())
            .ForMember(dest => dest.MunicipalityCode, opt => opt.Ignore())
            .ForMember(dest => dest.MunicipalityName, opt => opt.Ignore())
            .ForMember(dest => dest.UniPersonId, opt => opt.Ignore())
            .ForMember(dest => dest.MailBoxId, opt => opt.Ignore())
            .ForMember(dest => dest.LastName, opt => opt.Ignore())
            .ForMember(dest => dest.FullName, opt => opt.Ignore())
            .ForMember(dest => dest.Metadata, opt => opt.Ignore())
            .ForMember(dest => dest.Role, opt => opt.Ignore())
            .ForMember(dest => dest.EncryptionKey, opt => opt.Ignore())
            .ForMember(dest => dest.MainGroup, opt => opt.Ignore());
    }

    private static void CreateMapForEnums<T>(IMapperConfigurationExpression cfg, Dictionary<T, string> dict, T defaultValue)
    {
        // This converter handles every string-to-T mapping in the configuration, not just one
        // property.
        cfg.CreateMap<string, T>().ConvertUsing((role, _) =>
        {
            role = role.ToLower();
            // The dictionary is searched by value: ContainsValue checks presence and
            // FirstOrDefault fetches the key, so "TEACHER" becomes "teacher" and then
            // InstitutionRole.Teacher.
            return dict.ContainsValue(role) ? dict.FirstOrDefault(x => x.Value == role).Key : defaultValue;
        });
    }
}
