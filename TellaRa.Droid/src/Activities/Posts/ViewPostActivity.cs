/*
 * Shows a single post in detail. NewIntent stores the post id, and OnCreate reads it back (default
 * -1), then builds the toolbar and views and hooks up the comment button. OnResume runs BindUI,
 * which reloads the post from PostServiceManager on every resume, fills the views and builds the
 * more-options dropdown from the post's allowed actions. The dropdown, its grey backdrop and the
 * root view share visibility state, kept in step by OnRightButtonClicked,
 * OnGreyAreaDropDownOnClick and UpdateAccessibility. Edit, report and delete each start from a
 * dropdown item; a successful delete or a null load finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Comments;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.Droid.CustomViews.CommentButton;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.CustomViews.MoreOptions;
using TellaRa.Droid.Plugins.SpecialTextHandler;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums;
using TellaRa.Extensions;
using TellaRa.Models.Calendar;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.MoreOptionsDropdown;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Post;
using TellaRa.ViewModels.ReportContent;
using I18NPortable;
using System;
using System.Linq;
using System.Threading.Tasks;
using static TellaRa.ViewModels.Post.PostViewModel;

namespace TellaRa.Droid.Activities.Posts
{
    /// <summary>
    /// Because orientation, screen size and keyboard changes are listed in ConfigurationChanges,
    /// rotation does not recreate the activity; OnConfigurationChanged runs instead.
    /// </summary>
    [Activity(Label = "Opslag", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
    public class ViewPostActivity : AulaBaseAppCompatActivity, ViewAttachmentControl.IViewAttachmentDelegate
    {
        /// <summary>
        /// Non-null from the start, so the null check in RegisterListener passes; BindUI and the
        /// comment handler later replace it with the loaded post.
        /// </summary>
        private PostViewModel _postViewModel = new PostViewModel(); // use for the listener
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private AulaImageAbbreviation _profileImage;
        private TextView _tvTitleToolbar;
        private Button _btMoreMenuDropdown;
        private TextView _tvTitle;
        private TextView _tvCreatedDate;
        private TextView _tvEditedDate;
        private TextView _tvCreator;
        private TextView _tvGroup;
        private RecipientsGroupTextView _tvGroupValue;
        private AulaTextWebView _edtMessage;
        private ViewGroup _pbLoading;
        private PostServiceManager _postServiceManager;
        private ViewAttachmentControl _viewAttachmentControl;
        private MediaThumbnailControl _mediaThumbnailControl;
        private RecyclerView _attachmentRecyclerView;
        private ViewGroup _rootView;
        private CommentButton _commentButton;
        private TextView _bullet;
        private CustomViews.LinkRenderingView.LinkRenderingView _linkRenderingView;
        /// <summary>
        /// Read from the PostId extra; -1 means no id was passed.
        /// </summary>
        private long _postId;
        /// <summary>
        /// This helper is shared by the toolbar dropdown toggle and reporting, while edit and
        /// delete use the second helper.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private HandlingStressClickHelper _moreMenuOptionStressClickHelper = new HandlingStressClickHelper();
        private DropdownOverlayHandler _actionDeleteDropdown;
        private LinearLayout _moreOptionsDropdown;
        private RecyclerView _rvMoreOptions;
        private View _greyAreaDropDown;
        private MoreOptionsDropdownAdapter _moreOptionsDropdownAdapter;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the state check reports the activity as destroyed, OnCreate returns before
            // SetContentView, so none of the view fields are assigned.
            var stateType = State(savedInstanceState);

            if (stateType == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_view_post);

            SetupPlugins();

            _postServiceManager = new PostServiceManager();

            _postId = Intent.GetLongExtra("PostId", -1);

            // Order matters: CreateView must assign the dropdown, backdrop and root views before
            // UpdateAccessibility runs at its end, and RegisterListener needs _commentButton from
            // CreateView.
            CreateToolbar();
            CreateView();
            RegisterListener();
        }

        public static Intent NewIntent(Context context, long postId)
        {
            var intent = new Intent(context, typeof(ViewPostActivity));
            intent.PutExtra("PostId", postId);

            return intent;
        }

        private void SetupPlugins()
        {
            SpecialTextControllerFactory.CreateCopyOnly();
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.topBarExtended)!;
            _toolbar.SetBackgroundResource(Resource.Color.additional_item_bg_color);
            SetSupportActionBar(_toolbar);
            SupportActionBar!.SetDisplayShowTitleEnabled(false);


            _tvTitleToolbar = (TextView)_toolbar.FindViewById(Resource.Id.title)!;

            _btMoreMenuDropdown = (Button)_toolbar.FindViewById(Resource.Id.dropDownMenuBtn)!;
            // Clears the button's label; BindUI later hides the button when the post offers no
            // actions.
            _btMoreMenuDropdown.Text = null;
            _btMoreMenuDropdown.Click += OnRightButtonClicked;


            _tvTitleToolbar.Text = PostDetailViewModel.PAGE_TITLE;
            _tvTitleToolbar.SetTextColor(new Android.Graphics.Color(GetColor(Resource.Color.app_color_text_default)));
            _tvTitleToolbar.ContentDescription = PostViewModel.AccessDetailTitle;
        }

        /// <summary>
        /// While the dropdown is visible, the root content and all its children are hidden from
        /// accessibility services, so focus stays on the menu. Otherwise the root is reported
        /// normally.
        /// </summary>
        private void UpdateAccessibility()
        {
            _rootView.ImportantForAccessibility = _moreOptionsDropdown.Visibility == ViewStates.Visible
                ? ImportantForAccessibility.NoHideDescendants
                : ImportantForAccessibility.Yes;
            _greyAreaDropDown.ContentDescription = _postViewModel.CloseMoreMenuAccessibility;
        }

        private void CreateView()
        {
            _tvTitle = FindViewById<TextView>(Resource.Id.ad_title)!;
            _profileImage = FindViewById<AulaImageAbbreviation>(Resource.Id.profileImage)!;
            _moreOptionsDropdown = FindViewById<LinearLayout>(Resource.Id.moreOptionsDropdown)!;
            _rvMoreOptions = _moreOptionsDropdown.FindViewById<RecyclerView>(Resource.Id.rvMoreOptions)!;
            _greyAreaDropDown = FindViewById<View>(Resource.Id.greyArea)!;
            // Tapping the grey backdrop closes the dropdown.
            _greyAreaDropDown.Click += OnGreyAreaDropDownOnClick;

            _bullet = FindViewById<TextView>(Resource.Id.bullet);
            _tvCreatedDate = FindViewById<TextView>(Resource.Id.created_date)!;
            _tvEditedDate = FindViewById<TextView>(Resource.Id.edited_on_date)!;
            _tvCreator = FindViewById<TextView>(Resource.Id.creator)!;
            _tvGroup = FindViewById<TextView>(Resource.Id.titleTxt_recipientsGroup)!;
            _tvGroupValue = FindViewById<RecipientsGroupTextView>(Resource.Id.tvList_recipientsGroup)!;

            _mediaThumbnailControl = FindViewById<MediaThumbnailControl>(Resource.Id.galleryControl)!;

            _edtMessage = FindViewById<AulaTextWebView>(Resource.Id.edtMessage)!;
            _edtMessage.SetWebBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.additional_item_bg_color)));
            _edtMessage.RemoveDefaultPadding = true;
            _edtMessage.ContentDescription = PostDetailViewModel.POST_CONTENT_TITLE_TEXT;
            _pbLoading = FindViewById<ViewGroup>(Resource.Id.progressbar);

            _attachmentRecyclerView = FindViewById<RecyclerView>(Resource.Id.attachmentFileList)!;
            _viewAttachmentControl = new ViewAttachmentControl(this, this);
            _viewAttachmentControl.SetupRecycleView(_attachmentRecyclerView);

            _linkRenderingView = FindViewById<CustomViews.LinkRenderingView.LinkRenderingView>(Resource.Id.extensionLink)!;

            _rootView = FindViewById<ViewGroup>(Resource.Id.postViewGrp)!;


            _commentButton = FindViewById<CommentButton>(Resource.Id.comment_button);

            UpdateAccessibility();
        }

        /// <summary>
        /// Closes the dropdown and backdrop, and is also called with null arguments after each
        /// dropdown choice in BindUI. The recycler inside keeps its last visibility, which
        /// OnRightButtonClicked resets when the menu reopens.
        /// </summary>
        private void OnGreyAreaDropDownOnClick(object sender, EventArgs args)
        {
            _moreOptionsDropdown.Visibility = ViewStates.Gone;
            _greyAreaDropDown.Visibility = ViewStates.Gone;
            UpdateAccessibility();
        }


        /// <summary>
        /// Toggles the dropdown: SetVisibility receives true when the dropdown is not currently
        /// visible, then the recycler and grey backdrop copy its new visibility.
        /// </summary>
        private void OnRightButtonClicked(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                _moreOptionsDropdown.SetVisibility(_moreOptionsDropdown?.Visibility != ViewStates.Visible);
                _rvMoreOptions.Visibility = _moreOptionsDropdown.Visibility;
                _greyAreaDropDown.Visibility = _moreOptionsDropdown.Visibility;
                UpdateAccessibility();
            });
        }

        private void RegisterListener()
        {
            if (_commentButton != null && _postViewModel != null)
            {
                // The handler refetches the post instead of reusing BindUI's copy, so the comment
                // screen is built from current data. A null result finishes this activity instead.
                _commentButton.OnButtonClicked += async (_, _) =>
                {
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
                    if (_postId == -1) return;
                    _postViewModel = await _postServiceManager.GetPostById(_postId);
                    if (_postViewModel == null)
                    {
                        Finish();
                        return;
                    }
                    var intent = CommentsActivity.NewIntent(this, _postViewModel.GenerateCommentViewModel());
                    StartActivity(intent);
                };
            }
        }

        private void OnReportPost()
        {
            // Returns early when AbleToReport is false. The callback passed to ReportActivity
            // finishes this screen once the report page invokes it.
            _stressClickHelper.Run(async () =>
            {
                if (!await ReportContentPageViewModel.AbleToReport()) return;
                var intent = ReportActivity.NewIntent(this,
                                new ReportActivityParameters(
                                    new ReportContentPageViewModel()
                                    {
                                        Id = _postViewModel.Id,
                                        ReportEnum = ReportEnum.Post
                                    },
                                    new Action<ReportContentPageViewModel>((obj) =>
                                    {
                                        Finish();
                                    })
                                    ));
                StartActivity(intent);
            });
        }

        private void GotoEditPost()
        {
            // Passes the currently bound view model, so this relies on BindUI having loaded the
            // post.
            var intent = EditPostActivity.NewIntent(this, _postViewModel);
            StartActivity(intent);

        }

        protected override async void OnResume()
        {
            base.OnResume();
            await BindUI();
        }

        /// <summary>
        /// Back finishes the activity, and the key is still passed on to the base handler.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                Finish();
            }

            return base.OnKeyDown(keyCode, e);
        }


        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The attachment control is notified here because rotation does not recreate the
            // activity.
            _viewAttachmentControl?.NotifyWhenOrientationChanged();
        }

        /// <summary>
        /// Reloads and rebinds everything, and runs on every OnResume, so returning from edit or
        /// comments shows fresh data. The root stays hidden and the spinner shown until binding
        /// ends; a null post finishes the activity while the spinner is still up.
        /// </summary>
        private async Task BindUI()
        {
            _rootView.MakeViewInvisible(true);
            _pbLoading.MakeViewInvisible(false);

            _postViewModel = await _postServiceManager.GetPostById(_postId);
            if (_postViewModel == null)
            {
                Finish();
                return;
            }

            // Unread comment data comes from the all-modules badge result and is set on the post
            // before the comment button is built from it.
            NotificationBadgeListViewModel badgeResult = await NotificationDataManager.Instance.GetBadgeViewModelFromAllModules();

            _postViewModel?.SetUnreadCommentData(badgeResult);

            // When this check returns false after the awaits, binding stops with the root still
            // hidden.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _profileImage.SetProfileImageOrInitials(_postViewModel.CreatorEntity);

            _bullet?.SetVisibility(_postViewModel.ShowEditText);

            // Each action becomes a dropdown item titled from its ToString with the first letter
            // upper-cased. The list order is the index the adapter reports back.
            var moreOptionsList = _postViewModel.GetMoreActions()
                .Select(action => new MoreOptionsDropDownItemViewModel()
            {
                Title = action.ToString().ToUpperFirstCharacter()
            }).ToList();

            // No actions means no menu button.
            _btMoreMenuDropdown.SetVisibility(moreOptionsList.Any());

            _moreOptionsDropdownAdapter = new MoreOptionsDropdownAdapter(
            (indexSelected) =>
            {
                // The selected index is mapped back by calling GetMoreActions again, so it must
                // return actions in the same order as when the list was built; index 1 selects the
                // second action.
                switch (_postViewModel.GetMoreActions().ElementAt(indexSelected).Data)
                {

                    case PostDropDownTypeEnum.Edit:
                        _moreMenuOptionStressClickHelper.Run(() =>
                        {
                            // HTML content triggers a warning that styling will be removed, and
                            // editing starts only when the confirm button is tapped. Plain content
                            // goes straight to the editor.
                            if (HtmlUtils.IsContainingHtml(_postViewModel.Content))
                            {
                                var customDialog = new CustomDialog(this, title: "WARNING_MODAL".Translate(),
                                            description: "CONFIRM_MESSAGE_REMOVED_STYLE".Translate() + System.Environment.NewLine + "CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate(),
                                            okText: "YES".Translate(),
                                            cancelText: "CANCEL".Translate());
                                customDialog.Show();
                                customDialog.ConfirmBtn.Click += (s, evt) =>
                                {
                                    GotoEditPost();
                                };
                            }
                            else
                                GotoEditPost();
                        });

                        break;
                    case PostDropDownTypeEnum.Report:
                        OnReportPost();
                        break;
                    case PostDropDownTypeEnum.Delete:
                        _moreMenuOptionStressClickHelper.Run(() =>
                        {
                            var customDialog = new CustomDialog(this, confirmBoxTexts: PostViewModel.GetDeleteTexts(), null, null);
                            customDialog.Show();
                            // Shows the spinner while DeletePost runs, then hides it. On success
                            // the activity finishes; on a false result the screen stays.
                            customDialog.ConfirmBtn.Click += async (_, _) =>
                            {
                                _pbLoading.Visibility = ViewStates.Visible;
                                var result = await _postViewModel.DeletePost();
                                if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
                                _pbLoading.Visibility = ViewStates.Gone;
                                if (result)
                                {
                                    Finish();
                                }
                            };
                        });
                        break;
                    default:
                        break;
                }
                // Every choice, including the default case, closes the dropdown after its action
                // is dispatched.
                OnGreyAreaDropDownOnClick(null, null);
            }
            , moreOptionsList
            , isTitleCapitalized: true);
            _rvMoreOptions.SetAdapter(_moreOptionsDropdownAdapter);
            // A vertical, non-reversed layout manager for the dropdown list.
            var manager = new OutOfBoundCatchingLinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _rvMoreOptions.SetLayoutManager(manager);

            _tvGroup.Text = "RECIPIENT_VIEW_PAGE_TITLE".Translate();
            _tvTitle.Text = _postViewModel.Subject;
            _tvCreatedDate.Text = _postViewModel.CreatedTextForDetails;
            _tvEditedDate.Text = _postViewModel.DateText;
            _tvEditedDate.SetVisibility(_postViewModel.ShowEditText);
            _tvCreator.Text = _postViewModel.AuthorDisplayName;
            _tvGroupValue.Setup(_postViewModel.GetRecipientLabelViewModel);
            _btMoreMenuDropdown.ContentDescription = PostViewModel.MoreMenuText;

            _edtMessage.SetContent(_postViewModel.Content);

            _linkRenderingView.SetContent(_postViewModel.Content);

            _viewAttachmentControl.SetupData(_postViewModel.AttachmentsWithoutMediaFiles);
            _mediaThumbnailControl.SetupData(_postViewModel.AttachmentsWithOnlyMediaFiles, _postViewModel.AllowToDelete, false, false);

            // A post without media hides the thumbnail strip.
            if (!_postViewModel.AttachmentsWithOnlyMediaFiles.Any())
            {
                _mediaThumbnailControl.Visibility = ViewStates.Gone;
            }

            _commentButton.SetupCommentButton(_postViewModel.GenerateCommentButtonViewModel());

            // Content is revealed and the spinner hidden only once every view is bound.
            _rootView.MakeViewInvisible(false);
            _pbLoading.MakeViewInvisible(true);

            // delete notification if possible
            await _postViewModel.DeletePostBadgeNotificationIfAny(_postId);

        }

        /// <summary>
        /// Shows the loading overlay by setting Visibility directly, unlike BindUI's
        /// MakeViewInvisible calls.
        /// </summary>
        public void StartLoading()
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides the loading overlay; the counterpart of StartLoading.
        /// </summary>
        public void StopLoading()
        {
            _pbLoading.Visibility = ViewStates.Gone;
        }
    }
}
