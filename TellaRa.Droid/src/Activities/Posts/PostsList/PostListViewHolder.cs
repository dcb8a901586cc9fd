/*
 * Renders one post row: its card, swipe actions, labels, author, shared groups, avatars of related
 * entities, media thumbnails and attachments. The constructor looks up the views and subscribes
 * the click handlers once. Those handlers read the Post property and the public Action fields at
 * tap time, so the adapter can rebind a recycled holder by calling UpdateUi and reassigning the
 * fields. UpdateUi stores the post and then runs the setup steps in a fixed order. Most steps set
 * a view's state both ways, so that values from a previous post do not carry over.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.ViewModels.Post;
using System;
using TellaRa.Enums;
using TellaRa.Droid.CustomViews.CommentButton;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.ViewModels;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Adapters;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using Android.Views;
using Android.Widget;
using Com.Norderel.Swipe;
using Google.Android.Material.Card;
using TellaRa.Utils;

namespace TellaRa.Droid.Activities.Posts.PostsList
{
    public class PostListViewHolder : RecyclerView.ViewHolder, ViewAttachmentControl.IViewAttachmentDelegate
    {
        public const int EXTRA_INSTITUTIONS_BADGES_COUNT = 2;

        /// <summary>
        /// The same value decides whether a post counts as long and sets the web view's font size,
        /// so measuring and rendering stay in step.
        /// </summary>
        private const int PostContentFontSize = 13;

        private readonly Context _context;
        private readonly LinearLayout ParentContainer;
        /// <summary>
        /// Wraps the delete, edit, report and open-post taps. The comments button does not go
        /// through it.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        /// <summary>
        /// The adapter assigns these on each bind.
        /// </summary>
        public Action<PostViewModel> OnDeletePostAction;
        public Action<PostViewModel> OnEditPostAction;
        public Action<PostViewModel> OnGoToCommentViewAction;
        public Action<PostViewModel> OnReportPostAction;
        public Action<PostViewModel> OnViewPostAction;

        public PostListViewHolder(View view, Context context, RecyclerSwipeAdapter recyclerSwipeAdapter) : base(view)
        {
            _context = context;
            
            CardViewContainer = view.FindViewById<MaterialCardView>(Resource.Id.cardViewContainer);
            VisibleViewWrapper = view.FindViewById<LinearLayout>(Resource.Id.visibleViewWrapper);
            ParentContainer = view.FindViewById<LinearLayout>(Resource.Id.post_list_cell_parent);
            TitleTextView = view.FindViewById<TextView>(Resource.Id.post_list_cell_title);
            ContentTextView = view.FindViewById<AulaTextWebView>(Resource.Id.post_content_tv);
            ContentTextView.RemoveDefaultPadding = true;
            AuthorTv = view.FindViewById<TextView>(Resource.Id.author_tv);
            DateTv = view.FindViewById<TextView>(Resource.Id.date_tv);
            SharedGroupTv = view.FindViewById<TextView>(Resource.Id.shared_group);
            OtherSharedGroup = view.FindViewById<TextView>(Resource.Id.other_shared_group);
            AuthorAvatarImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.author_iv);
            Child1ImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.post_list_image_first_image_view);
            Child2ImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.post_list_image_second_image_view);
            ChildMoreImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.post_list_image_more_images_view);
            DeleteActionBtn = view.FindViewById<LinearLayout>(Resource.Id.post_list_cell_delete_action_btn);
            DeleteActionTextView = view.FindViewById<TextView>(Resource.Id.post_list_cell_delete_action_tv);
            // Labels that are the same for every post are set once here instead of on each bind.
            DeleteActionTextView.Text = PostViewModel.DeleteTitleText;
            EditActionBtn = view.FindViewById<LinearLayout>(Resource.Id.post_list_cell_edit_action_btn);
            EditActionTextView = view.FindViewById<TextView>(Resource.Id.post_list_cell_edit_action_tv);
            EditActionTextView.Text = PostViewModel.EditActionTextViewText;
            ReportActionBtn = view.FindViewById<TextView>(Resource.Id.report_action_tv);
            SwipeLayout = view.FindViewById<SwipeLayout>(Resource.Id.swipe);
            LeftSpecialTextView = view.FindViewById<TextView>(Resource.Id.left_special_text);
            LeftSpecialTextView.Text = PostViewModel.ImportantText;
            RightSpecialTextView = view.FindViewById<TextView>(Resource.Id.right_special_text);
            RightSpecialTextView.Text = PostViewModel.ImportantText;
            // The right label starts hidden; SetupSpecialTextViews shows it only for important
            // planned posts.
            RightSpecialTextView.SetVisibility(false);
            CommentsBtn = view.FindViewById<CommentButton>(Resource.Id.post_comments_button);
            ReportActionBtn.Text = PostViewModel.ReportPostText;
            NewPostDotTv = view.FindViewById<TextView>(Resource.Id.author_profile_newpost_view);
            NewPostDotTv.Text = StringUtils.BulletPointChar;
            MediaThumbnailControl = view.FindViewById<MediaThumbnailControl>(Resource.Id.posts_media_viewer);
            AttachmentResultRv = view.FindViewById<RecyclerView>(Resource.Id.post_list_attachment_list);
            // This holder is passed as the attachment control's delegate, which is why it
            // implements StartLoading and StopLoading.
            ViewAttachmentControl = new ViewAttachmentControl(_context, this);
            ViewAttachmentControl.SetupRecycleView(AttachmentResultRv);
            GoToPostContainer = view.FindViewById<LinearLayout>(Resource.Id.go_to_post_container);
            GoToPostTv = view.FindViewById<TextView>(Resource.Id.go_to_post_tv);
            GoToPostTv.Text = PostViewModel.GoToPostText;
            Divider = view.FindViewById<View>(Resource.Id.post_comment_divider);


            SwipeLayout.SetShowMode(SwipeLayout.ShowMode.PullOut);
            // A tap closes an open swipe, and swiping stays enabled for every row.
            SwipeLayout.ClickToClose = true;
            SwipeLayout.SwipeEnabled = true;

            // These handlers are added once per holder and read Post at tap time, so they act on
            // whichever post was bound last.
            DeleteActionBtn.Click += (s,a) => _stressClickHelper.Run(() => OnDeletePostAction?.Invoke(Post));

            EditActionBtn.Click += (sender, args) => _stressClickHelper.Run(() => OnEditPostAction?.Invoke(Post));

            ReportActionBtn.Click += (sender, args) => _stressClickHelper.Run(() => OnReportPostAction?.Invoke(Post));
            ParentContainer.Click += (sender, args) => _stressClickHelper.Run(() => OnViewPostAction?.Invoke(Post));

            CommentsBtn.OnButtonClicked += (sender, arg) =>
            {
                OnGoToCommentViewAction.Invoke(Post);
            };

            ContentTextView.InterceptClicks = false;
            ContentTextView.AllowOverlay = true;
        }
        
        #region Outlets
        
        SwipeLayout SwipeLayout { get; }
        
        TextView LeftSpecialTextView { get; }
        
        TextView RightSpecialTextView { get; }
        
        TextView TitleTextView { get; }
        
        AulaTextWebView ContentTextView { get; }
        
        TextView AuthorTv { get; }
        
        TextView DateTv { get; }
        
        TextView SharedGroupTv { get; }
        
        AulaImageAbbreviation ChildMoreImageView { get; }

        AulaImageAbbreviation Child2ImageView { get; }

        AulaImageAbbreviation Child1ImageView { get; }

        AulaImageAbbreviation AuthorAvatarImageView { get; }

        LinearLayout DeleteActionBtn { get; }

        LinearLayout EditActionBtn { get; }

        TextView ReportActionBtn { get; }

        CommentButton CommentsBtn { get; }

        TextView EditActionTextView { get; }

        TextView DeleteActionTextView { get; }

        MediaThumbnailControl MediaThumbnailControl { get; }

        MaterialCardView CardViewContainer { get; set; }

        LinearLayout VisibleViewWrapper { get; }

        RecyclerView AttachmentResultRv { get; }

        ViewAttachmentControl ViewAttachmentControl { get; }

        TextView NewPostDotTv { get; }

        TextView OtherSharedGroup { get; }

        TextView GoToPostTv { get; }

        LinearLayout GoToPostContainer { get; set; }

        View Divider { get; }
        
        #endregion

        public PostViewModel Post { get; set; }

        /// <summary>
        /// The delegate's loading callbacks are left empty, so attachment loading shows no progress
        /// in this row.
        /// </summary>
        public void StartLoading()
        {
            
        }

        public void StopLoading()
        {
            
        }

        public void UpdateUi(PostViewModel post, int rootViewHeight, int rootViewWidth)
        {
            // Stored first because every setup step below reads Post.
            Post = post;

            // The height is reset on every bind, because a recycled holder keeps the layout
            // parameters from its previous post.
            ResetContentWebViewHeight(rootViewHeight, rootViewWidth);

            SetupSpecialTextViews();
            SetupTitleAndVisibility();
            SetupNewPostVisuals();
            SetupContentView();
            SetupCommentsButton();
            SetupAuthorAndDate();
            SetupSharedGroupInfo();
            SetupAccessibility();
            SetImagesForRelatedEntities();
            // Runs after SetupCommentsButton because it sets the divider from the comment button's
            // visibility.
            SetupMediaControls();
            SetSwipeActions();
        }

        void ResetContentWebViewHeight(int rootViewHeight, int rootViewWidth)
        {
            var height = ViewGroup.LayoutParams.WrapContent;
            // A long post gets a fixed height of one third of the root view, rounded up. A root
            // height of 1000 gives ceil(333.33334) = 334. Other posts wrap their content.
            if (PostsUtil.IsLongPost(Post.Content, rootViewWidth, PostContentFontSize))
            {
                height = (int)MathF.Ceiling(rootViewHeight * 0.33333334f);
            }

            var layoutParams = ContentTextView.LayoutParameters;
            layoutParams.Height = height;
            ContentTextView.LayoutParameters = layoutParams;
        }
        
        private void SetupSpecialTextViews()
        {
            // Hidden first so a recycled row does not keep the second label from an earlier post.
            RightSpecialTextView.SetVisibility(false);
            if (Post is { IsImportantNow: true })
            {
                // An important planned post needs two labels: planned on the left in gray and
                // important on the right in orange. An important expired post shows only expired,
                // and a plain important post shows important.
                if (Post.IsPlanned)
                {
                    RightSpecialTextView.SetVisibility(true);
                    LeftSpecialTextView.Text = PostViewModel.PostPlannedText;
                    LeftSpecialTextView.SetBackgroundResource(Resource.Drawable.rounded_gray_background);
                    RightSpecialTextView.Text = PostViewModel.ImportantText;
                    RightSpecialTextView.SetBackgroundResource(Resource.Drawable.rounded_orange_background);
                }
                else if (Post.IsExpired)
                {
                    LeftSpecialTextView.Text = PostViewModel.PostExpiredText;
                    LeftSpecialTextView.SetBackgroundResource(Resource.Drawable.lightgray_shape);
                }
                else
                {
                    LeftSpecialTextView.Text = PostViewModel.ImportantText;
                    LeftSpecialTextView.SetBackgroundResource(Resource.Drawable.rounded_orange_background);
                }
            }
            else
            {
                // For a post that is not important, only the planned and expired cases set the
                // left text. Otherwise the text stays as it was, and ShowSpecialLabel below
                // decides whether it is visible.
                if (Post.IsPlanned)
                {
                    LeftSpecialTextView.Text = PostViewModel.PostPlannedText;
                    LeftSpecialTextView.SetBackgroundResource(Resource.Drawable.lightgray_shape);
                }
                else if (Post.IsExpired)
                {
                    LeftSpecialTextView.Text = PostViewModel.PostExpiredText;
                    LeftSpecialTextView.SetBackgroundResource(Resource.Drawable.lightgray_shape);
                }
            }

            LeftSpecialTextView.SetVisibility(Post.ShowSpecialLabel);
        }
        
        private void SetupTitleAndVisibility()
        {
            TitleTextView.Text = Post.Subject;
        }
        
        private void SetupContentView()
        {
            ContentTextView.SetFontSize(PostContentFontSize);
            ContentTextView.SetContent(Post.Content);
        }

        private void SetupNewPostVisuals()
        {
            // Unread styling takes priority over the unread-comments highlight and returns early.
            if (Post.NotReadYet)
            {
                StyleAsUnread();
                return;
            }

            StyleAsNormal();

            // A read post with unread comments has the StyleAsNormal background replaced by a
            // light blue one.
            if (Post.HasUnreadComments)
            {
                VisibleViewWrapper.SetBackgroundResource(Resource.Drawable.rounded_lightblue_background);
            }
        }
        
        private void SetupCommentsButton()
        {
            CommentsBtn.SetupCommentButton(Post.GenerateCommentButtonViewModel());
        }
        
        private void SetupAuthorAndDate()
        {
            AuthorTv.Text = Post.AuthorDisplayName;
            DateTv.Text = Post.DateText;

            AuthorAvatarImageView.SetProfileImageOrInitials(Post.CreatorEntity, true);
        }
        
        private void SetupSharedGroupInfo()
        {
            (string sharedTargetsText, string hiddenTargetsText) = Post.FirstGroupAndCountOfHiddenText;

            // The tuple gives the first group's text and a text for the remaining groups. The
            // second line is shown only when that text is non-empty.
            SharedGroupTv.Text = sharedTargetsText;
            OtherSharedGroup.Text = hiddenTargetsText;
            OtherSharedGroup.SetVisibility(!string.IsNullOrEmpty(hiddenTargetsText));
        }
        
        private void SetupAccessibility()
        {
            CommentsBtn.ContentDescription = Post.NumberOfComments;
            ParentContainer.ContentDescription = Post.AccessibilityTextForListItem;
        }
        
        private void SetupMediaControls()
        {
            // Media files go to the thumbnail control, which also receives AllowToDelete. All
            // other attachments go to the attachment list.
            MediaThumbnailControl.SetupData(Post.AttachmentsWithOnlyMediaFiles, Post.AllowToDelete, false);
            ViewAttachmentControl.SetupData(Post.AttachmentsWithoutMediaFiles);
            Divider?.SetVisibility(CommentsBtn.IsViewVisible);
        }

        /// <summary>
        /// StyleAsUnread and StyleAsNormal set the same four views, so switching between them on
        /// rebind leaves nothing from the other style.
        /// </summary>
        private void StyleAsUnread()
        {
            NewPostDotTv.SetVisibility(true);
            VisibleViewWrapper.SetBackgroundResource(Resource.Drawable.rectangle_newpost_cell_bg);
            Divider.SetBackgroundColor(ColorUtils.GetColor(ItemView.Context, Resource.Color.newpost_cell_bg));
            ContentTextView.SetWebBackgroundColor(ColorUtils.GetColor(ItemView.Context, Resource.Color.gray));
        }

        private void StyleAsNormal()
        {
            NewPostDotTv.SetVisibility(false);
            VisibleViewWrapper.SetBackgroundResource(Resource.Color.newpost_cell_bg);
            Divider.SetBackgroundColor(ColorUtils.GetColor(ItemView.Context, Resource.Color.timeline_line_color));
            ContentTextView.SetWebBackgroundColor(ColorUtils.GetColor(ItemView.Context, Resource.Color.newpost_cell_bg));
        }

        private void SetSwipeActions()
        {
            // An action the post does not permit is set to Gone, so the swipe area holds only the
            // permitted actions.
            DeleteActionBtn.Visibility = Post.AllowToDelete ? ViewStates.Visible : ViewStates.Gone;
            EditActionBtn.Visibility = Post.AllowToEdit ? ViewStates.Visible : ViewStates.Gone;
            ReportActionBtn.Visibility = Post.AllowToReport ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetImagesForRelatedEntities()
        {
            // All three slots are hidden first and shown again only as the entity count requires.
            ResetImageViews();

            var entities = Post.RelatedEntities;
            var count = entities.Count;
            if (count >= 1)
            {
                Child1ImageView.SetProfileImageOrInitials(entities[0], false);
                Child1ImageView.SetVisibility(true);
            }

            if (count >= 2)
            {
                Child2ImageView.SetProfileImageOrInitials(entities[1], false);
                Child2ImageView.SetVisibility(true);
            }

            // The third slot shows the third entity when there are exactly three. With more, it
            // shows a count of those past the first two: five entities give two avatars and +3.
            if (count >= 3)
            {
                switch (count)
                {
                    case 3:
                        ChildMoreImageView.SetProfileImageOrInitials(entities[2], false);
                        break;
                    default:
                        ChildMoreImageView.SetProfileImageOrInitials(new ImageViewModel
                        {
                            Type = ImageViewModel.ImageTypeEnum.Initial,
                            InitialColorType = ImageViewModel.InitialColorTypeEnum.MediumBaseBackground,
                            BorderStyle = TellaRa.Views.ImageAbbreviation.BorderStyle.None,
                            Initials = $"+{count-2}",
                        }, false);
                        break;
                }
                ChildMoreImageView.SetVisibility(true);
            }
        }

        private void ResetImageViews()
        {
            Child1ImageView.SetVisibility(false);
            Child2ImageView.SetVisibility(false);
            ChildMoreImageView.SetVisibility(false);
        }
    }
}
