/*
 * Shows the contacts tab: a list of contacts with an alphabet fast scroller, a collapsible group
 * picker with its own search bar, and a child fragment for sorting and filtering by profile type.
 * OnCreateView builds one ContactListPageViewModel, wires the views and handlers, and then starts
 * LoadData. LoadData loads the possible groups before RefreshTableData loads the contacts and
 * binds both lists. Group, filter and sort choices write into the view model, call
 * RefreshTableData again and reload the child fragment from _filterViewModel. Between OnStart and
 * OnStop, a profile filter message reloads the data, and while the tab is showing it also reruns
 * the group search.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ContactsList.OverView;
using TellaRa.Droid.Activities.UserProfile;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AlphabetFastScrollView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views;
using TellaRa.Enums.Profile;
using TellaRa.Models.ProfileModels;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ContactList;
using Java.Util;

namespace TellaRa.Droid.Activities.ContactsList
{
    public class ContactListOverviewFragment : AulaBaseFragment
    {
        /// <summary>
        /// Holds all list, group and sorting state. It is created anew in each OnCreateView, and
        /// the adapters and the child fragment are built around this instance.
        /// </summary>
        ContactListPageViewModel _viewModel;
        /// <summary>
        /// Assigned from the page view model in the load step of each refresh. The filter and sort
        /// handlers read it.
        /// </summary>
        private ContactListSortingAndFilterProfilesTypeViewModel _filterViewModel;
        RecyclerView _rvContactsList;
        ContactListAdapter _adapter;
        RecyclerViewFastScroller _fastScroller;
        Button _btGroup;
        Button _btFilter;
        RecyclerView _rvGroup;
        LinearLayout _llGroup;
        ContactListFilteringGroupAdapter _groupListAdapter;
        ViewGroup _progressBar;
        RelativeLayout _llUnderSortLayout;
        FrameLayout _llSortAndFilter;
        TextView _pageTitle;
        /// <summary>
        /// Every RefreshTableData call goes through this one manager, which is built with a 500 ms
        /// span and CancelPolicy.Silent.
        /// </summary>
        private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new SingleTaskExecutionManager(TimeSpan.FromMilliseconds(500), CancelPolicy.Silent);
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        /// <summary>
        /// Group searches use a separate manager with a 250 ms span, so they go through a different
        /// manager than contact refreshes.
        /// </summary>
        private readonly SingleTaskExecutionManager _groupSearchSingleTaskExecutionManager = new SingleTaskExecutionManager(TimeSpan.FromMilliseconds(250), CancelPolicy.Silent);
        private AulaSearchBar _searchBar;
        private ContactListOverviewSortingAndFilteringFragment _sortAndFilterFragment;
        /// <summary>
        /// True while this tab is the visible main module. It is set at creation from the profile's
        /// first configured module and by the main-module resume and pause calls, and OnPause
        /// clears it. It only gates the group search rerun in the OnStart message handler.
        /// </summary>
        private bool _isShowing = false;
        /// <summary>
        /// Passed on to MasterDataActivity with each contact that is opened.
        /// </summary>
        private bool _isFromContactList;
        protected override string MainModuleType => "contacts";

        /// <summary>
        /// The system recreates the tab through this one, with the value that MainActivity creates
        /// it with, so the master data that a contact opens keeps custody and sharing hidden.
        /// </summary>
        public ContactListOverviewFragment() : this(true)
        {
        }

        public ContactListOverviewFragment(bool isFromContactList)
        {
            _isFromContactList = isFromContactList;
        }

        #region ======== CreateView ========
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _viewModel = new ContactListPageViewModel();
            var view = inflater.Inflate(Resource.Layout.frag_contacts_overview, container, false);

            // The tab counts as showing from the start only when it is the first module the
            // profile shows; otherwise it waits for OnMainModuleResume.
            if (ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow == MainModuleType)
            {
                _isShowing = true;
            }

            // Order matters here. CreateView must run before SetupListenner because the handlers
            // attach to the views and the child fragment it creates, and LoadData comes last so
            // its results land in adapters that already exist.
            CreateView(view);
            SetupListenner();
            LoadData();

            return view;
        }

        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            _isShowing = true;
        }

        public override void OnMainModulePause()
        {
            base.OnMainModulePause();
            _isShowing = false;
        }
        public override void OnPause()
        {
            _isShowing = false;
            base.OnPause();
        }

        /// <summary>
        /// Runs without being awaited by its callers. Group sources are loaded first so that
        /// RefreshTableData can bind them together with the contacts. filterChanged is true only
        /// when called from the profile filter message.
        /// </summary>
        private async void LoadData(bool filterChanged = false)
        {
            await _viewModel.ContactListFilterByGroupViewModel.LoadPossibleGroupSources(filterChanged: filterChanged);
            await RefreshTableData();
        }

        private void CreateView(View view)
        {
            _rvContactsList = view.FindViewById<RecyclerView>(Resource.Id.rv_contact_list);
            _fastScroller = view.FindViewById<RecyclerViewFastScroller>(Resource.Id.fast_scroller);
            _btGroup = view.FindViewById<Button>(Resource.Id.bt_group);
            _btFilter = view.FindViewById<Button>(Resource.Id.bt_filter);
            _rvGroup = view.FindViewById<RecyclerView>(Resource.Id.rvGroups);
            _llGroup = view.FindViewById<LinearLayout>(Resource.Id.llGroups);
            _pageTitle = view.FindViewById<TextView>(Resource.Id.tv_page_title);
            _searchBar = view.FindViewById<AulaSearchBar>(Resource.Id.aulaSearchBar);
            _searchBar.SetHint(ContactListFilterByGroupViewModel.SEARCH_BAR_PLACE_HOLDER_TEXT);
            // Shown only when the group view model allows searching for institutions. This is
            // checked once, before any data has loaded.
            _searchBar.Visibility = _viewModel.ContactListFilterByGroupViewModel.AllowToSearchForInstitution ? ViewStates.Visible : ViewStates.Gone;
            _llUnderSortLayout = view.FindViewById<RelativeLayout>(Resource.Id.llUnderSortLayout);
            _llSortAndFilter = view.FindViewById<FrameLayout>(Resource.Id.ll_sort_and_filter);
            _progressBar = view.FindViewById<ViewGroup>(Resource.Id.pb_loading);            


            _btGroup.Text = ContactListPageViewModel.GROUP_CHOOSING_BUTTON_TEXT;
            _btFilter.Text = ContactListPageViewModel.FILTER_AND_SORT_BUTTON_TEXT;
            _pageTitle.Text = ContactListPageViewModel.CONTACT_LIST_PAGE_TITLE;
            // Screen readers get a lowercased copy of the title.
            _pageTitle.ContentDescription = ContactListPageViewModel.CONTACT_LIST_PAGE_TITLE.ToLower();

            // The contact adapter reads from the page view model and reports taps to
            // OnContactClicked.
            _adapter = new ContactListAdapter(_viewModel, OnContactClicked);
            _rvContactsList.SetAdapter(_adapter);
            _rvContactsList.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));

            _groupListAdapter = new ContactListFilteringGroupAdapter();
            // The group adapter compares each row with this view model's ChoosingItem to decide
            // which row gets the check mark.
            _groupListAdapter.PageViewModel = _viewModel.ContactListFilterByGroupViewModel;
            _rvGroup.SetAdapter(_groupListAdapter);
            _rvGroup.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));

            // This first call runs on a view model with no data yet; RefreshTableData calls it
            // again after each load.
            SetupFastScroller();

            // The child fragment gets the same sorting view model instance and the contact list's
            // view id. It is created here so it exists before SetupListenner subscribes to its
            // events.
            _sortAndFilterFragment = new ContactListOverviewSortingAndFilteringFragment(_viewModel.ContactListSortingAndFilterProfilesTypeViewModel, _rvContactsList.Id);
            ChildFragmentManager.BeginTransaction().Replace(Resource.Id.ll_sort_and_filter, _sortAndFilterFragment).Commit();
        }
        #endregion

        #region ======= SetupListenner ======        

        private void SetupListenner()
        {
            _btGroup.Click += OnGroupButtonClicked;
            _btFilter.Click += OnFilterBtnClicked;
            _groupListAdapter.OnGroupClicked += OnGroupClicked;
            _sortAndFilterFragment.OnFilterChanged += OnFilterClicked;
            _sortAndFilterFragment.OnSortChanged += OnSortClicked;
            // A close request from the fragment reuses the filter button handler, so closing
            // toggles the panel the same way a tap on the button does.
            _sortAndFilterFragment.OnSortShouldBeClosed += OnFilterBtnClicked;
            _searchBar.OnSearchExecuteDelegate += OnGroupSearchExecuted;
            _searchBar.OnClearSearchExecuteDelegate += OnClearGroupSearchExecuted;
        }

        /// <summary>
        /// Clearing the search reloads the groups with an empty query. It returns a finished task
        /// because the search itself runs through OnGroupSearch's manager.
        /// </summary>
        private Task OnClearGroupSearchExecuted()
        {
            AndroidKeyboardUtils.HideKeyboard(Activity);

            OnGroupSearch(string.Empty);

            return Task.CompletedTask;
        }

        private Task OnGroupSearchExecuted(string query)
        {
            AndroidKeyboardUtils.HideKeyboard(Activity);
            OnGroupSearch(query);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads the group sources that match the text through the group-search manager, then
        /// rebinds only the group list. The contact list is left as it is.
        /// </summary>
        private void OnGroupSearch(string text)
        {
            _groupSearchSingleTaskExecutionManager.RunTask
            (
                async (ctoken) => {
                    await _viewModel.ContactListFilterByGroupViewModel.LoadPossibleGroupSources(text);
                }, 
                // update binding
                async (ctoken) => {
                    // The adapter is changed inside RunOnUiThread so the list is updated on the
                    // main thread.
                    Activity.RunOnUiThread(() =>
                    {
                        _groupListAdapter.Data = _viewModel.ContactListFilterByGroupViewModel.PossibleGroupsSource;
                        _groupListAdapter.NotifyDataSetChanged();
                    });
                }
            );
        }

        /// <summary>
        /// The contact's institution profile id and groupHomeId are passed unchanged to
        /// MasterDataActivity.
        /// </summary>
        private void OnContactClicked(InstitutionProfile institutionProfile, long? groupHomeId)
        {
            _stressClickHelper.Run(() =>
            {
                StartActivity(MasterDataActivity.NewIntent(Context, institutionProfile.InstitutionProfileId, groupHomeId, _isFromContactList));
            });

        }

        /// <summary>
        /// Toggles the filter panel based on its current visibility and always closes the group
        /// panel. Together with OnGroupButtonClicked, this keeps at most one panel open.
        /// </summary>
        private void OnFilterBtnClicked(object sender, EventArgs e)
        {
            ShowHideLayoutFilter(_llSortAndFilter.Visibility == ViewStates.Gone);
            ShowHideLayoutGroup(false);
        }
        private void ShowHideLayoutFilter(bool isShow)
        {
            _llSortAndFilter.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
            // While the panel is open, the content under it is hidden from accessibility services.
            _llUnderSortLayout.ImportantForAccessibility = isShow ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Auto;


            // Open uses the collapse icon and secondary_100; closed uses the expand icon and
            // secondary_40.
            int idImageResource = isShow ? Resource.Drawable.ic_listcollapse : Resource.Drawable.ic_listexpand;
            var textColor = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Activity, isShow ? Resource.Color.secondary_100 : Resource.Color.secondary_40));
            _btFilter.SetCompoundDrawablesWithIntrinsicBounds(idImageResource, 0, 0, 0);
            _btFilter.SetTextColor(textColor);
        }

        /// <summary>
        /// Closes the panel and applies the chosen filter, except when the chosen group has id -1;
        /// in that case filtering is set to guardians only and the tapped filter is not applied. It
        /// then reloads the contacts and refreshes the child fragment.
        /// </summary>
        private void OnFilterClicked(ContactListFilterUserType filter)
        {
            _stressClickHelper.Run(async () =>
            {
                ShowHideLayoutFilter(false);
                if ((_viewModel.ContactListFilterByGroupViewModel.ChoosingItem as ContactListFilteringGroupSelectableItem)?.GroupModel?.GroupId == -1)
                {
                    _viewModel.ContactListSortingAndFilterProfilesTypeViewModel.SetFilteringToOnlyGuardian();
                }
                else
                {
                    _filterViewModel.ChangeFiltering(filter);
                }
                await RefreshTableData();
                // The fragment is reloaded after the refresh call returns, from the same
                // _filterViewModel the change was written to.
                _sortAndFilterFragment.LoadData(_filterViewModel);
            });
        }

        /// <summary>
        /// Sorting does not depend on the chosen group. The sort is stored first, then the panel
        /// closes and the contacts reload.
        /// </summary>
        private void OnSortClicked(ContactListSortType sort)
        {
            _stressClickHelper.Run(async () =>
            {
                _filterViewModel.ChangeSorting(sort);
                ShowHideLayoutFilter(false);
                await RefreshTableData();
                _sortAndFilterFragment.LoadData(_filterViewModel);
            });
        }

        /// <summary>
        /// Mirror of OnFilterBtnClicked: it toggles the group panel and closes the filter panel.
        /// </summary>
        private void OnGroupButtonClicked(object sender, EventArgs e)
        {
            ShowHideLayoutGroup(_llGroup.Visibility == ViewStates.Gone);
            ShowHideLayoutFilter(false);
        }

        private void ShowHideLayoutGroup(bool isShow)
        {
            // The button's icon and colour follow the same open and closed rule as the filter
            // button.
            Utils.Utils.SetVisibility(_llGroup, isShow);

            int idImageResource = isShow ? Resource.Drawable.ic_listcollapse : Resource.Drawable.ic_listexpand;
            var textColor = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Activity, isShow ? Resource.Color.secondary_100 : Resource.Color.secondary_40));
            _btGroup.SetCompoundDrawablesWithIntrinsicBounds(idImageResource, 0, 0, 0);
            _btGroup.SetTextColor(textColor);
        }

        /// <summary>
        /// Called again after every data load because the letters come from the current data. The
        /// handler is removed before it is added again, so GetLocationOfChar keeps a single
        /// subscription per refresh.
        /// </summary>
        private void SetupFastScroller()
        {
            // One enabled AlphabetItem for each character in AlphabletShortcutsFromData, in the
            // view model's order.
            List<AlphabetItem> alphabetItems = new List<AlphabetItem>();
            foreach (var item in _viewModel.AlphabletShortcutsFromData)
            {
                AlphabetItem alphabetItem = new AlphabetItem(item.ToString(), true);
                alphabetItems.Add(alphabetItem);
            }

            AlphabetItem.GetLocationOfChar -= _viewModel.GetPositionOfFirstCharacter;
            AlphabetItem.GetLocationOfChar += _viewModel.GetPositionOfFirstCharacter;
            _fastScroller.SetUpAlphabet(alphabetItems);
            _fastScroller.SetRecyclerView(_rvContactsList);
            // The scroller is hidden entirely when the view model says shortcuts should not show.
            _fastScroller.Visibility = _viewModel.ShouldShowAlphabeltShortcuts ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Choosing a group resets the profile-type filter, except for a group with id -1, which
        /// sets filtering to guardians only. The child fragment is updated before the contacts
        /// reload, and the choice is announced to screen readers.
        /// </summary>
        private void OnGroupClicked(ContactListFilteringSelectableItem selectedItem)
        {
            _stressClickHelper.Run(async () =>
            {
                ShowHideLayoutGroup(false);
                _llGroup.Visibility = ViewStates.Gone;
                _viewModel.ContactListFilterByGroupViewModel.SetSelectedGroup(selectedItem);

                if ((_viewModel.ContactListFilterByGroupViewModel.ChoosingItem as ContactListFilteringGroupSelectableItem)?.GroupModel?.GroupId == -1)
                {
                    _viewModel.ContactListSortingAndFilterProfilesTypeViewModel.SetFilteringToOnlyGuardian();
                }
                else
                {
                    _filterViewModel.ResetFilter();
                }
                _sortAndFilterFragment.LoadData(_filterViewModel);
                // Announces the chosen group's text because the panel the tap came from has just
                // closed.
                _llGroup.AnnounceForAccessibility(selectedItem.Text);

                await RefreshTableData();

            });
        }

        /// <summary>
        /// Hands three steps to _singleTaskExecutionManager. First it shows the spinner on the main
        /// thread, then it loads the contact data, and finally, on the main thread, it binds
        /// contacts and groups, updates the group button and fast scroller, and hides the spinner.
        /// </summary>
        private async Task RefreshTableData()
        {
            _singleTaskExecutionManager.RunTask(async (token) => ThreadingUtils.ExecuteOnMainThread(() =>
            {
                ShowProgressBar(true);
            }),
            async (token) =>
            {
                // Re-read on every load so the handlers use the view model's current sorting
                // instance.
                _filterViewModel = _viewModel.ContactListSortingAndFilterProfilesTypeViewModel;
                await _viewModel.LoadContactListData();
            },
            async (token) => ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _adapter.ContactListData = _viewModel.ContactListData;
                _adapter.NotifyDataSetChanged();

                _groupListAdapter.Data = _viewModel.ContactListFilterByGroupViewModel.PossibleGroupsSource;
                _groupListAdapter.NotifyDataSetChanged();


                // With no chosen group, the button shows no text, but screen readers still get the
                // generic choose-group label.
                _btGroup.Text = _viewModel.ContactListFilterByGroupViewModel.ChoosingItem != null ? _viewModel.ContactListFilterByGroupViewModel.ChoosingItem.Text : string.Empty;
                _btGroup.ContentDescription = _viewModel.ContactListFilterByGroupViewModel.ChoosingItem != null ? _viewModel.ContactListFilterByGroupViewModel.ChoosingItem.Text : ContactListPageViewModel.ACCCESS_GROUP_CHOOSE_BUTTON_TEXT;

                SetupFastScroller();

                ShowProgressBar(false);
            }));
        }

        private void ShowProgressBar(bool isShow)
        {
            _progressBar.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        }
        #endregion

        /// <summary>
        /// The profile filter message is only handled between OnStart and OnStop. Each message
        /// reloads groups and contacts with filterChanged set. When the tab is showing, the group
        /// search is also rerun with the search bar's current text.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            FilterProfileBarMessagingCenter.Subscribe(this, (o) =>
            {
                if (_isShowing)
                {
                    ThreadingUtils.ExecuteOnMainThread(async () =>
                    {
                        OnGroupSearch(_searchBar.Text);
                    });

                }
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    LoadData(filterChanged: true);
                });
            });
        }

        public override void OnStop()
        {
            base.OnStop();
            FilterProfileBarMessagingCenter.Unsubscribe(this);
        }

        /// <summary>
        /// Removes the handler from the static GetLocationOfChar event so the event no longer
        /// refers to this view model once the view is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_viewModel != null)
            {
                AlphabetItem.GetLocationOfChar -= _viewModel.GetPositionOfFirstCharacter;
            }
            base.OnDestroyView();
        }
    }
}
