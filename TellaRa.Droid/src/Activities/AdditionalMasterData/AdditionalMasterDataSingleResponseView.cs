/*
 * Renders one additional master data question as a vertical layout. When the view model's IsYesNo
 * is set, it shows a three-state switch with an optional follow-up text field; otherwise it shows
 * only a text field. The constructor records canEdit on the view model, then CreateView inflates
 * the layout, binds widgets, wires events, subscribes validation and finally applies edit or view
 * mode. The view model holds the state: a switch change writes NewYesNoResponse and clears
 * NewResponse, and the text field writes NewResponse on focus change and on TextToModel.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Enums;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels.AdditionalMasterData;

namespace TellaRa.Droid.Activities.AdditionalMasterData
{
    public class AdditionalMasterDataSingleResponseView : LinearLayout
    {
        private ThreeStateSwitch _responseSwitch;
        private ViewGroup _parentContainer;
        private SingleAdditionalMasterDataResponseViewModel _responseData;
        private TextView _responseText;
        private TextView _optionalQuestionText;
        private AulaAdditionalDataValidationField _optionalQuestionResponse;
        private LinearLayout _responseView;
        private AulaValidationErrorTextLayout _errorTextLayout;

        /// <summary>
        /// canEdit is written to the view model before CreateView runs, because CreateView and
        /// SetToEditMode read CanEdit from there to pick the mode and enable the switch.
        /// </summary>
        public AdditionalMasterDataSingleResponseView(Context context, SingleAdditionalMasterDataResponseViewModel responseData, ViewGroup parentContainer, bool canEdit) : base(context)
        {
            responseData.CanEdit = canEdit;
            _responseData = responseData;
            _parentContainer = parentContainer;
            CreateView();
        }

        private void CreateView()
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The layout is inflated without attaching and then added as this view's child, so the
            // FindViewById lookups below search that inflated tree and must come after this call.
            AddView(LayoutInflater.From(_parentContainer.Context).Inflate(Resource.Layout.global_masterdata_textview, _parentContainer, false));
            Orientation = Orientation.Vertical;

            _responseView = FindViewById<LinearLayout>(Resource.Id.AdditionalMasterResponeLayout);
            _responseText = FindViewById<TextView>(Resource.Id.AdditionMasterDataResponseText);
            _responseSwitch = FindViewById<ThreeStateSwitch>(Resource.Id.AdditionalMasterResponeSwitch);
            _optionalQuestionText = FindViewById<TextView>(Resource.Id.AdditionalMasterDataOptionalQuestionText);
            _optionalQuestionResponse = FindViewById<AulaAdditionalDataValidationField>(Resource.Id.AdditionMasterDataViewResponseEdit);
            _errorTextLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.AdditionalMasterResponseErrorLayout);

            // The question text also becomes the switch hint and the first follow-up label;
            // UpdateYesNoView or UpdateTextView overwrites that label later.
            _responseText.Text = _responseData?.AdditionalDataQuestion ?? "";
            _responseSwitch.Hint = _responseText.Text;
            _responseSwitch.Checked = _responseData.YesNoResponse;
            _responseSwitch.SetOnAndOffButtonText();
            _responseSwitch.ShowOnOff = true;
            _optionalQuestionText.Text = _responseData?.AdditionalDataQuestion ?? "";

            // Attached only after Checked holds its saved value, so setting that initial value
            // cannot reach the handler and clear the saved text response.
            _responseSwitch.CheckedChange += _responseSwitch_CheckedChange;

            // The field starts with the saved response, or empty when there is none, and each
            // focus change copies its text to NewResponse.
            _optionalQuestionResponse.Setup(
                 existingResponse: _responseData?.Response ?? "",
                 onFocusChange: (s, e) =>
                 {
                     SetTextResponseToViewModel();
                 });

            _optionalQuestionResponse.TextToModel += SetTextResponseToViewModel;

            // In yes/no mode the switch and the error text layout both follow IsValidYesNoAnswer,
            // and OnAfterValidateChanged shows or hides the error text after each validation.
            if (_responseData.IsYesNo)
            {
                UpdateYesNoView();
                _responseSwitch.OnAfterValidateChanged += ValidationShowErrorText;
                _responseData.ControlValidationManager.SubscribeValidation(_responseSwitch, nameof(_responseData.IsValidYesNoAnswer));
                _responseData.ControlValidationManager.SubscribeValidation(_errorTextLayout, nameof(_responseData.IsValidYesNoAnswer));
            }
            else
            {
                UpdateTextView();
                // Phone-number answers are validated through IsValidPhoneNumber; every other text
                // answer type goes through IsValidResponse.
                if (_responseData.AnswerTypeString == AdditionalMasterDataResponseAnswerTypeEnum.PhoneNumber)
                {
                    _responseData.ControlValidationManager.SubscribeValidation(_optionalQuestionResponse, nameof(_responseData.IsValidPhoneNumber));
                }
                else
                {
                    _responseData.ControlValidationManager.SubscribeValidation(_optionalQuestionResponse, nameof(_responseData.IsValidResponse));
                }
            }

            if (_responseData.CanEdit)
            {
                SetToEditMode();
            }
            else
            {
                SetToViewMode();
            }
        }

        /// <summary>
        /// Runs at creation and after each switch change. It recolours the switch when it holds a
        /// value, shows or hides the follow-up per IsOptionalVisible and relabels it with
        /// CurrentOptionalText.
        /// </summary>
        private void UpdateYesNoView()
        {
            SetSwitchColor(_responseSwitch);
            SetOptionalQuestionVisibility();
            _optionalQuestionText.Text = _responseData.CurrentOptionalText;
        }


        /// <summary>
        /// Empty while the text field is disabled, otherwise the follow-up label's text.
        /// </summary>
        private string OptionalEditBoxScreenReaderHint
        {
            get
            {
                if (!_optionalQuestionResponse.Enabled)
                    return string.Empty;

                return _optionalQuestionText.Text;
            }
        }

        /// <summary>
        /// Collapses the switch row, including its minimum height, so only the question label and
        /// the text field remain, both filled from the view model.
        /// </summary>
        private void UpdateTextView()
        {
            _responseText.Visibility = ViewStates.Gone;
            _responseSwitch.Visibility = ViewStates.Gone;
            _responseView.SetMinimumHeight(0);
            _responseView.Visibility = ViewStates.Gone;
            _optionalQuestionText.Text = _responseData?.AdditionalDataQuestion ?? "";
            _optionalQuestionResponse.Text = _responseData?.Response ?? "";
        }

        /// <summary>
        /// Any change stores the nullable state and empties both NewResponse and the field, so text
        /// typed under one answer does not carry over: after typing "abc" and then flipping the
        /// switch, NewResponse is "".
        /// </summary>
        private void _responseSwitch_CheckedChange(object sender, bool? state)
        {
            _responseData.NewYesNoResponse = state;
            _responseData.NewResponse = "";
            _optionalQuestionResponse.Text = "";
            UpdateYesNoView();
        }

        private void SetTextResponseToViewModel()
        {
            // NewResponse always takes the current field text. For
            // example, with "abc" saved, typing "abcd" sets NewResponse to "abcd".
            _responseData.NewResponse = _optionalQuestionResponse.Text;
        }

        private void SetOptionalQuestionVisibility()
        {
            var shouldBeVisible = _responseData.IsOptionalVisible;
            _optionalQuestionText.Visibility = shouldBeVisible ? ViewStates.Visible : ViewStates.Gone;
            _optionalQuestionResponse.Visibility = shouldBeVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// While Checked is null the switch keeps its current colours; a true or false value gets
        /// the dark blue and white colours.
        /// </summary>
        private void SetSwitchColor(ThreeStateSwitch s)
        {
            if (s.Checked.HasValue)
            {
                s.SetColor(_parentContainer.Context.Resources.GetColor(Resource.Color.Aula_Color_Dark_Blue, _parentContainer.Context.Theme), _parentContainer.Context.Resources.GetColor(Resource.Color.Aula_Color_White, _parentContainer.Context.Theme));
            }
        }

        /// <summary>
        /// Replaces the switch with the right-aligned answer text from GetAnswerForView and locks
        /// the text field with view-mode colours; an empty field is also hidden from accessibility.
        /// </summary>
        public void SetToViewMode()
        {
            _responseSwitch.Text = _responseData.GetAnswerForView;
            _responseSwitch.ShowText = true;
            _responseSwitch.ShowSwitch = false;
            _responseSwitch.ShowOnOff = false;
            _responseSwitch.HideSwitchesAndTextLayout = true;
            _responseSwitch.RightAlignedText = true;
            _optionalQuestionResponse.Enabled = false;
            _optionalQuestionResponse.SetViewMode(_parentContainer.Context.Resources.GetColor(Resource.Color.Aula_Color_Dark_Grey, _parentContainer.Context.Theme), _parentContainer.Context.Resources.GetColor(Resource.Color.Aula_Color_Dark_Blue, _parentContainer.Context.Theme));
            _optionalQuestionResponse.Enabled = false;
            _responseSwitch.Hint = _responseText.Text;
            if (string.IsNullOrEmpty(_optionalQuestionResponse.Text))
            {
                _optionalQuestionResponse.SetAccessibility(false);
            }
        }

        /// <summary>
        /// Shows the switch and enables it per CanEdit. When CanEdit is false it returns before the
        /// text field is touched, so the field stays as it was.
        /// </summary>
        public void SetToEditMode()
        {
            _responseSwitch.Text = _responseData.GetAnswerForView;
            _responseSwitch.ShowText = false;
            _responseSwitch.ShowSwitch = true;
            _responseSwitch.ShowOnOff = true;
            _responseSwitch.HideSwitchesAndTextLayout = false;
            _responseSwitch.Enabled = _responseData.CanEdit;
            _responseSwitch.RightAlignedText = false;
            if (!_responseData.CanEdit) return;

            _optionalQuestionResponse.SetEditMode(_parentContainer.Context.Resources.GetColor(Resource.Color.Aula_Color_Dark_Blue, _parentContainer.Context.Theme));
            _optionalQuestionResponse.Enabled = true;
            _responseSwitch.Hint = _responseText.Text;
            _optionalQuestionResponse.SetAccessibility(true);
        }

        /// <summary>
        /// Receives the validation outcome: true shows the error text, false collapses it.
        /// </summary>
        private void ValidationShowErrorText(bool isShow)
        {
            _errorTextLayout.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
