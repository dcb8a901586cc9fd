/*
 * A message box with a text field, a send button and an animated row of feature buttons.
 * Initialize inflates the layout, starts with a disabled, translated send label, and wires the
 * handlers. Each text change enables the button for non-blank text, disables it otherwise, and
 * cuts text down to MaximumCharacterCount when that is set. Focus changes slide the feature row in
 * or out when features exist. Sending is delegated to the OnSendMessage callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;
using TellaRa.Droid.Interface;
using I18NPortable;


namespace TellaRa.Droid.CustomViews.Editor
{
    public class AndroidAulaMessageEditor : LinearLayout
    {
        private Context _context;
        public EditText EditText;
        public TextView SendButton;
        private LinearLayout _llController;

        /// <summary>
        /// Holds a color resource id, resolved against the theme each time EnableButton runs.
        /// </summary>
        public int ActiveButtonTextColor { get; set; } = Resource.Color.aulaTurquoise;
        public Action OnSendMessage;
        /// <summary>
        /// Null means no length limit.
        /// </summary>
        public int? MaximumCharacterCount;
        private List<IAndroidAulaEditorFeature> _features;
        private RelativeLayout _rlWholeRoundedLayout;

        public AndroidAulaMessageEditor(Context context) : base(context)
        {
            _context = context;
            Initialize();
        }

        public AndroidAulaMessageEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            Initialize();
        }

        public AndroidAulaMessageEditor(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            _context = context;
            Initialize();
        }

        public TextView MessageEditorSendButton
        {
            get { return SendButton; }
        }

        /// <summary>
        /// A null text keeps the current label and changes only color and enabled state.
        /// </summary>
        public void EnableButton(string text = null)
        {
            if (text != null)
            {
                SendButton.Text = text;
            }

            SendButton.SetTextColor(_context.Resources.GetColor(ActiveButtonTextColor, _context.Theme));
            SendButton.Enabled = true;
        }

        public void DisableButton(string text = null)
        {
            if (text != null)
            {
                SendButton.Text = text;
            }

            SendButton.SetTextColor(_context.Resources.GetColor(Resource.Color.aulaLightGrey, _context.Theme));
            SendButton.Enabled = false;
        }

        public void SetFeatures(List<IAndroidAulaEditorFeature> features)
        {
            _features = features;

            // The row is cleared first, so every call replaces earlier buttons instead of adding
            // to them.
            _llController.RemoveAllViews();

            foreach (var feature in features)
            {
                var item = new AndroidAulaEditorFeatureItem(Context);
                item.SetData(feature);

                item.Click += async (s, e) =>
                {
                    if (feature is AndroidAulaAttachmentFeature attachmentFeature)
                    {
                        // The tapped icon is passed to the feature before OnClick.
                        attachmentFeature.ClickPositionView = item.ImageViewIcon;
                        attachmentFeature.OnClick();
                    }
                };

                _llController.AddView(item);
            }
        }

        public bool HasFeatures => _features != null && _features.Any();

        public void SetHint(string content)
        {
            EditText.Hint = content;

            if (Context?.ApplicationContext != null)
            {
                EditText.SetHintTextColor(Context.ApplicationContext.Resources.GetColor(Resource.Color.aulaGrey));
            }
        }

        public RelativeLayout WholeRoundedLayout
        {
            get { return _rlWholeRoundedLayout; }
        }

        private bool _withBorder = true;
        public bool WithBorder
        {
            get { return _withBorder; }
            set
            {
                // The field update and the background change are both posted to the main thread,
                // so the getter can return the old value until the posted work runs.
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                {
                    _withBorder = value;

                    EditText?.SetBackgroundResource(_withBorder ? Resource.Drawable.editbox_selector : Resource.Drawable.editbox_selector_focus_without_line);
                });
            }
        }

        private void Initialize()
        {
            var view = (LinearLayout)((Android.Views.LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService))
                .Inflate(Resource.Layout.material_message_editor_layout, this);

            _llController = view.FindViewById<LinearLayout>(Resource.Id.llController);
            _rlWholeRoundedLayout = view.FindViewById<RelativeLayout>(Resource.Id.rlWholeRoundedLayout);

            EditText = view.FindViewById<EditText>(Resource.Id.editMessage);
            SendButton = view.FindViewById<TextView>(Resource.Id.imgSendAttachedFile);

            // Applies the bordered background through the setter's posted work.
            WithBorder = true;

            EditText.FocusChange += (_, e) =>
            {
                // Without features, focus changes leave the row hidden and unanimated.
                if (!HasFeatures || _llController == null)
                {
                    return;
                }

                if (e.HasFocus)
                {
                    _llController.Visibility = Android.Views.ViewStates.Visible;
                    _llController.StartAnimation(AnimationUtils.LoadAnimation(_context, Resource.Animation.slide_left_in));
                }
                else
                {
                    _llController.Visibility = Android.Views.ViewStates.Gone;
                    _llController.StartAnimation(AnimationUtils.LoadAnimation(_context, Resource.Animation.slide_left_out));
                }
            };

            // The button starts disabled and carries the translated label, which later enable and
            // disable calls keep.
            DisableButton("MESSAGE_SEND_BUTTON".Translate());

            SendButton.Click += (_, _) => { OnSendMessage?.Invoke(); };

            EditText.TextChanged += (_, _) =>
            {
                // Text made only of whitespace counts as empty and keeps the button disabled.
                if (string.IsNullOrWhiteSpace(EditText.Text))
                {
                    DisableButton();
                }
                else
                {
                    EnableButton();
                }

                // Setting Text raises TextChanged again; the second pass sees text within the
                // limit and stops. With a limit of 5, "abcdefg" becomes "abcde".
                if (MaximumCharacterCount.HasValue && EditText.Text.Length > MaximumCharacterCount.Value)
                {
                    EditText.Text = EditText.Text.Substring(0, MaximumCharacterCount.Value);
                }
            };
        }
    }
}
