/*
 * Shows a dialog where the user picks message recipients through a search field and hands the
 * picks back to the caller. The constructor only stores the activity, the confirm callback and the
 * shared MessageFormViewModel. OnCreate builds the window and then runs three setup steps in a
 * fixed order. On OK, the selected search results replace the view model's Recipients, the same
 * view model is passed to the callback, and the dialog closes.
 */
using System;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Message;
using I18NPortable;
using System.Linq;

namespace TellaRa.Droid.Activities.Partials
{
    public class AddRecipientsDialog : Android.App.Dialog
    {
        /// <summary>
        /// Created in the constructor but not read anywhere in this class.
        /// </summary>
        private readonly SearchServiceManager _serviceManager = null;
        private readonly Android.App.Activity _activity;
        private readonly EventHandler<MessageFormViewModel> _onConfirm = null;
        private readonly MessageFormViewModel _messageFormViewModel = null;
        private ProgressBar _progressIndicator;
        private AutoCompleteControlEditor _searchField;
        private Button _cancelBtn;
        private Button _confirmBtn;
        private Android.Widget.TextView _title;
        private RecyclerView _resultListView;

        public AddRecipientsDialog(Android.App.Activity activity, EventHandler<MessageFormViewModel> onConfirmEventHandler,
            MessageFormViewModel messageFormViewModel) : base(activity)
        {
            _activity = activity;
            _onConfirm = onConfirmEventHandler;
            _messageFormViewModel = messageFormViewModel;
            _serviceManager = new SearchServiceManager();
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Android requires window features to be requested before content is added, so this
            // must come before SetContentView.
            RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.dialog_add_message_recipient);
            // A transparent window background lets the layout's own shape show instead of the
            // default dialog frame.
            Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
            _progressIndicator = FindViewById<ProgressBar>(Resource.Id.spinner);

            // InitText writes the button labels, so InitButtons must run first or _cancelBtn and
            // _confirmBtn are still null.
            InitButtons();
            InitText();
            InitSearchBar();
        }

        private void InitButtons()
        {
            _cancelBtn = FindViewById<Button>(Resource.Id.cancelBntAddGroup);
            _confirmBtn = FindViewById<Button>(Resource.Id.confirmBntAddGroup);
            _cancelBtn.Click += Dismiss;
            _confirmBtn.Click += Confirm;
        }

        private void InitText()
        {
            _title = FindViewById<Android.Widget.TextView>(Resource.Id.tv_add_group);
            _title.Text = "MESSAGE_ADD_RECIPIENTS_HEADER".Translate();
            _cancelBtn.Text = "MESSAGE_CANCEL".Translate();
            _confirmBtn.Text = "MESSAGE_OK".Translate();            
        }

        /// <summary>
        /// This matches the EventHandler signature needed for Click and forwards to the base
        /// parameterless Dismiss.
        /// </summary>
        private void Dismiss(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        private async void Confirm(object sender, EventArgs e)
        {
            _progressIndicator.Visibility = Android.Views.ViewStates.Visible;
            // Only selected items that implement ISearchRecipientCellData are kept, and any others
            // are dropped. The result replaces the whole Recipients list instead of adding to it,
            // so an empty selection clears it.
            _messageFormViewModel.Recipients = _searchField.GetSelectedData().OfType<ISearchRecipientCellData>().ToList();
            // The callback gets the same view model instance that was passed in, so the caller
            // sees the new Recipients on it.
            _onConfirm.Invoke(this, _messageFormViewModel);
            _progressIndicator.Visibility = Android.Views.ViewStates.Gone;
            this.Dismiss();
        }

        private void InitSearchBar()
        {
            _searchField = FindViewById<AutoCompleteControlEditor>(Resource.Id.groupNameInput);
            _resultListView = FindViewById<RecyclerView>(Resource.Id.result_container);
            // The same page view model is given both to the control and to its selection delegate,
            // so both work on one shared search state.
            var pageViewModel = _messageFormViewModel.GetSearchRecipientPageViewModel();
            _searchField.SetupControl(
               pageViewModel,
               new SearchRecipientAutoCompleteControlSelectionDelegate(pageViewModel, false),
               _resultListView,
               new SearchRecipientAutoCompleteControlResultTableDelegate(_activity)
            );

            _searchField.FocusableInTouchMode = true;
            _searchField.Hint = "MESSAGE_SEARCH_PLACEHOLDER".Translate();
            _searchField.Enabled = true;

            _searchField.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.primary, _activity.Theme));
        }
    }
}
