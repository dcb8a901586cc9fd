/*
 * Carries a settable Alias flag on profile data transfer objects.
 */
namespace TellaRa.Interfaces.Profile;

public interface IProfileDtoWithAlias
{
    bool Alias { get; set; }
}
