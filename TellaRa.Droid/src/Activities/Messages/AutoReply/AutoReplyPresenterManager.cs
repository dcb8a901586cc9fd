/*
 * Chooses which presenter drives the auto-reply screen. Present loads the stored reply, falling
 * back to an empty view model when none comes back. SetupPresenter installs the first presenter in
 * the list whose IsResponsible accepts it. Presenters report changes through
 * OnNotifyPresenteMayNeedChanged, which reruns the same selection.
 */
using Android.Content;
using TellaRa.Droid.Activities.Messages.AutoReply.AutoReplyActivityPresenters;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.AutoReply;
using Microsoft.Maui.ApplicationModel;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.Messages.AutoReply
{
    public class AutoReplyPresenterManager : List<BaseAutoReplyActivityPresenter>
    {
        private readonly AutoReplyActivity _activity;

        public BaseAutoReplyActivityPresenter CurrentPresenter { get; set; }

        public AutoReplyPresenterManager(AutoReplyActivity activity)
        {
            _activity = activity;
            Add(new CreateAutoReplyActivityPresenter());
            Add(new EditAutoReplyActivityPresenter());
        }

        public async void Present(AutoReplyActivity activity)
        {
            var autoReply = await AutoReplyDataManager.Instance.GetAutoReply(true) ?? new AutoReplyEditViewModel();
            if (!ServiceOperationUtils.CheckIfShouldContinue(activity)) return;

            SetupPresenter(autoReply);
        }

        private void SetupPresenter(AutoReplyEditViewModel autoReply)
        {
            var newPresenter = this.FirstOrDefault(x => x.IsResponsible(autoReply));
            // When the chosen presenter is already current, nothing is reinstalled, so after a
            // successful edit save the editors keep what the user typed. Otherwise the old
            // presenter hides its section first.
            if (newPresenter != CurrentPresenter) CurrentPresenter?.Uninstall();else return;

            CurrentPresenter = newPresenter;
            if (CurrentPresenter != null)
            {
                CurrentPresenter.SetupComponents(_activity, autoReply);
                // Binding and the change subscription happen once per presenter; switching back
                // later reuses the same instance without adding handlers again.
                if (!CurrentPresenter.DidBinding)
                {
                    CurrentPresenter.BindingControls();
                    CurrentPresenter.OnNotifyPresenteMayNeedChanged += OnNotifyPresenteMayNeedChanged;
                }
                CurrentPresenter.Install();
            }
        }

        private void OnNotifyPresenteMayNeedChanged(BaseAutoReplyActivityPresenter presenter, AutoReplyEditViewModel autoReply)
        {
            SetupPresenter(autoReply);
        }
    }
}
