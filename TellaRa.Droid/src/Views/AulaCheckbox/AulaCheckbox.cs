using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.AulaCheckbox
{
    /// <summary>
    /// A check mark with its text. A tap toggles it while it is enabled and reports the new state
    /// through OnSelectedChanged; a state set from code is drawn (with the custom marks when they
    /// are set) but not reported, so binding a row does not fire its handler.
    /// </summary>
    public class AulaCheckbox : LinearLayout, IControlWithValidation
    {
        private readonly ImageView _checkMarkImageView;
        private readonly TextView _textView;
        private bool _isSelected;
        private int _customCheckMark;
        private int _customUncheckMark;
        private IControlWithValidation _additionalValidationLayout;

        public event OnSelectedChanged OnSelectedChanged;

        public AulaCheckbox(Context context) : this(context, null)
        {
        }

        public AulaCheckbox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            _checkMarkImageView = new ImageView(context);
            _textView = new TextView(context);
            AddView(_checkMarkImageView);
            AddView(_textView);
            Clickable = true;
            Click += (sender, e) =>
            {
                if (Enable)
                {
                    SetSelected(!_isSelected, true);
                    OnSelectedChanged?.Invoke(_isSelected);
                }
            };
            UpdateCheckMark();
        }

        /// <summary>
        /// Whether a tap may change the state; the state can still be set from code.
        /// </summary>
        public bool Enable { get; set; } = true;

        public string Text
        {
            get => _textView.Text;
            set
            {
                _textView.Text = value;
                _textView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public int CustomCheckMark
        {
            get => _customCheckMark;
            set
            {
                _customCheckMark = value;
                UpdateCheckMark();
            }
        }

        public int CustomUncheckMark
        {
            get => _customUncheckMark;
            set
            {
                _customUncheckMark = value;
                UpdateCheckMark();
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetSelected(value, false);
        }

        /// <summary>
        /// Nothing is animated on the stand-in, so both forms draw the new state at once.
        /// </summary>
        public void SetSelected(bool isSelected, bool animated)
        {
            _isSelected = isSelected;
            Selected = isSelected;
            UpdateCheckMark();
        }

        /// <summary>
        /// The selection-list look: the text follows the selected state in bold.
        /// </summary>
        public void SetSelectedStyle()
        {
            MakeBoldText(_isSelected);
        }

        public void MakeBoldText(bool isBold)
        {
            _textView.Typeface = isBold ? Typeface.DefaultBold : Typeface.Default;
        }

        public void SetScaleType(ImageView.ScaleType scaleType)
        {
            _checkMarkImageView.SetScaleType(scaleType);
        }

        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                _checkMarkImageView.SetBackgroundResource(result.Any() ? Resource.Drawable.project_text_field_error_shape : 0);
                _additionalValidationLayout?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void UpdateCheckMark()
        {
            if (_isSelected)
            {
                _checkMarkImageView.SetImageResource(_customCheckMark != 0 ? _customCheckMark : Resource.Drawable.icon_only_checked);
            }
            else
            {
                _checkMarkImageView.SetImageResource(_customUncheckMark != 0 ? _customUncheckMark : Resource.Drawable.ic_uncheckbox);
            }

            ContentDescription = _textView?.Text;
        }
    }
}
