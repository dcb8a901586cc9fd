/*
 * Shows a pull-to-refresh, filterable and paged list of posts as the "overview" main module, and
 * offers a create button that opens a full-screen menu for starting a new post, event, meeting,
 * message, album or secure document. OnCreateView finds the views, wires the filter, adapter,
 * refresher, toaster and create button, and subscribes to push-notification, profile-filter,
 * comment and post messages. Reloads go through RefreshTableView and paging goes through
 * LoadMoreData. Both hand three token-taking steps to one shared SingleTaskExecutionManager: start
 * the spinner, fetch through PostListViewModel, then update the adapter on the main thread. The
 * static _shouldRefreshDataWhenResume flag defers a reload until the module is shown again, and
 * _isShowing gates reloads triggered by profile-filter messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Album;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.Droid.Activities.Comments;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.CreateMessage;
using TellaRa.Droid.Activities.Posts.PostsList;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Activities.Document.SecureDocuments.Form;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Post;
using TellaRa.Droid.Views.SelectionListView;
using TellaRa.Enums;
using TellaRa.Enums.Posts;
using TellaRa.Plugins.TaskManagers;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.ViewModels.Document.Edition;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Overview;
using TellaRa.ViewModels.Post;
using TellaRa.ViewModels.ReportContent;
using Google.Android.Material.Button;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;
using Debug = System.Diagnostics.Debug;




namespace TellaRa.Droid.Activities.Posts
{
    using Configuration = Android.Content.Res.Configuration;
using Environment = System.Environment;
    /// <summary>
    /// Fragment for the overview module; reloads are started by creation, resume, filter,
    /// pull-to-refresh and messaging events.
    /// </summary>
    public class PostListViewWithFilterFragment : AulaBaseFragment
    {
        private ImageView _createBtn;
        /// <summary>
        /// Static, so one flag is shared by every instance of this fragment; it starts true so the
        /// first resume loads data, and it is cleared after each deferred reload.
        /// </summary>
        private static bool _shouldRefreshDataWhenResume { get; set; } = true;
        private Button _filterBtn;
        private View _rootView;
        private PostServiceManager _postServiceManager;
        private PostListAdapter _postListAdapter;
        private SwipeRefreshLayout _refresher;
        private LinearLayout _overviewFilterLayout;
        private View _overviewFilterOverlay;
        private RelativeLayout _contentLayout;
        private RelativeLayout _multiCreationalLayout;
        private SelectionListView _filterListView;
        private RecyclerView _listView;
        private LinearLayout _toaster;
        private TextView _toasterText;
        private Dialog _multiCreationalDialog;
        /// <summary>
        /// Holds the loaded posts and the current filter type; the adapter receives this same
        /// instance in InitListView, so both read one list.
        /// </summary>
        private PostListViewModel _postListViewModel = new PostListViewModel();
        private readonly OverviewPageViewModel _overviewPageViewModel = new OverviewPageViewModel();
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        /// <summary>
        /// Shared by RefreshTableView and LoadMoreData, so reloads and page loads both pass through
        /// one manager configured with 500 ms.
        /// </summary>
        private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new SingleTaskExecutionManager(TimeSpan.FromMilliseconds(500));
        protected override string MainModuleType => OVERVIEW_MODULE_NAME;
        /// <summary>
        /// True only while this module is the visible main module; set in OnCreateView or
        /// OnMainModuleResume and cleared in OnMainModulePause.
        /// </summary>
        private bool _isShowing;
        private const string OVERVIEW_MODULE_NAME = "overview";



        /// <summary>
        /// The Init calls must run before the first RefreshTableView below, because it reads the
        /// filter list and the adapter and hides the toaster.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment

            _rootView = inflater.Inflate(Resource.Layout.PostsOverview, container, false);
            _refresher = _rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.Refresher);
            _listView = _rootView.FindViewById<RecyclerView>(Resource.Id.PostList);
            _overviewFilterLayout = _rootView.FindViewById<LinearLayout>(Resource.Id.OverviewFilterLayout);
            _overviewFilterOverlay = _rootView.FindViewById<View>(Resource.Id.OverviewFilterOverlay);
            _filterListView = _rootView.FindViewById<SelectionListView>(Resource.Id.FilterFilterListView);
            _filterBtn = _rootView.FindViewById<MaterialButton>(Resource.Id.FilterButton);
            _contentLayout = _rootView.FindViewById<RelativeLayout>(Resource.Id.ContentLayout);
            _multiCreationalLayout = _rootView.FindViewById<RelativeLayout>(Resource.Id.CreateButtonLayout);

            _filterBtn.ContentDescription = PostFilterSelectionModel.AccessFilterButton;

            _postServiceManager = new PostServiceManager();

            // InitFilter fills the filter list; without a selection RefreshTableView returns early
            // and nothing loads.
            InitFilter();
            InitListView();
            InitPullToRefresh();
            // InitToast must come before InitTexts, which writes into the toaster text view found
            // here.
            InitToast(_rootView);
            InitTexts();
            InitMultiCreationalButtons(_rootView);

            PushNotificationMessagingCenter.SubscribeNotificationsWhileAppIsOpen(this, OnPushNotificationReceivedWhileAppIsOpen);

            // Loads data at once only when the overview is the first module the profile shows;
            // otherwise loading waits for OnMainModuleResume and _isShowing stays false.
            if (ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow == MainModuleType)
            {
                _isShowing = true;
                RefreshTableView();
            }

            // A profile-bar filter change reloads only while this module is visible; a hidden
            // module picks it up on its next deferred refresh.
            FilterProfileBarMessagingCenter.Subscribe(this, _ =>
            {
                if (_isShowing)
                {
                    RefreshTableView();
                }
            });

            CommentMessagingCenter.SubscribeNumberOfCommentsChange(this, OnCommentChanged);
            CommentMessagingCenter.SubscribeUnreadCommentCountChange(this, OnCommentChanged);
            PostMessagingCenter.SubscribePostChange(this, OnPostListChanged);

            return _rootView;
        }

        /// <summary>
        /// Reacts to post changes sent from other screens: creation goes through the
        /// toast-or-refresh path, mark-as-read reloads the list, and delete removes the post
        /// locally without a server call.
        /// </summary>
        private async void OnPostListChanged(object sender, PostChangeArguments arg)
        {
            switch (arg.Type)
            {
                case PostMessagingCenter.PostChangeType.Create:
                    await RefreshTableOrShowToast();

                    break;

                case PostMessagingCenter.PostChangeType.MarkAsRead:
                    RefreshTableView();
                    break;

                case PostMessagingCenter.PostChangeType.Delete:
                    // An id that is not in the loaded list, for example a post on a page not yet
                    // fetched, is ignored.
                    var post = _postListViewModel.Posts.FirstOrDefault(x => x.Id == arg.PostId);

                    if (post == null)
                    {
                        return;
                    }

                    var index = _postListViewModel.Posts.IndexOf(post);
                    _postListViewModel.Posts.RemoveAt(index);

                    // The list is changed on the calling thread, but the adapter is notified on
                    // the main thread because it touches views.
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        _postListAdapter.NotifyDataSetChanged();
                    });
                    break;
            }
        }

        /// <summary>
        /// Called when the overview becomes the active main module. If the institution profile has
        /// a communication block, the create button is hidden here; any open creation dialog is
        /// closed.
        /// </summary>
        public override void OnMainModuleResume()
        {
            _isShowing = true;

            if (ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
            {
                _createBtn.Visibility = ViewStates.Gone;
            }

            ShowOrHideMultiCreationButtons(false);

            // Reloads only if something marked the data stale, such as a module change or a new
            // comment, and then clears the flag so the next resume skips the fetch.
            if (_shouldRefreshDataWhenResume)
            {
                RefreshTableView();
                _shouldRefreshDataWhenResume = false;
            }
        }

        /// <summary>
        /// Leaving for any other module marks the data stale, so returning to the overview reloads
        /// it once.
        /// </summary>
        public override void OnModuleChange(string module)
        {
            base.OnModuleChange(module);

            if (module != OVERVIEW_MODULE_NAME)
            {
                _shouldRefreshDataWhenResume = true;
            }
        }

        public override void OnMainModulePause()
        {
            base.OnMainModulePause();
            _isShowing = false;
        }

        /// <summary>
        /// Same deferred-reload rule as OnMainModuleResume, but only after ServiceOperationUtils
        /// allows this fragment to continue.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            if (_shouldRefreshDataWhenResume)
            {
                RefreshTableView();
                _shouldRefreshDataWhenResume = false;
            }

            // Posted to the view's message queue so the sizes are read after the pending layout
            // pass rather than now; both adapter and view are checked again because the callback
            // runs later.
            View?.Post(() =>
            {
                if (_postListAdapter != null && View != null)
                {
                    _postListAdapter.RootViewHeight = View.Height;
                    _postListAdapter.RootViewWidth = View.Width;
                }
            });
        }

        /// <summary>
        /// Drops the filter, comment and post subscriptions made in OnCreateView before the base
        /// view teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            FilterProfileBarMessagingCenter.Unsubscribe(this);
            CommentMessagingCenter.UnsubscribeNumberOfCommentsChange(this);
            CommentMessagingCenter.UnsubscribeUnreadCommentCountChange(this);
            PostMessagingCenter.Unsubscribe(this);
            base.OnDestroyView();
        }

        private void InitPullToRefresh()
        {
            _refresher.SetColorSchemeResources(Resource.Color.purple);

            // RefreshTableView sets and clears the spinner itself, so the handler only starts the
            // reload.
            _refresher.Refresh += async (a, c) =>
            {
                RefreshTableView();
            };
        }

        /// <summary>
        /// Only new posts and new comments on posts affect this list; other push notifications are
        /// ignored.
        /// </summary>
        private async void OnPushNotificationReceivedWhileAppIsOpen(object sender, PushNotificationMessagingCenter.PushNotificationArguments args)
        {
            if (args.Data.IsNewPost || args.Data.IsNewPostComment)
            {
                await RefreshTableOrShowToast();
            }
        }

        private void InitToast(View view)
        {
            _toaster = view.FindViewById<LinearLayout>(Resource.Id.LayoutOverviewGoTopToaster);
            _toaster.Click += OnToasterClick;

            _toasterText = view.FindViewById<TextView>(Resource.Id.OverviewGoToTopToasterText);
        }

        /// <summary>
        /// With posts already shown, the list is left in place and the toaster offers to jump to
        /// the top when new posts arrive; with an empty or missing list, a full reload is done
        /// instead.
        /// </summary>
        private async Task RefreshTableOrShowToast()
        {
            if (_postListViewModel?.Posts?.Any() ?? false)
            {
                var shouldShowToast = await _postListViewModel.FetchDataAndCheckShouldShowToast();
                if (shouldShowToast)
                {
                    ThreadingUtils.ExecuteOnMainThread(ShowGoToTopToastr);
                }

                // Under the Unread filter the visible set itself changes, so the list is fully
                // reloaded as well.
                if (_postListViewModel.PostTableFilterViewModel.FilterType == PostFilterTypeEnum.Unread)
                {
                    RefreshTableView();
                }

                // Labels and unread comment counts are refreshed for the kept list in both
                // branches.
                await UpdateNewLabelsAfterReturningToList();
            }
            else
            {
                RefreshTableView();
            }
        }

        /// <summary>
        /// Visibility comes from the page view model; OnMainModuleResume may hide the button again
        /// for a blocked profile.
        /// </summary>
        private void InitMultiCreationalButtons(View view)
        {
            _createBtn = view.FindViewById<ImageView>(Resource.Id.CreateButton);
            _createBtn.ContentDescription = OverviewPageViewModel.AccessAddButton;
            _createBtn.Click += (object sender, EventArgs args) => { ShowOrHideMultiCreationButtons(true); };

            Utils.Utils.SetVisibility(_createBtn, _overviewPageViewModel.ShouldShowCreateButton);
        }

        /// <summary>
        /// On tablets the creation dialog is dismissed on rotation; the global layout listener then
        /// feeds the new view size to the adapter.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            var isTablet = Context.Resources.GetBoolean(Resource.Boolean.isTablet);
            if (isTablet)
            {
                _multiCreationalDialog?.Dismiss();
            }

            View?.ViewTreeObserver?.AddOnGlobalLayoutListener(ViewTreeObserverUtils.AddTemporaryGlobalLayoutListener(View,
                (Action)GlobalLayoutHandler));
        }

        /// <summary>
        /// Called after layout, so the stored sizes match the new configuration before the adapter
        /// redraws every item.
        /// </summary>
        private void GlobalLayoutHandler()
        {
            if (View != null)
            {
                _postListAdapter.RootViewHeight = View.Height;
                _postListAdapter.RootViewWidth = View.Width;
                _postListAdapter.NotifyDataSetChanged();
            }
        }


        /// <summary>
        /// With true, builds a new translucent full-screen dialog holding the creation menu and
        /// hides the create button until the dialog is dismissed; with false, dismisses any open
        /// dialog, which restores the button through DismissEvent.
        /// </summary>
        private void ShowOrHideMultiCreationButtons(bool show)
        {
            if (show)
            {
                _createBtn.Visibility = ViewStates.Invisible;
                var layout = new PostOverviewMultiCreationLayout(Context);

                _multiCreationalDialog = new Dialog(Context, Android.Resource.Style.ThemeTranslucentNoTitleBarFullscreen);
                _multiCreationalDialog.SetContentView(layout);
                _multiCreationalDialog.Show();
                _multiCreationalDialog.DismissEvent += (object sender, EventArgs args) =>
                {
                    _createBtn.Visibility = ViewStates.Visible;
                };

                // Each option wraps its work in _stressClickHelper so rapid taps go through one
                // helper, then starts the target screen and dismisses the dialog.
                layout.HomeLayout.Click += (object sender, EventArgs ev) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        var intent = EditPostActivity.NewIntent(Context, "OverviewFragment");
                        StartActivity(intent);
                        _multiCreationalDialog.Dismiss();
                    });
                };
                layout.CalendarLayout.Click += (object sender, EventArgs ev) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        var eventViewModel = new EventEditFormViewModel();
                        // Started for a result, so returning from the event form runs
                        // OnActivityResult and refreshes the list; request code 10002 does not
                        // trigger the review prompt.
                        StartActivityForResult(
                            EventEditFormActivity.NewIntent(Context, eventViewModel, false, null), 10002);
                        _multiCreationalDialog.Dismiss();
                    });
                };
                layout.ConversationMeetingLayout.Click += (object sender, EventArgs ev) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        StartActivity(EditMeetingActivity.NewIntent(Context, new EditConversationMeetingViewModel()));
                        _multiCreationalDialog.Dismiss();
                    });
                };
                layout.MessageLayout.Click += (_, _) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        // Uses the hosting Activity rather than the fragment to build and start
                        // the intent; a null folder is passed for a new thread.
                        var intent = CreateMessageActivity.NewIntent(
                            Activity,
                            MessageFormViewModel.CreateModelForNewThread((IMessageFolderListItem)null)
                            , false
                            );
                        Activity.StartActivity(intent);
                        _multiCreationalDialog.Dismiss();
                    });
                };
                layout.GalleryLayout.Click += (object sender, EventArgs ev) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        StartActivity(AlbumEditFormActivity.NewIntent(Context));
                        _multiCreationalDialog.Dismiss();
                    });
                };

                layout.SecureDocumentLayout.Click += (object sender, EventArgs e) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        var intent = InternalSecureDocumentFormActivity.NewIntent(Context, new InternalDocumentEditionViewModel());
                        StartActivity(intent);
                        _multiCreationalDialog.Dismiss();
                    });
                };
                // Tapping the backdrop or the close button both go through the hide path so the
                // create button comes back.
                layout.Click += (object sender, EventArgs ev) =>
                {
                    ShowOrHideMultiCreationButtons(false);
                };
                layout.CloseButton.Click += (object sender, EventArgs ev) => { ShowOrHideMultiCreationButtons(false); };
            }
            else
            {
                _multiCreationalDialog?.Dismiss();
            }
        }

        /// <summary>
        /// The toaster is hidden first, the list scrolls to the first row, and a full reload
        /// replaces the kept list with fresh data.
        /// </summary>
        private void OnToasterClick(object s, EventArgs e)
        {
            HideGoToTopToastr();
            _listView.SmoothScrollToPosition(0);
            RefreshTableView();
        }

        private void HideGoToTopToastr()
        {
            _toaster.Visibility = ViewStates.Gone;
        }

        private void ShowGoToTopToastr()
        {
            _toaster.Visibility = ViewStates.Visible;
        }

        private void InitTexts()
        {
            _filterBtn.Text = PostListViewModel.POSTS_FILTER_LABEL;

            _toasterText.Text = PostListViewModel.POSTS_TOAST_TEXT;
        }

        /// <summary>
        /// Every returning screen refreshes the list. Only request code 1, used by ViewPostDetail,
        /// may then ask the user for a store review.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            await RefreshTableOrShowToast();

            if (requestCode == 1)
            {
                CheckShouldPromptUsersToReview();
            }
        }

        /// <summary>
        /// Called after FetchDataAndCheckShouldShowToast, so only labels and unread comment data
        /// are updated here.
        /// </summary>
        private async Task UpdateNewLabelsAfterReturningToList()
        {
            await _postListViewModel.UpdateNewLabelsAndUnreadCommentData();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Since, at this point, we already called GET /posts, we needed to refresh the UI without calling it again.
                // The result is the same data in the UI items
                _postListAdapter.RefreshData();
                _postListAdapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// SaveUserReviewed is stored before the dialog appears, so the prompt is marked as handled
        /// whether the user accepts or cancels.
        /// </summary>
        private void CheckShouldPromptUsersToReview()
        {
            if (!SecureStorageManager.ShouldPromptUsersToReview())
            {
                return;
            }

            SecureStorageManager.SaveUserReviewed();

            var title = "MOBILE_PROMPT_REVIEW_IN_STORE_TITLE".Translate().ToUpper();
            var description = "MOBILE_PROMPT_REVIEW_IN_STORE_MESSAGE".Translate();
            var acceptText = "MOBILE_PROMPT_REVIEW_IN_STORE_OK".Translate();
            var cancelText = "MOBILE_PROMPT_REVIEW_IN_STORE_CANCEL".Translate();

            var dialog =
                new CustomDialog(Activity, title, description, acceptText,
                    (_, _) =>
                    {
                        // Staff and private builds point to different store links, chosen by
                        // Conf.IsStaffApp.
                        var priapApp = Conf.IsStaffApp ? Conf.LinkToStaffInGooglePlay : Conf.LinkToPrivateInGooglePlay;
                        try
                        {
                            // Limiting the intent to the Play Store package makes StartActivity
                            // throw where that app is missing; the catch below only logs it.
                            var marketIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(priapApp));
                            marketIntent.SetPackage("com.android.vending");
                            // Let user press back button after rating
                            StartActivity(marketIntent);
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine(e); // No Play store, let's not scare user
                        }
                    }, cancelText);

            dialog.Show();
            return;
        }


        /// <summary>
        /// The adapter raises load-more, delete, edit, report, view and comment events; each is
        /// routed to the handler below.
        /// </summary>
        private void InitListView()
        {
            _postListAdapter = new PostListAdapter(Context, _postListViewModel);
            _listView.SetAdapter(_postListAdapter);
            // Uses the project's OutOfBoundCatchingLinearLayoutManager instead of the stock
            // LinearLayoutManager.
            _listView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));

            _postListAdapter.OnLoadMoreDelegate += ShouldLoadMore;
            _postListAdapter.OnDeletePostAction += async (PostViewModel post) => { return await DeletePost(post); };
            _postListAdapter.OnEditPostAction += EditPost;
            _postListAdapter.OnReportPostAction += OnReportPost;
            _postListAdapter.OnViewPostAction += ViewPostDetail;
            _postListAdapter.OnGoToCommentViewAction += GoToComment;
        }

        private void GoToComment(PostViewModel post)
        {
            var intent = CommentsActivity.NewIntent(Context, post.GenerateCommentViewModel());
            StartActivity(intent);
        }

        /// <summary>
        /// A new comment or an unread-count change on a post only marks the data stale; the list
        /// reloads on the next resume rather than at once.
        /// </summary>
        private void OnCommentChanged(object o, CommentMessagingCenter.CommentChangeArguments commentChangeArguments)
        {
            bool isParentTypeTheSame = commentChangeArguments.ParentType == global::TellaRa.Enums.Comments.CommentType.Post;
            bool isCommentChangeType = commentChangeArguments.Type is CommentMessagingCenter.CommentChangeType.Create or CommentMessagingCenter.CommentChangeType.UnreadCount;

            bool isPostWithNewComment = isParentTypeTheSame && isCommentChangeType;

            //NOTE: When a post has new comment the number number of comments and labels changes, therefore we need to refresh it.
            if (isPostWithNewComment)
            {
                _shouldRefreshDataWhenResume = true;
            }

        }

        /// <summary>
        /// The report screen opens only if ReportContentPageViewModel.AbleToReport returns true.
        /// </summary>
        private async void OnReportPost(PostViewModel obj)
        {
            //Check can report
            var response = await ReportContentPageViewModel.AbleToReport();
            if (!response)
            {
                return;
            }

            ReportActivityParameters param = new ReportActivityParameters(new ReportContentPageViewModel
            {
                Id = obj.Id,
                ReportEnum = ReportEnum.Post
            });

            Activity.StartActivity(ReportActivity.NewIntent(Activity, param));
        }

        /// <summary>
        /// Content with HTML would lose its styling in the editor, so the user must confirm first;
        /// cancel passes no action and leaves the post untouched.
        /// </summary>
        private void EditPost(PostViewModel postViewModel)
        {
            if (HtmlUtils.IsContainingHtml(postViewModel.Content))
            {
                var dialog = new CustomDialog(Context, "WARNING_MODAL".Translate(),
                     "CONFIRM_MESSAGE_REMOVED_STYLE".Translate() + Environment.NewLine + "CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate(),
                     "YES".Translate(),
                    null, "CANCEL".Translate(), null);
                dialog.Show();

                dialog.ConfirmBtn.Click += (_, _) =>
                {
                    GotoEditPost(postViewModel);
                };
                return;
            }
            GotoEditPost(postViewModel);
        }

        private void GotoEditPost(PostViewModel postViewModel)
        {
            var intent = EditPostActivity.NewIntent(Context, postViewModel);
            Context.StartActivity(intent);
        }

        /// <summary>
        /// Shows a confirmation dialog and returns false at once, without waiting for the user's
        /// choice. The server delete and list update happen later in the confirm handler.
        /// </summary>
        private async Task<bool> DeletePost(PostViewModel postViewModel)
        {
            var dialog = new CustomDialog(Context, "MESSAGE_WARNING_HEADER".Translate(), "POST_DELETE_POST_INFO".Translate(),
                "MESSAGE_BUTTON_DELETE".Translate().ToUpper(),
                null, "MESSAGE_BUTTON_CANCEL".Translate().ToUpper(), null);
            dialog.Show();

            dialog.ConfirmBtn.Click += async (s, evt) =>
            {
                await _postServiceManager.DeletePost(postViewModel.Id);
                // Stops if ServiceOperationUtils no longer lets this fragment continue after the
                // await, before touching the adapter.
                if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                {
                    return;
                }

                _postListAdapter.UpdateListAfterDeletePost(postViewModel);
            };
            return false;
        }

        private void ViewPostDetail(PostViewModel postViewModel)
        {
            var intent = new Intent(Context, typeof(ViewPostActivity));
            intent.PutExtra("PostId", postViewModel.Id);
            // Request code 1 is what OnActivityResult checks to decide on the review prompt.
            StartActivityForResult(intent, 1);
        }


        #region TableView

        private void StartLoading()
        {
            _refresher.Refreshing = true;
        }

        private void StopLoading()
        {
            _refresher.Refreshing = false;
        }

        /// <summary>
        /// Reads the first selected filter, writes its type into the view model so the fetch uses
        /// it, then runs three steps in order: show the spinner, fetch, and redraw. With no
        /// selection nothing is loaded.
        /// </summary>
        private void RefreshTableView()
        {
            PostFilterSelectionModel filter = _filterListView?.GetSelections()?.Cast<PostFilterSelectionModel>()?.FirstOrDefault();
            if (filter == null)
            {
                return;
            }

            _postListViewModel.PostTableFilterViewModel.FilterType = filter.Type;

            _singleTaskExecutionManager.RunTask(
                async (ctoken) =>
                {
                    if (ctoken.IsCancellationRequested)
                    {
                        return;
                    }

                    ThreadingUtils.ExecuteOnMainThread(StartLoading);
                },
                async (ctoken) =>
                {
                    if (ctoken.IsCancellationRequested)
                    {
                        return;
                    }

                    // The token is passed on so the fetch itself can observe cancellation.
                    await _postListViewModel.RefreshData(ctoken);
                },
                async (ctoken) =>
                {
                    // This branch, like the normal path below, touches views through the
                    // main-thread helper.
                    if (ctoken.IsCancellationRequested)
                    {
                        ThreadingUtils.ExecuteOnMainThread(() =>
                        {
                            StopLoading();
                            HideGoToTopToastr();
                        });
                        return;
                    }

                    // The adapter reloads its data from the view model before a full redraw; the
                    // toaster is hidden because the list now shows the newest posts.
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        _postListAdapter.RefreshData();
                        _postListAdapter.NotifyDataSetChanged();
                        StopLoading();
                        HideGoToTopToastr();
                    });
                }
            );
        }

        /// <summary>
        /// Called by the adapter when more rows are wanted; does nothing once the view model
        /// reports no further pages.
        /// </summary>
        private void ShouldLoadMore()
        {
            if (_postListViewModel.HasMorePosts)
            {
                LoadMoreData();
            }
        }

        private void LoadMoreData()
        {
            // Filled by the fetch step and read by the final step; it starts empty so the last
            // step never sees null from this method.
            List<PostViewModel> newPosts = new List<PostViewModel>();

            _singleTaskExecutionManager.RunTask(
                async (ctoken) =>
                {
                    if (ctoken.IsCancellationRequested)
                    {
                        return;
                    }
                    ThreadingUtils.ExecuteOnMainThread(StartLoading);
                },
                async (ctoken) =>
                {
                    if (ctoken.IsCancellationRequested)
                    {
                        return;
                    }

                    newPosts = await _postListViewModel.LoadMoreData(ctoken);
                },
                async (ctoken) =>
                {
                    // Cancellation is checked inside the main-thread action, so the spinner is
                    // always stopped but the adapter changes only when not cancelled.
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        if (!ctoken.IsCancellationRequested)
                        {
                            _postListAdapter?.RefreshData();
                            StopLoading();
                            if (newPosts?.Any() ?? false)
                            {
                                // The inserted range starts at count minus new plus one; with 25
                                // posts after loading 10, that notifies 10 rows starting at
                                // position 16.
                                _postListAdapter?.NotifyItemRangeInserted(_postListViewModel.Posts.Count - newPosts.Count + 1, newPosts.Count);
                            }
                            else
                            {
                                // An empty page falls back to a full redraw.
                                _postListAdapter?.NotifyDataSetChanged();
                            }
                        }
                        else
                        {
                            StopLoading();
                        }
                    });
                });
        }

        #endregion

        #region Filter

        /// <summary>
        /// The filter button and the dimmed overlay both toggle the filter panel; the list is
        /// filled with the default filter choices.
        /// </summary>
        private void InitFilter()
        {
            _filterBtn.Click += (object sender, EventArgs args) => { ShowOrHideFilterLayout(); };

            _filterListView.SetData(AndroidPostFilterSelectionModel.GetDefaultFilterList());
            _filterListView.OnItemSelected += OnFilterItemSelected;
            _overviewFilterOverlay.Click += (object sender, EventArgs e) => { ShowOrHideFilterLayout(); };
        }

        /// <summary>
        /// Closes the panel, reloads, then updates the button label. The label must come after
        /// RefreshTableView because that call writes the selected type it reads.
        /// </summary>
        private void OnFilterItemSelected(ISelection item)
        {
            ShowOrHideFilterLayout();
            RefreshTableView();
            ChangeFilterButtonText();
        }

        /// <summary>
        /// Maps the current filter type to its button label; a type with no case leaves the label
        /// unchanged.
        /// </summary>
        private void ChangeFilterButtonText()
        {
            switch (_postListViewModel.PostTableFilterViewModel.FilterType)
            {
                case PostFilterTypeEnum.All:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_LABEL);
                    break;
                case PostFilterTypeEnum.Unread:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_UNREAD);
                    break;
                case PostFilterTypeEnum.IsImportant:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_MARKED);
                    break;
                case PostFilterTypeEnum.FromStaff:
                    // The staff filter wording depends on whether this is the staff build.
                    var staffText = Conf.IsStaffApp
                            ? PostListViewModel.POSTS_FILTER_STAFFS_FOR_EMPLOYEES
                            : PostListViewModel.POSTS_FILTER_STAFFS_FOR_GUARDIANS_AND_CHILDREN;
                    _filterBtn.SetText(staffText);
                    break;
                case PostFilterTypeEnum.FromParents:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_PARENTS);
                    break;
                case PostFilterTypeEnum.FromStudents:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_STUDENTS);
                    break;
                case PostFilterTypeEnum.OwnPost:
                    _filterBtn.SetText(PostListViewModel.POSTS_FILTER_OWN);
                    break;
            }
        }

        /// <summary>
        /// Toggles between Visible and Gone, so an Invisible panel is switched to Gone. While the
        /// panel is open, the content and create layouts are hidden from accessibility and the
        /// overlay announces the filter list; closing reverses this.
        /// </summary>
        private void ShowOrHideFilterLayout()
        {
            _overviewFilterLayout.Visibility = _overviewFilterLayout.Visibility == ViewStates.Gone ?
                ViewStates.Visible : ViewStates.Gone;

            switch (_overviewFilterLayout.Visibility)
            {
                case ViewStates.Visible:
                    _overviewFilterOverlay.ContentDescription = PostViewModel.AccessFilterList;
                    _overviewFilterOverlay.AnnounceForAccessibility(PostViewModel.AccessFilterPostInfo);

                    _multiCreationalLayout.HideCompletelyFromAccessibility();
                    _contentLayout.HideCompletelyFromAccessibility();
                    break;
                case ViewStates.Invisible:
                case ViewStates.Gone:
                    _overviewFilterOverlay.HideCompletelyFromAccessibility();
                    _multiCreationalLayout.SetImportantForAccessibility(true);
                    _contentLayout.SetImportantForAccessibility(true);
                    break;
            }
        }

        #endregion
    }
}
