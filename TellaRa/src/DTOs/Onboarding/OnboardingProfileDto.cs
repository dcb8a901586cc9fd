/*
 * One profile returned by onboarding: whether the latest data policy is accepted, the portal role,
 * stubbed children and institution profiles, and optional consent-age and contact-editability
 * flags.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.ProfileModels;
using System.Collections.Generic;

namespace TellaRa.DTOs.Onboarding
{
    public class OnboardingProfileDto
    {
        public bool IsLatestDataPolicyAccepted { get; set; }
        public PortalRole PortalRole { get; set; }

        public List<StubbedChild> Children { get; set; }
        public List<StubbedInstitutionProfile> InstitutionProfiles { get; set; }

        public bool? OverConsentAge { get; set; }
        public bool? ContactInfoEditable { get; set; }
    }
}
