/*
 * Implementers hold a settable, nullable institution code used for filtering.
 */
namespace TellaRa.Interfaces;

public interface ICanBeFilteredWithInstitutionCode
{
    string? SelectedInstitutionCodeForFilter { get; set; }
}
