/*
 * Minimal child wrapper that exposes only its institution profile.
 */
using TellaRa.Models.ProfileModels;
namespace TellaRa.DTOs.Onboarding
{
    public class StubbedChild
    {
        public InstitutionProfileChild InstitutionProfile { get; set; }
    }
}
