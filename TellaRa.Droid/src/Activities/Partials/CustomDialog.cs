using System;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using TellaRa.Models.Common;

namespace TellaRa.Droid.Activities.Partials
{
    /// <summary>
    /// The app's confirm box: a title, a text, a confirm button and, where a cancel text is given,
    /// a cancel button. Either button closes it after running its callback (confirm with true,
    /// cancel with false); callers may also listen to the buttons themselves, or use the progress
    /// bar while the confirm button waits for work to finish.
    /// </summary>
    public class CustomDialog : Dialog
    {
        private readonly EventHandler<bool?> _onConfirm;
        private readonly EventHandler<bool?> _onCancel;

        public Button ConfirmBtn { get; }
        public Button CancelBtn { get; }
        public ProgressBar ProgressBar { get; }

        public event EventHandler<bool?> OnConfirm;
        public event EventHandler<bool?> OnCancel;

        public CustomDialog(Context context, ConfirmBoxTexts confirmBoxTexts, EventHandler<bool?> onConfirm = null, EventHandler<bool?> onCancel = null)
            : this(context, confirmBoxTexts.Title, confirmBoxTexts.Description, confirmBoxTexts.OKBtnTxt, onConfirm, confirmBoxTexts.CancelBtnTxt, onCancel)
        {
            SetCancelable(confirmBoxTexts.ShouldDismissOnOutsideClick);
            if (confirmBoxTexts.IsHtmlText)
            {
                FindViewById<TextView>(Resource.Id.customDialogDescription).TextFormatted = Html.FromHtml(confirmBoxTexts.Description ?? string.Empty, FromHtmlOptions.ModeLegacy);
            }
        }

        public CustomDialog(Context context, string title, string description, string okText, EventHandler<bool?> onConfirm = null, string cancelText = null, EventHandler<bool?> onCancel = null)
            : base(context)
        {
            _onConfirm = onConfirm;
            _onCancel = onCancel;
            SetContentView(Resource.Layout.custom_dialog);

            var titleView = FindViewById<TextView>(Resource.Id.customDialogTitle);
            titleView.Text = title;
            titleView.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
            FindViewById<TextView>(Resource.Id.customDialogDescription).Text = description;

            ProgressBar = FindViewById<ProgressBar>(Resource.Id.customDialogProgressBar);
            ProgressBar.Visibility = ViewStates.Gone;

            ConfirmBtn = FindViewById<Button>(Resource.Id.customDialogConfirmBtn);
            ConfirmBtn.Text = okText ?? ConfirmBoxTexts.GenericOkBtnTitle;
            ConfirmBtn.Click += (s, e) =>
            {
                _onConfirm?.Invoke(this, true);
                OnConfirm?.Invoke(this, true);
                Dismiss();
            };

            CancelBtn = FindViewById<Button>(Resource.Id.customDialogCancelBtn);
            CancelBtn.Text = cancelText;
            CancelBtn.Visibility = string.IsNullOrEmpty(cancelText) ? ViewStates.Gone : ViewStates.Visible;
            CancelBtn.Click += (s, e) =>
            {
                _onCancel?.Invoke(this, false);
                OnCancel?.Invoke(this, false);
                Dismiss();
            };
        }
    }
}
