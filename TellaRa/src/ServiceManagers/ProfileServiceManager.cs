/*
 * Loads a user's profile into the app in a fixed order. It gets a valid account and loads the
 * login's profiles. It then turns away role mixes this app build does not serve and picks the role
 * to use. Finally it loads that role's profile context and stores it in the ProfileManager
 * singleton with the roles, onboarding flags and children's institution profiles; this step also
 * refreshes the groups. Failures come back as return codes, and a 403 is split into deactivated or
 * denied. The remaining methods fetch a profile context or contact lists without touching
 * ProfileManager.
 */
namespace TellaRa.ServiceManagers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Configuration;
    using DTOs.Onboarding;
    using Enums;
    using Enums.Login;
    using TellaRa.Interfaces;
    using Models.ProfileModels;
    using Models.ProfileModels.Contact;
    using Models.Web;
    using OAuth;
    using Services.Singleton;
    using Services.Web;
    using Utils;
    using ViewModels.ContactList;

    /// <summary>
    /// Fetches the signed-in user's profile from the backend and hands it to ProfileManager, so
    /// everything the screens read after sign-in is what the backend returned.
    /// </summary>
    public class ProfileServiceManager : GenericServiceManager<ProfileService>, IProfileServiceManager
    {
        private static ProfileServiceManager _instance;

        /// <summary>
        /// The instance is created on first read and reused after that. The public constructor
        /// still allows separate instances.
        /// </summary>
        public static ProfileServiceManager Instance => _instance ??= new ProfileServiceManager();

        public ProfileServiceManager() : base(new ProfileService())
        {
        }

        /// <summary>
        /// The interface method has no ignoreException parameter. Calls through the interface
        /// therefore catch exceptions and return Error.
        /// </summary>
        Task<UpdateProfileInformationReturnCodeEnum> IProfileServiceManager.UpdateAllProfileInformation(LoginData account, bool skipAdminChangeCheck) =>
            UpdateAllProfileInformation(account, skipAdminChangeCheck);

        /// <summary>
        /// Loads the login's profiles, checks that this app may be used with them, then loads the
        /// profile context of the role signed in with and puts it, with the roles and onboarding
        /// state, into ProfileManager. With ignoreException false a failure also throws.
        /// </summary>
        public async Task<UpdateProfileInformationReturnCodeEnum> UpdateAllProfileInformation(LoginData account = null,
            bool skipAdminChangeCheck = false, bool ignoreException = true)
        {
            try
            {
                // A caller may pass the account; otherwise the authentication manager supplies
                // one. With no account, the method returns Error before any request is made.
                account ??= await HttpClientManager.Instance.AuthenticationManager.GetValidAccount();
                if (account == null)
                {
                    return UpdateProfileInformationReturnCodeEnum.Error;
                }

                var profilesResponse = await Service.GetProfilesByLogin(account);
                // Errors are not shown here; the return code tells the caller what went wrong.
                await HandleResponseIgnoreError(profilesResponse);
                if (!profilesResponse.Success || profilesResponse.Data?.Profiles == null)
                {
                    return FailureCode(profilesResponse);
                }

                var loginProfiles = profilesResponse.Data.Profiles;
                // Each role appears once, so a login with two guardian profiles gives a single
                // Guardian entry.
                var portalRoles = loginProfiles.Select(p => p.PortalRole).Distinct().ToList();

                // The stored role is the one chosen by the button at sign-in. The check runs
                // before any profile context is loaded, so a rejected login leaves ProfileManager
                // unchanged.
                var wrongUserType = CheckPortalRoles(portalRoles, SecureStorageManager.GetPortalRole());
                if (wrongUserType != null)
                {
                    return wrongUserType.Value;
                }

                var portalRole = ChoosePortalRole(portalRoles, SecureStorageManager.GetPortalRole());
                var profileResponse = await Service.GetProfileContext(portalRole, account);
                await HandleResponseIgnoreError(profileResponse);
                if (!profileResponse.Success || profileResponse.Data == null)
                {
                    return FailureCode(profileResponse);
                }

                // The onboarding flags come from the first login profile with the chosen role.
                // Without one, SetProfile falls back to false or null.
                SetProfile(profileResponse.Data, portalRoles, loginProfiles.FirstOrDefault(p => p.PortalRole == portalRole));
                // Children are gathered from every login profile, not only the chosen role's.
                // Children without an institution profile are skipped.
                ProfileManager.Instance.AllChildrenInstitutionProfiles = loginProfiles
                    .SelectMany(p => p.Children ?? new List<StubbedChild>())
                    .Select(child => child.InstitutionProfile)
                    .Where(child => child != null)
                    .ToList();
                return UpdateProfileInformationReturnCodeEnum.Success;
            }
            catch (Exception e) when (ignoreException)
            {
                LogUtils.LogExceptionForReport(e, "ProfileServiceManager.UpdateAllProfileInformation failed", LogLevel.Warning);
                return UpdateProfileInformationReturnCodeEnum.Error;
            }
        }

        private static UpdateProfileInformationReturnCodeEnum FailureCode(AulaServiceResponse response)
        {
            // Only a 403 is split: sub code 33 gives ErrorUserDeactivated, and any other sub code
            // gives ErrorUserAccessDenied. Every other status gives Error.
            if (response.Status.HttpCode == 403)
            {
                return response.Status.SubCode == 33
                    ? UpdateProfileInformationReturnCodeEnum.ErrorUserDeactivated
                    : UpdateProfileInformationReturnCodeEnum.ErrorUserAccessDenied;
            }

            return UpdateProfileInformationReturnCodeEnum.Error;
        }

        /// <summary>
        /// The staff app is for employees only. The private app is for guardians and children: a
        /// login with only an employee or only an OTP profile is turned away, and so is a login
        /// whose role does not match the button pressed (child or guardian).
        /// </summary>
        public static UpdateProfileInformationReturnCodeEnum? CheckPortalRoles(List<PortalRole> portalRoles, PortalRole? pressedRole)
        {
            // In the staff app, any Employee profile is enough. Otherwise, a login with a Child
            // profile is reported as a child, and anything else as a guardian.
            if (Conf.IsStaffApp)
            {
                if (portalRoles.Contains(PortalRole.Employee))
                {
                    return null;
                }

                return portalRoles.Contains(PortalRole.Child)
                    ? UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsChild
                    : UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsGuardian;
            }

            // In the private app, roles [Employee, Otp] give WrongUserTypeLoggedInAsOTP here.
            // Roles [Guardian] with the child button pressed pass this check and are turned away
            // below.
            if (!portalRoles.Contains(PortalRole.Guardian) && !portalRoles.Contains(PortalRole.Child))
            {
                return portalRoles.Contains(PortalRole.Otp)
                    ? UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsOTP
                    : UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsEmployee;
            }

            // The returned code names the role the login has, not the one pressed. Pressing the
            // child button with a guardian-only login reports a guardian.
            if (pressedRole == PortalRole.Child && !portalRoles.Contains(PortalRole.Child))
            {
                return UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsGuardian;
            }

            if (pressedRole == PortalRole.Guardian && !portalRoles.Contains(PortalRole.Guardian))
            {
                return UpdateProfileInformationReturnCodeEnum.WrongUserTypeLoggedInAsChild;
            }

            // A null pressed role skips both button checks, so the login passes.
            return null;
        }

        /// <summary>
        /// The role of the button pressed when the login has it; otherwise the app's own role.
        /// </summary>
        private static PortalRole ChoosePortalRole(List<PortalRole> portalRoles, PortalRole? pressedRole)
        {
            // The pressed role wins only when the login has it. Otherwise the staff app uses
            // Employee, and the private app prefers Guardian over Child: [Guardian, Child] with no
            // button pressed gives Guardian.
            if (pressedRole.HasValue && portalRoles.Contains(pressedRole.Value))
            {
                return pressedRole.Value;
            }

            if (Conf.IsStaffApp)
            {
                return PortalRole.Employee;
            }

            return portalRoles.Contains(PortalRole.Guardian) ? PortalRole.Guardian : PortalRole.Child;
        }

        private static void SetProfile(Profile profile, List<PortalRole> portalRoles, OnboardingProfileDto loginProfile)
        {
            var profileManager = ProfileManager.Instance;
            profileManager.Profile = profile;
            profileManager.PortalRoles = portalRoles;
            profileManager.IsLatestDataPolicyAccepted = loginProfile?.IsLatestDataPolicyAccepted ?? false;
            profileManager.IsContactInfoEditable = loginProfile?.ContactInfoEditable ?? false;
            profileManager.OverConsentAge = loginProfile?.OverConsentAge;
            profileManager.HasNewInstitutionForMasterDataOnboarding =
                loginProfile?.InstitutionProfiles?.Any(i => i.NewInstitutionProfile) ?? false;

            // Groups are refreshed from the new profile only after ProfileManager holds it.
            GroupServiceManager.UpdateGroups(profile);
        }

        /// <summary>
        /// The profile context of the given role, as the backend returns it; ProfileManager is not
        /// changed.
        /// </summary>
        public async Task<AulaServiceResponse<Profile>> GetProfile(bool silently, PortalRole portalRole)
        {
            var response = await Service.GetProfileContext(portalRole);
            // silently only decides whether errors are shown; the response is returned either way
            // for the caller to inspect.
            if (silently)
            {
                await HandleResponseIgnoreError(response);
            }
            else
            {
                await HandleResponseShowError(response);
            }

            return response;
        }

        public async Task<ContactListSimpleItemViewModel[]> GetContactList(GetProfileContactListRequestModel request)
        {
            var response = await Service.GetContactList(request);
            await HandleResponseShowError(response);
            return ToItems(response);
        }

        public async Task<ContactListSimpleItemViewModel[]> GetContactListForContactParent(GetProfileContactListForContactParentRequestModel request)
        {
            var response = await Service.GetContactParents(request);
            await HandleResponseShowError(response);
            return ToItems(response);
        }

        private static ContactListSimpleItemViewModel[] ToItems(AulaServiceResponse<List<ContactListInstitutionProfileResultModel>> response)
        {
            // A missing response or missing data gives an empty array, so this method never
            // returns null.
            return response?.Data?.Select(profile => new ContactListSimpleItemViewModel(profile)).ToArray()
                   ?? Array.Empty<ContactListSimpleItemViewModel>();
        }
    }
}
