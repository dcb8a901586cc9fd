/*
 * Shows a label and two buttons for yes and no, with a nullable state where null means neither is
 * chosen. A tap on either button goes through OnButtonClicked. It ignores taps while the switch is
 * disabled or on the button already chosen; otherwise it sets Checked and raises CheckedChange.
 * Setting Checked directly only recolours the buttons. IsValid receives validation results and
 * passes on only whether there were any.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Models.Common;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// A yes/no choice that may also be unanswered (null): a text with an "on" and an "off" button.
    /// A tap on a button sets the state and raises CheckedChange; a validation result raises
    /// OnAfterValidateChanged with whether the error is to be shown.
    /// </summary>
    public class ThreeStateSwitch : LinearLayout, IControlWithValidation
    {
        private readonly TextView _textView;
        private readonly LinearLayout _switchLayout;
        private readonly Button _onButton;
        private readonly Button _offButton;
        /// <summary>
        /// Null means unanswered. Taps can only set true or false, so the state returns to null
        /// only when Checked is set from code.
        /// </summary>
        private bool? _checked;
        /// <summary>
        /// Background colours for the chosen button and the other button, until SetColor replaces
        /// them.
        /// </summary>
        private Color _selectedColor = Color.DarkGray;
        private Color _unselectedColor = Color.LightGray;
        private bool _showText = true;
        private bool _showSwitch = true;
        private bool _hideSwitchesAndTextLayout;

        public event EventHandler<bool?> CheckedChange;

        public event Action<bool> OnAfterValidateChanged;

        public ThreeStateSwitch(Context context) : this(context, null)
        {
        }

        public ThreeStateSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            _textView = new TextView(context);
            _switchLayout = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            _onButton = new Button(context) { Id = Resource.Id.threeStateSwitchOn };
            _offButton = new Button(context) { Id = Resource.Id.threeStateSwitchOff };
            _switchLayout.AddView(_onButton);
            _switchLayout.AddView(_offButton);
            AddView(_textView);
            AddView(_switchLayout);
            _onButton.Click += (sender, e) => OnButtonClicked(true);
            _offButton.Click += (sender, e) => OnButtonClicked(false);
            // Draws the starting unanswered state, with both buttons in the unselected colour.
            UpdateButtons();
        }

        /// <summary>
        /// Setting the state from code redraws it without raising CheckedChange.
        /// </summary>
        public bool? Checked
        {
            get => _checked;
            set
            {
                _checked = value;
                UpdateButtons();
            }
        }

        public string Text
        {
            get => _textView.Text;
            set => _textView.Text = value;
        }

        /// <summary>
        /// What a screen reader reads for the whole switch.
        /// </summary>
        public string Hint
        {
            get => ContentDescription;
            set => ContentDescription = value;
        }

        /// <summary>
        /// The colour resource of the text.
        /// </summary>
        public int TextColor
        {
            set => _textView.SetTextColor(new Color(ContextCompat.GetColor(Context, value)));
        }

        public bool ShowText
        {
            get => _showText;
            set
            {
                _showText = value;
                UpdateLayoutVisibility();
            }
        }

        public bool ShowSwitch
        {
            get => _showSwitch;
            set
            {
                _showSwitch = value;
                UpdateLayoutVisibility();
            }
        }

        /// <summary>
        /// Hides only the button row, whatever ShowSwitch says; the label follows ShowText alone.
        /// </summary>
        public bool HideSwitchesAndTextLayout
        {
            get => _hideSwitchesAndTextLayout;
            set
            {
                _hideSwitchesAndTextLayout = value;
                UpdateLayoutVisibility();
            }
        }

        /// <summary>
        /// Whether the on and off buttons carry their yes/no captions.
        /// </summary>
        public bool ShowOnOff { get; set; }

        public bool RightAlignedText
        {
            set => _textView.Gravity = value ? GravityFlags.Right | GravityFlags.CenterVertical : GravityFlags.Left | GravityFlags.CenterVertical;
        }

        /// <summary>
        /// Passes the enabled state on to both buttons, so they look and act disabled too.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                _onButton.Enabled = value;
                _offButton.Enabled = value;
            }
        }

        /// <summary>
        /// Reads ShowOnOff at the moment it is called, so it must be called again after ShowOnOff
        /// changes. With ShowOnOff off, both buttons are blank.
        /// </summary>
        public void SetOnAndOffButtonText()
        {
            _onButton.Text = ShowOnOff ? ConfirmBoxTexts.GenericYesBtnTitle : string.Empty;
            _offButton.Text = ShowOnOff ? ConfirmBoxTexts.GenericNoBtnTitle : string.Empty;
        }

        public void SetColor(Color selectedColor, Color unselectedColor)
        {
            _selectedColor = selectedColor;
            _unselectedColor = unselectedColor;
            UpdateButtons();
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            // True when there is at least one result, which listeners take as an error to show. A
            // null or empty array gives false.
            OnAfterValidateChanged?.Invoke(result != null && result.Any());
        }

        private void OnButtonClicked(bool isOn)
        {
            // A tap on the button already chosen changes nothing and raises no event, so
            // CheckedChange fires only on a real change.
            if (!Enabled || _checked == isOn)
            {
                return;
            }

            Checked = isOn;
            CheckedChange?.Invoke(this, _checked);
        }

        private void UpdateButtons()
        {
            // Each button takes the selected colour and Selected state only when the state matches
            // it exactly. Null leaves both buttons unselected.
            _onButton.SetBackgroundColor(_checked == true ? _selectedColor : _unselectedColor);
            _offButton.SetBackgroundColor(_checked == false ? _selectedColor : _unselectedColor);
            _onButton.Selected = _checked == true;
            _offButton.Selected = _checked == false;
        }

        private void UpdateLayoutVisibility()
        {
            _textView.Visibility = _showText ? ViewStates.Visible : ViewStates.Gone;
            // The row shows only while ShowSwitch is on and HideSwitchesAndTextLayout is off.
            _switchLayout.Visibility = _showSwitch && !_hideSwitchesAndTextLayout ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
