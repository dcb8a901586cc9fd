/*
 * Entry page where the user picks a profile or group, then a master data question for it, and then
 * opens the answers page. The view model is built in OnCreate, before OnCreateView reads its
 * sources, and keeps both choices. Changing the recipient clears the chosen question and waits for
 * the view model to take the new recipient; after that the question picker and the submit button
 * are shown or hidden by the view model's flags. Submit asks the view model for the answers page's
 * model and passes it to that activity's NewIntent.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData;
using TellaRa.Droid.CustomViews.AutoComplete;
using TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterDataFilteringEntry
{
    /// <summary>
    /// The personal reference data module's tab: the entry page where a profile or group and the
    /// master data to view are picked, driven by its page view model; the submit button opens the
    /// answers page.
    /// </summary>
    public class ViewOtherMasterDataFilteringEntryFragment : Fragment
    {
        /// <summary>
        /// These views are kept in fields because the recipient handler and UpdateVisibility use
        /// them after OnCreateView has returned.
        /// </summary>
        private AutoCompleteSingleSelectionControl _recipientSelector;
        private AutoCompleteSingleSelectionControl _questionSelector;
        private TextView _questionTitle;
        private Button _submitButton;

        public ViewOtherMasterDataFilteringEntryPageViewModel ViewModel { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model picks the first permitted institution from the loaded profile.
            ViewModel = new ViewOtherMasterDataFilteringEntryPageViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.view_other_master_data_filtering_entry_fragment, container, false);
            view.FindViewById<TextView>(Resource.Id.viewOtherMasterDataRecipientTitle).Text = ViewOtherMasterDataFilteringEntryPageViewModel.SEARCH_FOR_GROUP_OR_PROFILES_TITLE;
            _questionTitle = view.FindViewById<TextView>(Resource.Id.viewOtherMasterDataQuestionTitle);
            _questionTitle.Text = ViewOtherMasterDataFilteringEntryPageViewModel.SEARCH_FOR_MASTER_DATA_TITLE;

            _recipientSelector = view.FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.viewOtherMasterDataRecipient);
            _recipientSelector.SetupRecipientAutoCompleteSingleSelection(ViewModel.GetFilterRecipientSource);
            _recipientSelector.OnSelectionChanged += OnRecipientChanged;

            _questionSelector = view.FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.viewOtherMasterDataQuestion);
            // A minimum length of zero means no typed text is required before the question list is
            // offered.
            _questionSelector.MinimumLength = 0;
            _questionSelector.SetupSelectionList(ViewModel.GetFilterAdditionalMasterDataSource, new AulaAutoCompleteAdapter<IPersonalReferenceQuestionDataViewModel>(_questionSelector));
            _questionSelector.OnSelectionChanged += (_, _) =>
            {
                // The as cast gives null when nothing is selected, so clearing the question also
                // clears the choice held by the view model.
                ViewModel.ChosenMasterData = _questionSelector.SelectedValue as IPersonalReferenceQuestionDataViewModel;
                UpdateVisibility();
            };

            _submitButton = view.FindViewById<Button>(Resource.Id.viewOtherMasterDataSubmit);
            _submitButton.Text = ViewOtherMasterDataFilteringEntryPageViewModel.SUBMIT_BTN_TEXT;
            // The answers page model is built at tap time, so it reflects the recipient and
            // question chosen at that moment.
            _submitButton.Click += (_, _) => StartActivity(ViewOtherMasterDataActivity.NewIntent(Context, ViewModel.GetViewOtherMasterDataPageViewModel()));
            return view;
        }

        private async void OnRecipientChanged(object sender, System.EventArgs e)
        {
            // Questions differ per recipient, so the chosen one is dropped before they are fetched.
            _questionSelector.SelectedValue = null;
            await ViewModel.SetChosenRecipient(_recipientSelector.SelectedValue as RecipientViewModel);
            // Posted to the main thread once the view model has finished with the new recipient,
            // since it changes view visibility.
            ThreadingUtils.ExecuteOnMainThread(UpdateVisibility);
        }

        private void UpdateVisibility()
        {
            // Title and selector share one flag so they appear and disappear together.
            _questionTitle.SetVisibility(ViewModel.ShowPickingMasterData);
            _questionSelector.SetVisibility(ViewModel.ShowPickingMasterData);
            _submitButton.SetVisibility(ViewModel.ShowSubmitButton);
        }
    }
}
