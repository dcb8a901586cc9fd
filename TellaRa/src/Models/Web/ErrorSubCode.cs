namespace TellaRa.Models.Web;

/// <summary>
/// Error sub-codes that a service manager compares with WebResponseStatus.SubCode. The first
/// commit names this one without its number, so it takes the first number that
/// WebResponseStatusSubCodeConstants leaves free.
/// </summary>
public enum ErrorSubCode
{
    NotAllowedToShareWithOtherMunicipalities = 13
}
