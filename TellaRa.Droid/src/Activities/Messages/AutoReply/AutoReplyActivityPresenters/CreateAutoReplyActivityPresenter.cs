/*
 * Presents the auto-reply screen when no reply is stored, showing the create section and wiring
 * its add button to the shared submit handler.
 */
using Android.Views;
using Android.Widget;
using I18NPortable;
using TellaRa.ViewModels.Message;

namespace TellaRa.Droid.Activities.Messages.AutoReply.AutoReplyActivityPresenters
{
    public class CreateAutoReplyActivityPresenter : BaseAutoReplyActivityPresenter
    {
        private ViewGroup _createAutoReplySection;
        private ImageButton _createAutoReplyBtn;

        /// <summary>
        /// A null Id marks the empty view model used when nothing is stored. This test is the exact
        /// complement of the edit presenter's, so one of the two matches any non-null model.
        /// </summary>
        public override bool IsResponsible(AutoReplyEditViewModel autoReplyEditViewModel)
        {
            return !autoReplyEditViewModel.Id.HasValue;
        }

        public override void BindingControls()
        {
            base.BindingControls();
            _createAutoReplySection = Activity.FindViewById<ViewGroup>(Resource.Id.SendAutoReplySection);
            _createAutoReplyBtn = Activity.FindViewById<ImageButton>(Resource.Id.btn_create_autoReply);
            _createAutoReplyBtn.Click += SubmitAutoReply;
            _createAutoReplyBtn.ContentDescription = "ACCESS_ADD_BUTTON".Translate();
            PageTitle.Text = "MESSAGE_CREATE_AUTOREPLY".Translate().ToUpper();
        }

        public override void Install()
        {
            base.Install();
            _createAutoReplySection.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides only its own section; the edit presenter shows its section when it installs.
        /// </summary>
        public override void Uninstall()
        {
            _createAutoReplySection.Visibility = ViewStates.Gone;
        }
    }
}
