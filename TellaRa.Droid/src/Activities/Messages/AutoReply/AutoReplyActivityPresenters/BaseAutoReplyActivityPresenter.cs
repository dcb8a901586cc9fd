/*
 * Holds the state and behaviour shared by the create and edit presenters of the auto-reply screen.
 * The manager calls SetupComponents, then BindingControls once, then Install, and calls Uninstall
 * when another presenter takes over. SubmitAutoReply validates the form, sends it through
 * AutoReplyDataManager.Update, reloads the stored reply and raises OnNotifyPresenteMayNeedChanged
 * so the manager can switch presenters.
 */
using Android.App;
using Android.Widget;
using I18NPortable;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.AutoReply;
using System;

namespace TellaRa.Droid.Activities.Messages.AutoReply.AutoReplyActivityPresenters
{
    public abstract class BaseAutoReplyActivityPresenter
    {
        public delegate void NotifyPresenteMayNeedChangedDelegate(BaseAutoReplyActivityPresenter presenter, AutoReplyEditViewModel autoReplyEditViewModel);
        /// <summary>
        /// The manager subscribes right after BindingControls and before Install, so any button
        /// clicked later finds this set; it is invoked without a null check.
        /// </summary>
        public NotifyPresenteMayNeedChangedDelegate OnNotifyPresenteMayNeedChanged;
        protected TextView PageTitle;
        /// <summary>
        /// Only the base BindingControls sets this, so overrides must call base; otherwise the
        /// manager binds again and adds duplicate click handlers.
        /// </summary>
        public bool DidBinding { get; private set; }
        protected AutoReplyActivity Activity { get; set; }
        protected AutoReplyEditViewModel AutoReplyEditViewModel { get; set; }

        public abstract bool IsResponsible(AutoReplyEditViewModel autoReplyEditViewModel);
        public void SetupComponents(AutoReplyActivity activity, AutoReplyEditViewModel autoReplyEditViewModel)
        {
            Activity = activity;
            AutoReplyEditViewModel = autoReplyEditViewModel;
            PageTitle = activity.FindViewById<TextView>(Resource.Id.tv_title);
        }

        protected virtual void StartLoading() => Activity.ProgressBar.Visibility = Android.Views.ViewStates.Visible;

        protected virtual void StopLoading() => Activity.ProgressBar.Visibility = Android.Views.ViewStates.Gone;
        
        public virtual void BindingControls() => DidBinding = true;
        public virtual void Install()
        {
            Activity.MessageEditor.Text = AutoReplyEditViewModel.ReplyText;
            Activity.StartDateEditor.DateTime = AutoReplyEditViewModel.StartDateTime;
            Activity.EndDateEditor.DateTime = AutoReplyEditViewModel.EndDateTime;
        }

        public abstract void Uninstall();
        
        /// <summary>
        /// The start date and message are required, while the end date may be null. The Id comes
        /// from the current view model, so it stays null when creating and keeps the stored Id when
        /// editing.
        /// </summary>
        protected async void SubmitAutoReply(object sender, EventArgs e)
        {
            if (!Activity.StartDateEditor.DateTime.HasValue)
            {
                new CustomDialog(Activity, string.Empty, "MESSAGE_STARTDATE_NEEDS_TO_BE_FILLED".Translate(), "MESSAGE_BUTTON_OK".Translate().ToUpper()).Show();
                return;
            }
            
            if (string.IsNullOrEmpty(Activity.MessageEditor.Text))
            {
                new CustomDialog(Activity, string.Empty.ToUpper(), "MESSAGE_MESSAGE_MISSING".Translate(), "MESSAGE_BUTTON_OK".Translate().ToUpper()).Show();
                return;
            }

            var autoReply = new AutoReplyEditViewModel()
            {
                StartDateTime = Activity.StartDateEditor.DateTime.Value,
                EndDateTime = Activity.EndDateEditor.DateTime,
                Id = AutoReplyEditViewModel.Id,
                ReplyText = Activity.MessageEditor.Text
            };

            StartLoading();
            var ok = await AutoReplyDataManager.Instance.Update(autoReply);
            // After each await, CheckIfShouldContinue decides whether the activity is still
            // usable; when it is not, the handler ends without touching any views.
            if (!ServiceOperationUtils.CheckIfShouldContinue(Activity)) return;
            if (ok)
            {
                // The reply is reloaded instead of taken from the submitted form, so a first save
                // brings back an Id and the manager switches to the edit presenter.
                AutoReplyEditViewModel = await AutoReplyDataManager.Instance.GetAutoReply(false);
                if (!ServiceOperationUtils.CheckIfShouldContinue(Activity)) return;
                
                OnNotifyPresenteMayNeedChanged.Invoke(this, AutoReplyEditViewModel);
            }
            StopLoading();
        }
    }
}
