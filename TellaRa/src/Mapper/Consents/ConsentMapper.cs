/*
 * Registers AutoMapper conversions that turn consent DTOs into view models and parse answer and
 * status strings into enums. CreateMap is the single entry point and adds all three groups to one
 * configuration. The model maps depend on that: AllowedAnswers is converted through the runtime
 * mapper, so the string-to-ConsentAnswerEnum map must be in the same configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Consents;
using TellaRa.Models.Consents;
using TellaRa.ViewModels.Consent;
using AutoMapper;

namespace TellaRa.Mapper.Consents;

public class ConsentMapper
{
    public static void CreateMap(IMapperConfigurationExpression cfg)
    {
        CreateMapConsentAnswerToEnum(cfg);
        CreateMapConsentStatusToEnum(cfg);
        CreateMapForConsentModel(cfg);
    }

    private static void CreateMapForConsentModel(IMapperConfigurationExpression cfg)
    {
        // The ignored members are left at whatever the destination object already holds rather
        // than being filled from the DTO.
        cfg.CreateMap<ConsentResponsesDTO, SingleConsentResponseViewModel>()
            .ForMember(x => x.SwitcherOnOrOff, opt => opt.Ignore())
            .ForMember(x => x.IsShown, opt => opt.Ignore())
            .ForMember(x => x.SmallConsentSwitch, opt => opt.Ignore())
            .ForMember(x => x.FirstLargeConsentSwitch, opt => opt.Ignore())
            .ForMember(x => x.SecondLargeConsentSwitch, opt => opt.Ignore())
            .ForMember(x => x.ThirdLargeConsentSwitch, opt => opt.Ignore())
            .ForMember(x => x.NewConsentResponseAnswer, opt => opt.Ignore())
            .ForMember(x => x.ValidationFlag, opt => opt.Ignore())
            .ForMember(dest => dest.AllowedAnswers, opt =>
                opt.MapFrom((src, _, _, ctx) =>
                    (src.AllowedAnswers ?? Array.Empty<string>())
                        .Select(answer => ctx.Mapper.Map<ConsentAnswerEnum>(answer))
                        .ToArray()
                )
            );

        cfg.CreateMap<InstitutionProfileConsentDTO, SingleInstitutionProfileConsentViewModel>()
            .ForMember(x => x.IsAllOn, opt => opt.Ignore())
            .ForMember(x => x.IsAllOff, opt => opt.Ignore())
            .ForMember(x => x.ConsentResponsesViewModel, opt =>
                opt.MapFrom(s => s.ConsentResponses ?? new List<ConsentResponsesDTO>())
            );
    }

    private static void CreateMapConsentAnswerToEnum(IMapperConfigurationExpression cfg)
    {
        // Matching is case- and whitespace-insensitive. Null and any unlisted text both fall
        // through to Other.
        cfg.CreateMap<string, ConsentAnswerEnum>()
            .ConvertUsing((consentAnswer, _) =>
                consentAnswer?.Trim().ToLowerInvariant() switch
                {
                    "accepted" => ConsentAnswerEnum.Accepted,
                    "declined" => ConsentAnswerEnum.Declined,
                    "class_or_stue" => ConsentAnswerEnum.Class,
                    "year_and_sfo" => ConsentAnswerEnum.Year,
                    "institution" => ConsentAnswerEnum.Institution,
                    "not_at_all" => ConsentAnswerEnum.NotAtAll,
                    _ => ConsentAnswerEnum.Other
                }
            );
    }

    private static void CreateMapConsentStatusToEnum(IMapperConfigurationExpression cfg)
    {
        // Only "active" and "pending" are recognised after trimming and lowercasing. "ACTIVE "
        // gives Active, while null, "inactive" or any typo gives Deactive.
        cfg.CreateMap<string, Status>()
            .ConvertUsing((consentStatus, _) =>
                consentStatus?.Trim().ToLowerInvariant() switch
                {
                    "active" => Status.Active,
                    "pending" => Status.Pending,
                    _ => Status.Deactive
                }
            );
    }
}
