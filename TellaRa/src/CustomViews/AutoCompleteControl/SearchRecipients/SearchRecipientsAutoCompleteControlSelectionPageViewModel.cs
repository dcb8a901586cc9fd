/*
 * Backs the recipient search picker. A search fills grouped results, RowsCal maps them to
 * index-addressable rows, and taps go to each row's own selection logic, which edits a copy of the
 * selected list that then replaces SelectedData. Instances come from Create, since the constructor
 * is protected; Create wires the data source, the selection filter and a click hook that warns
 * about recipients outside the admin authority. RowsCal is refreshed only in MakeSearch, so rows
 * always reflect the last completed search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaToast;
using TellaRa.CustomViews.AutoComplete;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Models.Institutions;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    public class SearchRecipientsAutoCompleteControlSelectionPageViewModel : AutoCompleteControlSelectionPageViewModel
    {
        /// <summary>
        /// Decides which rows can be selected and how selection cascades; Create replaces this
        /// default with the supplied config.
        /// </summary>
        public SearchRecipientCellDataConfig SearchRecipientConfig { get; set; } = new SearchRecipientCellDataConfig(SearchRecipientTypeEnum.AllInDefault);

        public SearchRecipientRowsCalculation RowsCal = new SearchRecipientRowsCalculation();

        protected SearchRecipientsAutoCompleteControlSelectionPageViewModel()
        {
        }

        public static SearchRecipientsAutoCompleteControlSelectionPageViewModel Create(DataSourceDelegate dataProvider, SearchRecipientTypeEnum searchRecipientType = SearchRecipientTypeEnum.AllInDefault, bool isSingleSelection = false, bool allowCallOnInitialFocus = false, List<PermissionEnum> permissions = null)
        {
            return Create(dataProvider, new SearchRecipientCellDataConfig(searchRecipientType), isSingleSelection, allowCallOnInitialFocus, permissions);
        }

        public static SearchRecipientsAutoCompleteControlSelectionPageViewModel Create(DataSourceDelegate dataProvider, SearchRecipientCellDataConfig config, bool isSingleSelection = false, bool allowCallOnInitialFocus = false, List<PermissionEnum> permissions = null)
        {
            var searchRecipientsAutoCompleteControlSelectionPageViewModel = new SearchRecipientsAutoCompleteControlSelectionPageViewModel { SearchRecipientConfig = config, FilterSelectedData = DefaultFilterSelectedDataDelegate, OnCellClickBeginning = OnRecipientClickBeginning, SingleSelection = isSingleSelection, AllowCallOnInitialFocus = allowCallOnInitialFocus, Permissions = permissions };
            searchRecipientsAutoCompleteControlSelectionPageViewModel.DataSourceProvider += dataProvider;
            return searchRecipientsAutoCompleteControlSelectionPageViewModel;
        }

        /// <summary>
        /// Never cancels a click: it always completes with true and at most shows a warning toast.
        /// Recipients that aren't cell data, or that have no institution code, skip the authority
        /// check.
        /// </summary>
        public static Task<bool> OnRecipientClickBeginning(IControlWithText recipient)
        {
            if (recipient is not ISearchRecipientCellData searchRecipient || string.IsNullOrEmpty(searchRecipient.InstitutionCode))
            {
                return Task.FromResult(true);
            }

            var sendingOutsideAuthorityWarning = IsSendingOutsideAuthority(searchRecipient);

            if (!string.IsNullOrEmpty(sendingOutsideAuthorityWarning))
            {
                ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().ShowToast(sendingOutsideAuthorityWarning, AulaToastType.Warning);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the translated warning when the recipient's institution is outside the admin
        /// authority and null when it is inside, so the caller tests for an empty string rather
        /// than a bool.
        /// </summary>
        static string IsSendingOutsideAuthority(ISearchRecipientCellData recipient)
        {
            return ProfileManager.Instance.InstitutionIsInAdminAuthority(recipient)
                ? null
                : "MESSAGE_ADD_RECIPIENTS_EXTERNAL".Translate();
        }
        
        /// <summary>
        /// Drops redundant entries from a selection: profiles already covered by a selected role
        /// grouping are removed, and so is the grouping itself when its upper-level entity is also
        /// selected. For example, [entity E, grouping G under E, profile P in G] becomes [E]. Null
        /// input yields an empty list.
        /// </summary>
        public static async Task<IEnumerable<IControlWithText>> DefaultFilterSelectedDataDelegate(IEnumerable<IControlWithText> selectedData)
        {
            if (selectedData is null)
            {
                return new List<IControlWithText>();
            }

            var updatedData = selectedData.ToList();

            foreach (var roleGrouping in selectedData.OfType<RecipientRoleGroupingViewModel>())
            {
                foreach (var recipient in roleGrouping.Profiles ?? new List<ProfileRecipientViewModel>())
                {
                    updatedData.RemoveAll(new Predicate<IControlWithText>(x => recipient.Equals(x)));
                }

                if (selectedData.Contains(roleGrouping.UpperLevelEntity))
                {
                    updatedData.RemoveAll(new Predicate<IControlWithText>(x => roleGrouping.Equals(x)));
                }
            }

            return updatedData;
        }

        public override async Task MakeSearch(string text, CancellationToken token)
        {
            await base.MakeSearch(text, token);

            // Rebuilds the row map from the fresh results. Every group must implement the
            // ISearchRecipientCellData group interface, or Cast throws.
            RowsCal.Data = Data.Cast<IAutoCompleteGroupData<ISearchRecipientCellData>>().ToList();
        }
        public override IControlWithText GetItem(IndexPath indexPath)
        {
            return RowsCal.GetItem(indexPath);
        }

        /// <summary>
        /// Returns null when nothing changed (a missing row, an unselectable row or a vetoed
        /// click), otherwise whether the row ends up selected.
        /// </summary>
        public override async Task<bool?> RowSelected(IndexPath indexPath, bool? toggleSelected = null)
        {
            var selectedItem = RowsCal.GetItem(indexPath);
            // For a null row the null-conditional yields null, which ?? turns into true, so a
            // missing row is treated like an unselectable one.
            if (!selectedItem?.IsAbleToSelect(SearchRecipientConfig) ?? true)
            {
                return null;
            }

            var selectedDataCast = SelectedData.Cast<ISearchRecipientCellData>().ToList();
            // The hook is consulted only when adding a row that is not yet selected. Deselecting
            // never asks it, and a missing hook counts as allowing the click.
            var shouldCancel = !selectedDataCast.Contains(selectedItem) &&
                               (await (OnCellClickBeginning?.Invoke(selectedItem) ?? Task.FromResult(true)) == false);
            if (shouldCancel)
            {
                return null;
            }

            selectedItem.OnEntitySelected(selectedDataCast, SearchRecipientConfig, toggleSelected);
            SelectedData.Clear();
            SelectedData.AddRange(selectedDataCast);
            return SelectedData.Contains(selectedItem);
        }

        /// <summary>
        /// True for rows that cannot be selected but may show an expand button, so tapping them
        /// should expand rather than select.
        /// </summary>
        public bool ShouldOverrideRowSelectedForExpand(IndexPath indexPath)
        {
            var searchRecipientCellData = RowsCal.GetItem(indexPath);
            if (searchRecipientCellData is null)
            {
                return false;
            }

            var shouldOverride = !searchRecipientCellData.IsAbleToSelect(SearchRecipientConfig) && searchRecipientCellData.IsAllowedToShowExpandableButton(SearchRecipientConfig);
            return shouldOverride;
        }

        public override bool CheckIfDataIsSelected(IControlWithText data)
        {
            return data is ISearchRecipientCellData item && item.IsItemSelected(SelectedData);
        }

        /// <summary>
        /// Pushes every first-level row of a section in one direction. If all of the section's
        /// items are already selected, each row gets toggleSelected true, otherwise false, instead
        /// of each row toggling by its own state.
        /// </summary>
        public async void SetSectionSelected(int section)
        {
            var shouldDeselect = Data[section].Data.All(x => SelectedData.Contains(x));

            var dataIndices = RowsCal.GetIndexPathForLevel(section, SearchRecipientLevel.RecipientsCellLevel1);
            var indexedData = dataIndices.Select(GetItem).Cast<ISearchRecipientCellData>().ToArray();

            for (var i = 0; i < dataIndices.Length; i++)
            {
                await RowSelected(dataIndices[i], shouldDeselect);
            }
        }

        /// <summary>
        /// Expands a row: a role grouping first prepares its profiles, then the row yields its
        /// children. If every child is a grouping with no membership count yet, their memberships
        /// are fetched in parallel to fill the counts. The snapshot taken at the start then
        /// replaces SelectedData.
        /// </summary>
        public async Task LoadExpandableForIndex(IndexPath indexPath)
        {
            var cellData = RowsCal.GetItem(indexPath);
            var selectedData = SelectedData.Cast<ISearchRecipientCellData>().ToList();

            if (cellData is RecipientRoleGroupingViewModel roleGrouping)
            {
                await roleGrouping.PrepareProfiles(SearchRecipientConfig.ShouldIncludeOtpInGuardianSubGroup);
            }

            var expandableData = cellData.LoadExpandable(selectedData, SearchRecipientConfig).ToList();

            var allHaveNotBeenSetYet = expandableData.All(r => r is RecipientRoleGroupingViewModel { MembershipCount : null });

            if (allHaveNotBeenSetYet)
            {
                await Task.WhenAll(expandableData.Cast<RecipientRoleGroupingViewModel>().Select(async g =>
               {
                   // The current user's own institution profile is excluded, so a grouping with 5
                   // memberships that include it counts 4.
                   var profiles = (await g.GetMemberships(false)).Where(m => m.InstitutionProfileId != ProfileManager.Instance.InstitutionProfileId).ToList();

                   g.MembershipCount = new();

                   // Only the matching per-role count is set; other roles, such as Otp, get just
                   // the Total below.
                   switch (g.PortalRole)
                   {
                       case PortalRole.Child:
                           g.MembershipCount.Children = profiles.Count;
                           break;
                       case PortalRole.Employee:
                           g.MembershipCount.Employees = profiles.Count;
                           break;
                       case PortalRole.Guardian:
                           g.MembershipCount.Guardians = profiles.Count;
                           break;
                   }

                   g.AllowMembersToBeShown = true;
                   g.ShowExpandableButton = true;
                   g.MembershipCount.Total = profiles.Count;
               }));
            }

            SelectedData.Clear();
            SelectedData.AddRange(selectedData);
        }
    }
}
