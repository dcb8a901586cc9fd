/*
 * Updates all profile information, optionally for a given account, and returns a result code enum.
 */
using TellaRa.Enums.Login;
using TellaRa.OAuth;

namespace TellaRa.Interfaces;

public interface IProfileServiceManager
{
    Task<UpdateProfileInformationReturnCodeEnum> UpdateAllProfileInformation(LoginData account = null, bool skipAdminChangeCheck = false);
}
