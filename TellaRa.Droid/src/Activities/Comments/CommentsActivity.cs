/*
 * Hosts the comment screen: a RecyclerView of comments fed by a CommentPagedListViewModel, a
 * message editor for new comments, replies and edits, and an optional institution picker. The view
 * model is handed over through a static field that NewIntent fills and OnCreate empties, so
 * NewIntent must be called before the activity starts. Row events from CommentsAdapter either set
 * the reply or edit target on the view model and adjust the editor, or call the view model and
 * then refresh the adapter. After each awaited view-model call,
 * ServiceOperationUtils.CheckIfShouldContinue decides whether the handler goes on. Back presses
 * are intercepted to confirm discarding unsent text.
 */
using System;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Comments;
using Android.App;
using Android.Views;
using Android.Widget;
using TellaRa.Services;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using TellaRa.ViewModels.ReportContent;
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using Android.Content.PM;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Enums.Comments;
using TellaRa.CustomViews;
using TellaRa.Droid.Plugins.SpecialTextHandler;
using TellaRa.Plugins.SpecialTextHandler;
using TellaRa.Services.Web;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Enums;
using TellaRa.Models.ProfileModels.StubbedUsers;
using AndroidX.Activity;
using TellaRa.Droid.Utils.BackButtonPressedHandler;

namespace TellaRa.Droid.Activities.Comments
{
    [Activity(Exported = false, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout, Theme = "@style/AulaDetailsPageMaterialTheme")]
    public class CommentsActivity : AulaBaseAppCompatActivity
    {
        private AndroidX.AppCompat.Widget.Toolbar _commentToolbar;
        private TextView _toolbarTitle;
        private LinearLayout _respondToView;
        private TextView _respondToTextView;
        private TextView _stopRespondToBtn;
        private ProgressBar _progressbar;
        private LinearLayout _commentEditLayout;
        private CommentPagedListViewModel _commentViewModel;
        private RecyclerView _commentsRv;
        private CommentsAdapter _rvAdapter;
        private OutOfBoundCatchingLinearLayoutManager _layoutManager;
        /// <summary>
        /// Handoff slot between NewIntent and OnCreate. It holds one view model at a time, so a
        /// second NewIntent before the first activity is created replaces it.
        /// </summary>
        private static CommentPagedListViewModel StaticCommentViewModel;
        private AndroidAulaMessageEditor _androidAulaMessageEditor;
        private SpecialTextController _specialTextController;
        private LinearLayout _commentInstitutionPickerLayout;
        private AulaImageAbbreviation _commentInstitutionProfilePicture;
        private AulaSelectionEditor _commentInstitutionEditor;
        private BackButtonPressedHandler _backHandler;

        public static Intent NewIntent(Context context, CommentPagedListViewModel commentViewModel)
        {
            StaticCommentViewModel = commentViewModel;
            return new Intent(context, typeof(CommentsActivity));
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When State reports the app as destroyed, setup stops before the layout is inflated,
            // leaving the view model and views unset.
            var state = State(savedInstanceState);
            if (state == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetupPlugins();
            SetContentView(Resource.Layout.comments_activity);

            // The registered callback routes every back press through OnBackButtonPressed until it
            // is removed, either there or in OnDestroy.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            // Taking the view model and clearing the static slot together means the static field
            // no longer holds this view model once the activity is created.
            _commentViewModel = StaticCommentViewModel;
            StaticCommentViewModel = null;
            SetupViews();
        }

        private void SetupPlugins()
        {
            _specialTextController = SpecialTextControllerFactory.CreateCopyOnly();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        private void SetupViews()
        {
            _androidAulaMessageEditor = FindViewById<AndroidAulaMessageEditor>(Resource.Id.aulaMessageEditor);
            _commentToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.commentToolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.commentToolbarTitle);
            _commentsRv = FindViewById<RecyclerView>(Resource.Id.commentsRv);
            _respondToView = FindViewById<LinearLayout>(Resource.Id.addReplyToCommentView);
            _respondToTextView = FindViewById<TextView>(Resource.Id.respondToTextView);
            _stopRespondToBtn = FindViewById<TextView>(Resource.Id.stopRespondToBtn);
            _stopRespondToBtn.Text = CommentPagedListViewModel.CANCEL_ANSWER;
            _progressbar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _commentEditLayout = FindViewById<LinearLayout>(Resource.Id.writeCommentLayout);
            _commentInstitutionPickerLayout = FindViewById<LinearLayout>(Resource.Id.commentInstitutionPickerLayout);
            _commentInstitutionProfilePicture = FindViewById<AulaImageAbbreviation>(Resource.Id.commentInstitutionProfilePicture);
            _commentInstitutionEditor = FindViewById<AulaSelectionEditor>(Resource.Id.commentInstitutionEditor);

            _commentToolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.white, Theme));
            _toolbarTitle.SetTextColor(Resources.GetColor(Resource.Color.black, Theme));
            _toolbarTitle.Text = CommentViewModel.TITLE_COMMENT_TITLE;
            _stopRespondToBtn.Click += StopRespondToBtnClick;

            _commentEditLayout.Visibility = _commentViewModel.AllowComment ? ViewStates.Visible : ViewStates.Gone;
            _androidAulaMessageEditor.EditText.ContentDescription = CommentPagedListViewModel.COMMENT_WRITE_COMMENT;
            _stopRespondToBtn.ContentDescription = CommentPagedListViewModel.CANCEL_ANSWER;

            // Adapter events are wired before the first load, so rows bound from the loaded data
            // already report clicks here. A successful report reloads the whole list.
            _rvAdapter = new CommentsAdapter(_commentViewModel);
            _rvAdapter.OnAnswerCommentClicked += AnswerCommentClicked;
            _rvAdapter.OnLoadMoreCellClicked += LoadMoreComments;
            _rvAdapter.OnEditCommentClicked += EditComment;
            _rvAdapter.OnDeleteCommentClicked += DeleteComment;
            _rvAdapter.OnReportSuccess += (data) =>
            {
                LoadDataAndSetRecyclerView();
            };
            _rvAdapter.OnCellLongClicked += OnCellLongClicked;
            // StackFromEnd fills the list from the bottom, so a short list sits just above the
            // editor and the end of the list is shown first.
            _layoutManager = new OutOfBoundCatchingLinearLayoutManager(this)
            {
                StackFromEnd = true
            };
            _commentsRv.SetAdapter(_rvAdapter);
            _commentsRv.SetLayoutManager(_layoutManager);
            // This call is not awaited. Setup continues from the first await inside the load,
            // which manages its own progress bar and main-thread updates.
            LoadDataAndSetRecyclerView();

            _androidAulaMessageEditor.EditText.FocusableInTouchMode = true;
            // The 10000-character cap is set again in ResetEditor after each send or cancel.
            _androidAulaMessageEditor.MaximumCharacterCount = 10000;
            _androidAulaMessageEditor.OnSendMessage += OnAddCommentClicked;

            _commentInstitutionEditor.OnSelectedItemChange += OnSelectedCommentInstitutionChanged;

            _commentInstitutionEditor.SetBackgroundColor(Color.Transparent);
            _androidAulaMessageEditor.WithBorder = false;
            _androidAulaMessageEditor.SetHint(CommentPagedListViewModel.COMMENTS_COMMENT_PLACEHOLDER);
            _androidAulaMessageEditor.WholeRoundedLayout?.SetBackgroundColor(new Color(GetColor(global::Android.Resource.Color.Transparent)));
            _androidAulaMessageEditor.ActiveButtonTextColor = Resource.Color.white;
        }

        private Task OnSelectedCommentInstitutionChanged(TellaRa.ViewModels.ISelection selectedItem)
        {
            // This reads the editor's own SelectedItem rather than the argument. The `as` cast
            // yields null for any other item type, and the picture below is then left unchanged.
            _commentViewModel.SelectedInstitutionProfile =
                _commentInstitutionEditor.SelectedItem as CommentableInstitutionProfile;

            // The picture update is posted to the main thread; the method returns a completed task
            // at once without waiting for it.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (_commentViewModel.SelectedInstitutionProfile?.ImageViewModel != null)
                {
                    _commentInstitutionProfilePicture?.SetProfileImageOrInitials(
                        _commentViewModel.SelectedInstitutionProfile.ImageViewModel,
                        true);
                }
            });
            return Task.CompletedTask;
        }

        private async void OnCellLongClicked(object sender, CommentViewModel comment)
        {
            // The long-pressed row view arrives as sender and is passed on with the comment text
            // to the copy-only controller from SetupPlugins.
            await _specialTextController.Handle(comment.Content, sender);
        }

        private void OnAddCommentClicked() 
        {
            // This runs through the same _stressClickHelper as the back-press handler.
            _stressClickHelper.Run(async () =>
            {
                _progressbar.Visibility = ViewStates.Visible;
                // The send button shows the sending label during the request; both outcome
                // branches below put the normal send label back.
                _androidAulaMessageEditor.DisableButton(ThreadSubscriptionInfoViewModel.SEND_BTN_SENDING_TXT);
                AddCommentResultViewModel result = await _commentViewModel.AddComment(_androidAulaMessageEditor.EditText.Text);
                var shouldContinue = ServiceOperationUtils.CheckIfShouldContinue(this);
                if (!shouldContinue)
                {
                    return;
                }

                if (result.Success)
                {
                    ResetEditor();
                    _rvAdapter.NotifyDataSetChanged();
                    // The list scrolls only when the result gives an index path, which the adapter
                    // converts to a flat list position.
                    if (result.ResultCommentIndexPath != null)
                    {
                        _layoutManager.ScrollToPosition(_rvAdapter.GetPosition(result.ResultCommentIndexPath));
                    }
                }
                else
                {
                    // Restore the send label and re-apply the kept text so the editor re-evaluates
                    // its send button state.
                    _androidAulaMessageEditor.DisableButton(ThreadSubscriptionInfoViewModel.SEND_BTN_TXT);
                    var keptText = _androidAulaMessageEditor.EditText.Text;
                    _androidAulaMessageEditor.EditText.Text = keptText;
                    _androidAulaMessageEditor.EditText.SetSelection(_androidAulaMessageEditor.EditText.Text?.Length ?? 0);
                }
                _progressbar.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// Clears the text and the reply or edit banner, but not the hint or the view model's reply
        /// and edit targets; StopRespondToBtnClick clears those itself before calling this.
        /// </summary>
        private void ResetEditor()
        {
            _androidAulaMessageEditor.EditText.Text = string.Empty;
            _respondToTextView.Text = string.Empty;
            Utils.Utils.SetVisibility(_respondToView, false);
            _androidAulaMessageEditor.DisableButton(ThreadSubscriptionInfoViewModel.SEND_BTN_TXT);
            _androidAulaMessageEditor.MaximumCharacterCount = 10000;
            AndroidKeyboardUtils.HideKeyboard(this);
        }

        private async Task LoadDataAndSetRecyclerView()
        {
            // The progress bar shown here is hidden at the end on every path except the early
            // return after the load.
            ThreadingUtils.ExecuteOnMainThread(() => _progressbar.Visibility = ViewStates.Visible);
            bool result = await _commentViewModel.LoadCommentsAndDeleteBadgeUnreadNotifications();
            var shouldContinue = ServiceOperationUtils.CheckIfShouldContinue(this);
            if (!shouldContinue)
            {
                return;
            }

            if (result)
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _rvAdapter.NotifyDataSetChanged();

                    // The picker is shown, filled and preselected only when the view model asks
                    // for it. Its picture is updated in a separate main-thread post, as in
                    // OnSelectedCommentInstitutionChanged.
                    if (_commentViewModel.ShouldShowInstitutionPicker)
                    {
                        _commentInstitutionPickerLayout.Visibility = ViewStates.Visible;
                        _commentInstitutionEditor.SetSource(_commentViewModel.CommentableInstitutionProfiles);
                        _commentInstitutionEditor.SelectedItem = _commentViewModel.SelectedInstitutionProfile;

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (_commentViewModel.SelectedInstitutionProfile?.ImageViewModel != null)
                            {
                                _commentInstitutionProfilePicture?.SetProfileImageOrInitials(
                                    _commentViewModel.SelectedInstitutionProfile.ImageViewModel,
                                    true);
                            }
                        });
                    }
                    else
                    {
                        _commentInstitutionPickerLayout.Visibility = ViewStates.Gone;
                    }


                    // With commenting disabled the keyboard is hidden. Otherwise it opens on the
                    // editor after every successful load, including reloads after a delete or a
                    // report.
                    if (!_commentViewModel.AllowComment)
                    {
                        AndroidKeyboardUtils.HideKeyboard(this, _androidAulaMessageEditor.EditText);    
                        return;
                    }
                    
                    AndroidKeyboardUtils.ShowKeyboard(this, _androidAulaMessageEditor.EditText);
                }); 
            }
            ThreadingUtils.ExecuteOnMainThread(() => _progressbar.Visibility = ViewStates.Gone);
        }

        /// <summary>
        /// A successful delete reloads the whole list rather than removing one row; a failed delete
        /// changes nothing on screen.
        /// </summary>
        private async void DeleteComment(CommentViewModel comment)  
        {
            bool result = await _commentViewModel.DeleteComment(comment);
            var shouldContinue = ServiceOperationUtils.CheckIfShouldContinue(this);
            if (!shouldContinue)
            {
                return;
            }

            if (result)
            {
                LoadDataAndSetRecyclerView();
            }
        }

        private void EditComment(CommentViewModel commentViewModel)  
        {
            // Edit mode: the banner and editor are filled from the comment, and ReplyToComment is
            // cleared so only one of edit or reply is set at a time.
            _respondToView.Visibility = ViewStates.Visible;
            _respondToTextView.Text = CommentPagedListViewModel.COMMENT_EDITING_A_COMMENT;
            _androidAulaMessageEditor.EditText.Text = commentViewModel.Content;
            _androidAulaMessageEditor.EditText.ContentDescription = CommentPagedListViewModel.COMMENTS_WRITE_COMMENT;
            _commentViewModel.EditingComment = commentViewModel;
            _commentViewModel.ReplyToComment = null;
        }

        /// <summary>
        /// Reply mode mirrors EditComment: the hint and banner name the comment's author, and
        /// EditingComment is cleared. Whatever text the editor holds is kept.
        /// </summary>
        private void AnswerCommentClicked(CommentViewModel chosenComment)  
        {
            _androidAulaMessageEditor.SetHint(CommentPagedListViewModel.COMMENTS_SUBCOMMENT_PLACEHOLDER);
            _respondToView.Visibility = ViewStates.Visible;
            _respondToTextView.Text = string.Format(CommentPagedListViewModel.COMMENT_RESPONDING_TO_COMMENT, chosenComment.AuthorName);
            _respondToTextView.ContentDescription = CommentViewModel.ACCESS_ANSWER + chosenComment.AuthorName;
            _commentViewModel.ReplyToComment = chosenComment;
            _commentViewModel.EditingComment = null;
        }


        /// <summary>
        /// A null comment loads more top-level comments; otherwise the sub-comments of that comment
        /// are loaded. Rows are redrawn only when the load succeeds.
        /// </summary>
        private async void LoadMoreComments(CommentViewModel commentToLoadFrom)  
        {
            bool result;
            if (commentToLoadFrom is null) {  
                result = await _commentViewModel.LoadMoreCommentsAndDeleteBadgeUnreadNotifications();
            }
            else { 
                result = await _commentViewModel.LoadSubComments(commentToLoadFrom);
            }

            var shouldContinue = ServiceOperationUtils.CheckIfShouldContinue(this);
            if (!shouldContinue)
            {
                return;
            }

            if (result)
            {
                ThreadingUtils.ExecuteOnMainThread(() => _rvAdapter.NotifyDataSetChanged());
            }
        }

        /// <summary>
        /// Leaves reply or edit mode: restores the default hint, clears both targets, then resets
        /// the editor.
        /// </summary>
        private void StopRespondToBtnClick(object sender, EventArgs e)
        {
            _androidAulaMessageEditor.SetHint(CommentPagedListViewModel.COMMENTS_COMMENT_PLACEHOLDER);
            _commentViewModel.EditingComment = null;
            _commentViewModel.ReplyToComment = null;
            ResetEditor();
        }

        /// <summary>
        /// Shared by sending and back handling.
        /// </summary>
        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public void OnBackButtonPressed()
        {
            _stressClickHelper.Run(async () =>
            {
                // Only non-empty editor text triggers the discard dialog; an empty editor leaves
                // at once.
                if (!string.IsNullOrEmpty(_androidAulaMessageEditor.EditText.Text))
                {
                    var result = await CommentPagedListViewModel.UnfinishedWorkCommentDialog();
                    var shouldContinue = ServiceOperationUtils.CheckIfShouldContinue(this);
                    if (!shouldContinue)
                    {
                        return;
                    }

                    // When the dialog is confirmed, the callback is removed first, so
                    // OnBackPressed passes the press to the next handler or the default back
                    // behaviour instead of back here. A declined dialog keeps the screen open.
                    if (result)
                    {
                        _backHandler?.Remove();
                        OnBackPressedDispatcher.OnBackPressed();
                    }
                }
                else
                {
                    _backHandler?.Remove();
                    OnBackPressedDispatcher.OnBackPressed();
                }
            });
        }
    }
}
