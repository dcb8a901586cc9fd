/*
 * Loads the members of one group and groups them by portal role for display. The set of roles
 * asked for comes from the constructor: an optional role, plus Otp when asked. GetMemberships
 * reports the outcome through a delegate, and HandleGetMemberShipFailed shows the matching error
 * dialog. Assigning GroupMemberShipList also rebuilds ProfileItemList, so the two always match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.common;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Exceptions.API;
using TellaRa.Models.Common;
using TellaRa.Models.Groups;
using TellaRa.Models.Groups.GetMemberships;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;

namespace TellaRa.ViewModels.Groups {
    public class GroupMembershipViewModel: BaseViewModel {
        public GroupMembershipViewModel(
            long groupId,
            PortalRole? portalRole = null,
            bool shouldIncludeOtp = false,
                            IGroupServiceManager service = null
        ) {
            GroupId          = groupId;
            PortalRole       = portalRole;
            ShouldIncludeOtp = shouldIncludeOtp;
            _groupServiceManager = service ?? new GroupServiceManager();
        }

        public static string PageTitle => "GROUP_MEMBERS_TITLE".Translate();

        private List<ProfileRecipientViewModel> _groupMemberShipList;

        /// <summary>
        /// The private setter is the only way the list changes, and it keeps ProfileItemList in
        /// step with it.
        /// </summary>
        public  List<ProfileRecipientViewModel> GroupMemberShipList {
            get => _groupMemberShipList;
            private set {
                _groupMemberShipList = value;
                ProfileItemList      = CalculateGroupMembershipTypeFromGroupMemberShips(_groupMemberShipList);
            }
        }

        public IEnumerable<GroupMembershipGroupingByProfileTypeViewModel> ProfileItemList { get; set; }

        private          long            GroupId              { get; }
        private          PortalRole?     PortalRole           { get; }
        private          bool            ShouldIncludeOtp     { get; }
        private IGroupServiceManager _groupServiceManager;

        private const int MaximumFetchMembersNumber = 100;

        /// <summary>
        /// If neither a role nor Otp is set, an empty role list is sent. A null result calls
        /// neither delegate method. Only ApiFailWithDetailsException is turned into
        /// OnGetMemberShipFailed, and other exceptions reach the caller.
        /// </summary>
        public async Task GetMemberships(IGetMembershipProcessingDelegate processingDelegate) {
            try {
                var types = new List<PortalRole>();
                if (PortalRole.HasValue) {
                    types.Add(PortalRole.Value);
                }

                if (ShouldIncludeOtp) {
                    types.Add(Enums.PortalRole.Otp);
                }

                var memberships = await _groupServiceManager.GetMembershipsLight(GroupId, null, types);
                if (memberships != null) {
                    GroupMemberShipList = memberships;
                    processingDelegate.OnGetMemberShipSuccessfully();
                }
            }
            catch (ApiFailWithDetailsException<object>) {
                processingDelegate.OnGetMemberShipFailed();
            }
        }

        /// <summary>
        /// Shows a dialog with only an OK button and returns the dialog service's result.
        /// </summary>
        public async Task<bool> HandleGetMemberShipFailed() =>
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                new ConfirmBoxTexts {
                    Description = "GROUP_GET_MEMBERSHIP_FAILED".Translate(),
                    OKBtnTxt    = ConfirmBoxTexts.GenericOkBtnTitle
                }
            );

        /// <summary>
        /// Always false here, so the warning text is never switched on by this property.
        /// </summary>
        public bool IsMoreThan100Members => false;
        public static string MoreThan100MembersWarning => "GROUP_MEMBERSHIP_LARGER_THAN_100_WARNING".Translate();

        ~GroupMembershipViewModel() {
            _groupServiceManager = null;
        }
        
        /// <summary>
        /// Never returns null: a null or empty input gives an empty list. Roles A, B, A give two
        /// groups, A with two members first, because groups follow the order in which each role
        /// first appears. Members inside a group are sorted by RegularText.
        /// </summary>
        private static List<GroupMembershipGroupingByProfileTypeViewModel> CalculateGroupMembershipTypeFromGroupMemberShips(List<ProfileRecipientViewModel> memberships) {
            var result = new List<GroupMembershipGroupingByProfileTypeViewModel>();
            if (memberships is not null && memberships.Any()) {
                result = memberships.GroupBy(x => x.PortalRole).Select(
                    grp => new GroupMembershipGroupingByProfileTypeViewModel(
                        grp.Key,
                        grp.ToList().CalculateProfileItemsFromGroupMemberShips().OrderBy(item => item.RegularText)
                           .ToList()
                    )
                ).ToList();
            }

            return result;
        }
    }
}
