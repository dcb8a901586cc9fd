/*
 * Kinds of contact information: mobile number, email, home number or other.
 */
namespace TellaRa.ViewModels.MasterData;

public enum ContactInfoTypeEnum
{
    MobileNumber,
    Email,
    HomeNumber,
    Other
}
