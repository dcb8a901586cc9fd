/*
 * Exposes both an institution profile id and a profile id.
 */
namespace TellaRa.Interfaces.Profile;

public interface IInstitutionProfile
{
    long InstitutionProfileId { get; }
    long ProfileId { get; }
}
