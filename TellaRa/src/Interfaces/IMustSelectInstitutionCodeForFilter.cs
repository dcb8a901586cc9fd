/*
 * Returns the institution code that is currently selected for filtering.
 */
namespace TellaRa.Interfaces;

public interface IMustSelectInstitutionCodeForFilter
{
    public string GetSelectedInstitutionCodeForFilter();
}
