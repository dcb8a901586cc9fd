/*
 * Presents the auto-reply screen when a stored reply exists. Its save button reuses the shared
 * submit handler, and its delete button removes the reply. After a successful delete it hands the
 * manager an empty view model, which has no Id and so switches the screen back to the create
 * presenter.
 */
using System;
using Android.Views;
using Android.Widget;
using I18NPortable;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.AutoReply;

namespace TellaRa.Droid.Activities.Messages.AutoReply.AutoReplyActivityPresenters
{
    public class EditAutoReplyActivityPresenter : BaseAutoReplyActivityPresenter
    {
        private ViewGroup _editAutoReplySection;
        private Button _editAutoReplyBtn;
        private Button _cancelAutoReplyBtn;
        private ViewGroup _createAutoReplySection;

        public override bool IsResponsible(AutoReplyEditViewModel autoReplyEditViewModel)
        {
            return autoReplyEditViewModel.Id.HasValue;
        }

        public override void BindingControls()
        {
            base.BindingControls();
            _editAutoReplySection = Activity.FindViewById<ViewGroup>(Resource.Id.EditAutoReplySection);
            // The create section is looked up here too so Install can hide it. That matters when
            // the screen opens straight into editing, because no create presenter has been
            // uninstalled yet.
            _createAutoReplySection = Activity.FindViewById<ViewGroup>(Resource.Id.SendAutoReplySection);
            _editAutoReplyBtn = Activity.FindViewById<Button>(Resource.Id.btn_update_autoReply);
            _cancelAutoReplyBtn = Activity.FindViewById<Button>(Resource.Id.btn_cancel_autoReply);

            PageTitle.Text = "MESSAGE_EDIT_AUTOREPLY".Translate().ToUpper();
            _editAutoReplyBtn.Text = "BUTTON_SAVE".Translate().ToUpper();
            _cancelAutoReplyBtn.Text = "MESSAGE_DELETE".Translate().ToUpper();
            
            _editAutoReplyBtn.Click += SubmitAutoReply;
            _cancelAutoReplyBtn.Click += CancelAutoReply;
        }

        private async void CancelAutoReply(object sender, EventArgs e)
        {
            StartLoading();
            // On failure nothing changes apart from hiding the spinner, and no message is shown.
            var ok = await AutoReplyDataManager.Instance.Delete(true);
            if (!ServiceOperationUtils.CheckIfShouldContinue(Activity)) return;
            if (ok)
            {
                AutoReplyEditViewModel = new AutoReplyEditViewModel();
                // The manager receives a new instance, separate from the one stored on this
                // presenter just above.
                OnNotifyPresenteMayNeedChanged.Invoke(this, new AutoReplyEditViewModel());
            }

            StopLoading();
        }

        public override void Install()
        {
            base.Install();
            _editAutoReplySection.Visibility = ViewStates.Visible;
            _createAutoReplySection.Visibility = ViewStates.Gone;
        }

        public override void Uninstall()
        {
            _editAutoReplySection.Visibility = ViewStates.Gone;
        }
    }
}
