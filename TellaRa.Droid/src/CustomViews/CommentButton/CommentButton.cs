/*
 * Shows a comment bar with a write-comment label and a count label, filled from a
 * CommentButtonViewModel. Init inflates the layout into this view and routes taps on the bar
 * through a click helper to OnButtonClicked. SetupCommentButton must run after construction to set
 * visibility, move the write label left or right depending on whether the count shows, and attach
 * or clear the unread dot on the count.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Comments;

namespace TellaRa.Droid.CustomViews.CommentButton
{
    public class CommentButton : LinearLayout
    {
        public RelativeLayout CommentsBtn;
        public TextView WriteCommentText;
        public TextView NumOfCommentText;
        /// <summary>
        /// Every tap on the bar goes through this helper's Run before OnButtonClicked is raised.
        /// </summary>
        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        /// <summary>
        /// Receives the sender and arguments of the bar's own Click event.
        /// </summary>
        public EventHandler OnButtonClicked;

        public CommentButton(Context context) : base(context)
        {
            Init();
        }

        public CommentButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CommentButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public CommentButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        /// <summary>
        /// Runtime wrapper constructor; Init is not run, so the public view fields stay null.
        /// </summary>
        protected CommentButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        void Init()
        {
            // With attachToRoot true, Inflate returns this control itself, which the cast to
            // LinearLayout relies on, and the layout's views become its children.
            var comment = (LinearLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(
                Resource.Layout.CommentButton, this, true);
            CommentsBtn = comment.FindViewById<RelativeLayout>(Resource.Id.Comments_Btn);
            WriteCommentText = comment.FindViewById<TextView>(Resource.Id.Write_Comment_Text);
            WriteCommentText.Text = CommentPagedListViewModel.COMMENTS_WRITE_COMMENT;
            NumOfCommentText = comment.FindViewById<TextView>(Resource.Id.Number_of_Comments_Text);
            CommentsBtn.Click += OnCommentButtonClicked;
        }

        void OnCommentButtonClicked(object sender, EventArgs e)
        {
            _stressClickHelper?.Run(() =>
            {
                OnButtonClicked?.Invoke(sender, e);
            });
        }

        /// <summary>
        /// True if any of the three parts is visible, so it turns false once SetupCommentButton has
        /// hidden them all.
        /// </summary>
        public bool IsViewVisible => WriteCommentText.IsVisible() || CommentsBtn.IsVisible() || NumOfCommentText.IsVisible();

        public void SetupCommentButton(CommentButtonViewModel commentButtonViewModel)
        {
            AddUnreadCommentDotIfNeeded(commentButtonViewModel);
            WriteCommentText.SetVisibility(commentButtonViewModel.AllowToMakeComment);
            CommentsBtn.SetVisibility(commentButtonViewModel.ShouldShowCommentButton);

            // When the count shows, the write label moves to the right edge and leaves the left
            // for the count; otherwise it returns to the left edge. The opposite rule is removed
            // first so the two alignments are never both set.
            if (commentButtonViewModel.ShouldShowCommentCount)
            {
                NumOfCommentText.SetVisibility(true);
                var layoutParamsWrite = WriteCommentText.LayoutParameters as RelativeLayout.LayoutParams;
                // If the label's parent is not a RelativeLayout, the cast yields null and the rule
                // changes are skipped.
                layoutParamsWrite?.RemoveRule(LayoutRules.AlignParentLeft);
                layoutParamsWrite?.AddRule(LayoutRules.AlignParentRight);
                WriteCommentText.LayoutParameters = layoutParamsWrite;
            }
            else
            {
                NumOfCommentText.SetVisibility(false);
                var layoutParamsWrite = WriteCommentText.LayoutParameters as RelativeLayout.LayoutParams;
                layoutParamsWrite?.RemoveRule(LayoutRules.AlignParentRight);
                layoutParamsWrite?.AddRule(LayoutRules.AlignParentLeft);
                WriteCommentText.LayoutParameters = layoutParamsWrite;
            }

            // Reassigning LayoutParameters and requesting layout make the changed alignment rules
            // take effect.
            WriteCommentText.RequestLayout();
            NumOfCommentText.Text = commentButtonViewModel.TotalAndUnreadCommentCountText;
            NumOfCommentText.ContentDescription = commentButtonViewModel.CommentCountAccessibilityText;
        }

        /// <summary>
        /// The dot is always built with an 8 dp inset on its right side, which is the gap between
        /// the dot and the count text. It is attached only when HasUnreadComments is true;
        /// otherwise the left drawable is cleared with null.
        /// </summary>
        void AddUnreadCommentDotIfNeeded(CommentButtonViewModel commentButtonViewModel)
        {
            var unreadCommentDot = ContextCompat.GetDrawable(NumOfCommentText.Context, Resource.Drawable.unreadCommentIcon);
            var leftMargin = (int)Utils.Utils.GetPxFromDp(NumOfCommentText.Context, Convert.ToSingle(8));
            var unreadCommentDotWithMargin = new InsetDrawable(unreadCommentDot, 0, 0, leftMargin, 0);
            Drawable resultDrawable = commentButtonViewModel.HasUnreadComments
                ? unreadCommentDotWithMargin
                : null;
            NumOfCommentText.SetCompoundDrawablesWithIntrinsicBounds(resultDrawable, null, null, null);
        }
    }
}
