using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// One line that sums up a list of recipients ("A, B and C", or "A + 4 others"), with an
    /// optional icon before it and an arrow after it when the full list can be opened.
    /// </summary>
    public class RecipientsGroupTextView : LinearLayout
    {
        private bool _showArrow = true;

        public RecipientsGroupTextView(Context context) : this(context, null)
        {
        }

        public RecipientsGroupTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            ImageView = new ImageView(context) { Visibility = ViewStates.Gone };
            RecipientTextView = new TextView(context);
            AddView(ImageView);
            AddView(RecipientTextView);
            Click += (_, _) => OpenFullRecipientsPage();
        }

        /// <summary>
        /// A tap on a label with recipients opens the full list of them.
        /// </summary>
        private void OpenFullRecipientsPage()
        {
            if (RecipientLabelViewModel?.Recipients == null || !RecipientLabelViewModel.ShouldPushToFullRecipientsPage)
                return;
            var page = new RecipientsDisplayPageViewModel(RecipientLabelViewModel, HasAction)
            {
                TitleIcon = TitleIcon,
                OpenVacationAction = OpenVacationAction,
                VacationRegistrationId = VacationRegistrationId
            };
            Context.StartActivity(Activities.Gallery.RecipientsViewActivity.NewIntent(Context, page, HasAction));
        }

        public ImageView ImageView { get; }

        public TextView RecipientTextView { get; }

        public RecipientLabelViewModel RecipientLabelViewModel { get; private set; }

        public Action<long> OpenVacationAction { get; private set; }

        public long? VacationRegistrationId { get; private set; }

        public object TitleIcon { get; private set; }

        public bool HasAction { get; private set; }

        /// <summary>
        /// Shows the summary of the view model's recipients: its own summary where it has one,
        /// else the common short form. The arrow shows only when there is a full list to open.
        /// A double-height label wraps the summary over two lines.
        /// </summary>
        public void Setup(RecipientLabelViewModel recipientLabelViewModel, Action<long> openVacationAction = null, long? vacationRegistrationId = null, object titleIcon = null, bool hasAction = false, bool isShowImage = false, bool doubleHeight = false)
        {
            if (doubleHeight)
                RecipientTextView.SetMaxLines(2);

            RecipientLabelViewModel = recipientLabelViewModel;
            OpenVacationAction = openVacationAction;
            VacationRegistrationId = vacationRegistrationId;
            TitleIcon = titleIcon;
            HasAction = hasAction;

            if (recipientLabelViewModel?.Recipients == null)
            {
                RecipientTextView.Text = string.Empty;
                return;
            }

            var textResult = recipientLabelViewModel.GetTextWithoutHtml() ?? recipientLabelViewModel.GenerateCommonShortString(recipientLabelViewModel.Recipients);
            RecipientTextView.Text = textResult?.Text ?? string.Empty;
            RecipientTextView.ContentDescription = RecipientTextView.Text;
            ImageView.Visibility = isShowImage && ImageView.Drawable != null ? ViewStates.Visible : ViewStates.Gone;
            Clickable = recipientLabelViewModel.ShouldPushToFullRecipientsPage;
            UpdateArrow();
        }

        public void SetStartIcon(Drawable drawable)
        {
            ImageView.SetImageDrawable(drawable);
            ImageView.Visibility = drawable != null ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Whether the arrow after the text is shown when the full list can be opened.
        /// </summary>
        public void SetArrowPlacement(bool showArrow)
        {
            _showArrow = showArrow;
            UpdateArrow();
        }

        public void SetTextAndImageColor(Color color)
        {
            RecipientTextView.SetTextColor(color);
            ImageView.SetColorFilter(color);
        }

        /// <summary>
        /// The size in pixels, as Resources.GetDimension gives it.
        /// </summary>
        public void SetTextSize(float size)
        {
            RecipientTextView.SetTextSize(ComplexUnitType.Px, size);
        }

        private void UpdateArrow()
        {
            var showArrow = _showArrow && RecipientLabelViewModel?.Recipients != null && RecipientLabelViewModel.ShouldPushToFullRecipientsPage;
            RecipientTextView.SetCompoundDrawablesWithIntrinsicBounds(0, 0, showArrow ? Resource.Drawable.arrow_right_filled_24x24 : 0, 0);
        }
    }
}
