/*
 * Onboarding response holding a list of profile entries.
 */
using TellaRa.Models.ProfileModels;
using System.Collections.Generic;

namespace TellaRa.DTOs.Onboarding
{
    public class OnboardingResponseDto
    {
        public List<OnboardingProfileDto> Profiles { get; set; }
    }
}
