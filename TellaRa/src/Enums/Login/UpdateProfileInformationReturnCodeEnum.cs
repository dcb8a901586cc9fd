/*
 * Outcomes of a profile update: Success 0, then error codes, of which four name the logged-in user
 * type.
 */
namespace TellaRa.Enums.Login;

public enum UpdateProfileInformationReturnCodeEnum
{
    Success,
    Error,
    ErrorUserDeactivated,
    ErrorUserAccessDenied,
    WrongUserTypeLoggedInAsEmployee,
    WrongUserTypeLoggedInAsGuardian,
    WrongUserTypeLoggedInAsChild,
    WrongUserTypeLoggedInAsOTP
}
