/*
 * Shows a sectioned list of recipients from a RecipientsDisplayPageViewModel, using
 * GenericRecipientsListAdapter inside a recycler view. NewIntent parks the view model and a
 * clickability flag in static fields. OnCreate takes the view model, clears its static slot, and
 * gives up before setting any layout if it finds none. Clicking a profile row can run a vacation
 * action, which marks the list to be reloaded on the next OnResume. Rows that show an arrow open
 * group membership for groups and role groupings.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.ViewModels;
using System;
using TellaRa.Droid.Activities.Groups;
using TellaRa.ViewModels.Groups;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

namespace TellaRa.Droid.Activities.Gallery
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden, Exported = false)]
    public class RecipientsViewActivity : AulaBaseAppCompatActivity
    {
        private RecipientsDisplayPageViewModel _recipientsDisplayPageViewModel;

        private GenericRecipientsListAdapter _recipientsViewAdapter;
        private RecyclerView _recyclerViewTags;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle;
        private Button _toolbarSave;
        /// <summary>
        /// Static and set by NewIntent, but not cleared in OnCreate, so it keeps the value from the
        /// most recent NewIntent call. It feeds both the adapter and the check in OnGroupClicked.
        /// </summary>
        private static bool _itemsAreClickable;
        private static RecipientsDisplayPageViewModel _staticModel;
        private bool _shouldRefreshDataAfterResume;

        public static Intent NewIntent(Android.Content.Context context, RecipientsDisplayPageViewModel mediaFilesPlayerOverviewPageViewModel, bool itemsAreClickable)
        {
            var intent = new Intent(context, typeof(RecipientsViewActivity));
            _staticModel = mediaFilesPlayerOverviewPageViewModel;
            _itemsAreClickable = itemsAreClickable;
            return intent;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Because _staticModel is cleared once it is taken, a second OnCreate without a new
            // NewIntent call returns here with no layout set.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed || (_staticModel is null))
            {
                return;
            }
            SetContentView(Resource.Layout.recipients_view_layout);
            
            _recipientsDisplayPageViewModel = _staticModel;
            _staticModel = null;
            
            CreateToolbar();
            _recyclerViewTags = FindViewById<RecyclerView>(Resource.Id.recycler_view_export_to_tagging);
            // Clickability goes to the adapter, which disables its rows when the flag is false,
            // and OnGroupClicked checks the flag again before acting.
            _recipientsViewAdapter = new GenericRecipientsListAdapter(_recipientsDisplayPageViewModel.EntitiesBySections, _recipientsDisplayPageViewModel.HideProfilePicture, _itemsAreClickable);
            AttachEvents();

            var layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            _recyclerViewTags?.SetLayoutManager(layoutManager);
            _recyclerViewTags?.SetAdapter(_recipientsViewAdapter);
        }

        protected override void OnDestroy()
        {
            DetachEvents();
            base.OnDestroy();
        }

        private void AttachEvents()
        {
            if (_recipientsViewAdapter != null)
            {
                _recipientsViewAdapter.OnItemClicked += OnGroupClicked;
            }
        }

        private void DetachEvents()
        {
            // Skips the unsubscribe when the adapter is null or no handler is attached.
            if (_recipientsViewAdapter?.OnItemClicked != null)
            {
                _recipientsViewAdapter.OnItemClicked -= OnGroupClicked;
            }
        }

        private void OnGroupClicked(RecipientDisplayEntity obj)
        {
            if (!_itemsAreClickable) return;

            // The vacation action and the group navigation below are independent. A profile click
            // can run the action and then still fall through to the arrow check.
            if (_recipientsDisplayPageViewModel?.OpenVacationAction != null)
            {
                if (obj.RecipientViewModel is ProfileRecipientViewModel profile)
                {
                    // Only a profile with an InstitutionProfileId runs the action. Setting the
                    // refresh flag makes OnResume reload the list once the page is shown again.
                    if (profile.InstitutionProfileId is { } profileId)
                    {
                        _recipientsDisplayPageViewModel.OpenVacationAction(profileId);
                        _shouldRefreshDataAfterResume = true;
                    }
                }
            }
            
            if (!obj.ShouldShowIndicationArrow)
            {
                return;
            }

            if (obj.RecipientViewModel is GroupRecipientViewModel groupRecipientViewModel)
            {
                StartActivity(GroupMembershipActivity.NewIntent(this,
                    new GroupMembershipViewModel(groupRecipientViewModel.GroupId)));
                return;
            }

            // Role groupings open the same membership page, and also pass along the portal role
            // and the guardian sub-group flag.
            if (obj.RecipientViewModel is RecipientRoleGroupingViewModel recipientRoleGroupingViewModel)
            {
                StartActivity(GroupMembershipActivity.NewIntent(this,
                    new GroupMembershipViewModel(recipientRoleGroupingViewModel.GroupId,
                        recipientRoleGroupingViewModel.PortalRole,
                        recipientRoleGroupingViewModel.ShouldIncludeOtpInGuardianSubGroup)));
                return;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The flag is cleared right after UpdateData starts, so later resumes do not reload
            // again. Because UpdateData is async void, clearing the flag does not wait for the
            // reload to finish.
            if (_shouldRefreshDataAfterResume)
            {
                UpdateData();
                _shouldRefreshDataAfterResume = false;
            }
        }

        private async void UpdateData()
        {
            // Reloads only when a vacation registration id is set. A null result from
            // UpdateMissingAnswerList leaves the current rows in place. New rows go through the
            // adapter's UpdateData, which also recounts the participant totals.
            if (_recipientsDisplayPageViewModel?.VacationRegistrationId != null)
            {
                var entities = await _recipientsDisplayPageViewModel.UpdateMissingAnswerList(_recipientsDisplayPageViewModel.VacationRegistrationId.Value);
                if (entities != null)
                {
                    _recipientsViewAdapter?.UpdateData(entities);
                }
            }
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar?.SetBackgroundResource(Resource.Drawable.toolbar_primary_rounded_border);
            SetSupportActionBar(_toolbar);
            SupportActionBar?.SetDisplayShowTitleEnabled(false);

            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _toolbarSave = FindViewById<Button>(Resource.Id.toolbar_save);

            // The page title is used as both the visible text and its accessibility label. The
            // save button from the shared toolbar layout is turned off here.
            if (_toolbarTitle is not null)
            {
                _toolbarTitle.Text = _recipientsDisplayPageViewModel?.PageTitle;
                _toolbarTitle.ContentDescription = _recipientsDisplayPageViewModel?.PageTitle;
            }
            _toolbarSave?.SetVisibility(false);
        }
    }
}
