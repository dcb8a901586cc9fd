/*
 * Shows one row of a notification settings list inside a RecyclerView. The item model carries the
 * row's label, on/off state, optional button text and icon, and the holder renders them. The
 * constructor looks up the child views once and uses the edit and isSwitch flags to choose one
 * right-hand control: status text, a switch or a spinner. UpdateData runs on every bind and stores
 * the row model and page view model. It re-registers switch validation for validatable rows, then
 * fills the label, right-hand text, separator, icon and accessibility description. In switch edit
 * mode, tapping the row toggles the switch.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels.RemotePushNotifications;
using I18NPortable;
using Utilities = TellaRa.Droid.Utils.Utils;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public class NotificationSettingsItemModel
    {
        public NotificationSettingsItemModel()
        {
            // By default the row and its separator are shown. A null ButtonText makes UpdateData
            // show the on/off status text instead of a button value.
            Display = true;
            DisplayLine = true;
            ButtonText = null;
        }

        public string SettingTurnedOn => "MOBILE_NOTIFICATION_SETTINGS_ON".Translate();
        public string SettingTurnedOff => "MOBILE_NOTIFICATION_SETTINGS_OFF".Translate();
        
        public NotificationSettingsItemType Type { get; set; }

        public string Text { get; set; }

        public int? ImageResource { get; set; }

        public Action<bool> ItemClicked { get; set; }

        public bool ItemSwitchChecked { get; set; }

        /// <summary>
        /// Derived on every read, so ItemSwitchChecked = true yields the translated "on" label
        /// without the model being rebuilt.
        /// </summary>
        public string ItemStatusText => ItemSwitchChecked ? SettingTurnedOn : SettingTurnedOff;

        public bool Display { get; set; }

        public bool DisplayLine { get; set; }
        /// <summary>
        /// When this is non-null, UpdateData puts it in the right-hand text and selects the
        /// matching entry in the spinner.
        /// </summary>
        public string ButtonText { get; set; }
        public string RadioButtonItemOnText { get; set; } = string.Empty;
        public string RadioButtonItemOffText { get; set; } = string.Empty;
        public bool ShouldHideIcon { get; set; }
    }

    public class NotificationSettingsItemViewHolder : RecyclerView.ViewHolder
    {
        private NotificationSettingsItemModel ViewModel { get; set; }
        private NotificationSettingsViewModel PageViewModel { get; set; }
        public RelativeLayout Item { get; set; }
        public TextView TextViewLeft { get; set; }
        public TextView TextViewRight { get; set; }
        public Spinner Spinner { get; set; }
        public View Line { get; set; }
        public Switch Switch{ get; set; }
        public ImageView Icon { get; set; }
        public LinearLayout EmailsContainer { get; set; }
        private AulaValidationViewWrapper SwitchValidationViewWrapper { get; set; }
        private AulaValidationErrorTextLayout SwitchValidationErrorTextLayout { get; set; }

        public NotificationSettingsItemViewHolder(RelativeLayout itemView, bool edit = false, bool isSwitch = true) :
            base(itemView)
        {
            Item = itemView.FindViewById<RelativeLayout>(Resource.Id.ItemSettingsContainer);
            TextViewLeft = itemView.FindViewById<TextView>(Resource.Id.TextViewLeft);
            TextViewRight = itemView.FindViewById<TextView>(Resource.Id.TextViewRight);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.ImageArrow);
            Line = itemView.FindViewById<View>(Resource.Id.ItemSettingLine);
            Switch = itemView.FindViewById<Switch>(Resource.Id.ItemSettingSwitch);
            SwitchValidationErrorTextLayout = itemView.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.SwitchValidationErrorTextLayout);
            EmailsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.EmailsContainer);
            
            Switch.ImportantForAccessibility = ImportantForAccessibility.No;
            Spinner = itemView.FindViewById<Spinner>(Resource.Id.ItemSettingTimelineContainer);

            // The edit and isSwitch flags pick a single control: edit=false shows only the right
            // text, edit=true with isSwitch=true shows the switch, and edit=true with
            // isSwitch=false shows the spinner.
            TextViewRight.Visibility = edit ? ViewStates.Gone : ViewStates.Visible;
            Switch.Visibility = edit & isSwitch ? ViewStates.Visible : ViewStates.Gone;
            Spinner.Visibility = edit && !isSwitch ? ViewStates.Visible : ViewStates.Gone;
            
            if (edit & isSwitch)
            {
                // This is subscribed once per holder rather than per bind, so recycling the holder
                // across rows does not stack click handlers.
                Item.Click += ItemClicked;
            }

            Icon.ImageTintList = ColorUtils.GetColorList(ColorUtils.GetColor(itemView.Context,Resource.Color.IconArrow));
        }

        public void SetAccessibility()
        {
            // Reads the switch's current Checked state, not ItemSwitchChecked, so the description
            // matches what the user sees on screen.
            var switchStatus = Switch.Checked ? "APP_SETTINGS_CHOSEN".Translate() : "APP_SETTINGS_NOT_CHOSEN".Translate();
            Item.ContentDescription = $"{TextViewLeft.Text} {switchStatus}";
        }

        private void ItemClicked(object sender, EventArgs e)
        {
            // The description is refreshed here because SetAccessibility only runs during binding,
            // so it would otherwise go stale after a tap.
            Switch.Checked = !Switch.Checked;
            var switchStatus = Switch.Checked ? "APP_SETTINGS_CHOSEN".Translate() : "APP_SETTINGS_NOT_CHOSEN".Translate();
			Item.ContentDescription = $"{TextViewLeft.Text} {switchStatus}";
        }

        public void UpdateData(NotificationSettingsItemModel viewModel, NotificationSettingsViewModel pageViewModel)
        {
            ViewModel = viewModel;
            PageViewModel = pageViewModel;
            // Visibility is applied before the early return so that hidden rows collapse.
            // Validation setup still runs for them.
            Utilities.SetVisibility(Item, ViewModel.Display);
                        
            SetupValidationsIfNeeded();
            if (!ViewModel.Display) return;
            
            // A null ButtonText means the row shows its on/off status text, and the spinner is
            // left unselected.
            var handleButtonAsText = ViewModel.ButtonText == null;
            TextViewLeft.Text = ViewModel.Text;
            TextViewRight.Text = handleButtonAsText ? ViewModel.ItemStatusText : ViewModel.ButtonText;
            Utilities.SetVisibility(Line, ViewModel.DisplayLine);

            if (ViewModel.ShouldHideIcon)
            {
                Utilities.SetVisibility(Icon, false);
            }
            else if (ViewModel.ImageResource.HasValue)
            {
                Icon.SetImageResource(ViewModel.ImageResource.Value);
                Utilities.SetVisibility(Icon, true);
            }
            else
            {
                // Invisible rather than Gone keeps the icon's space, so rows without an icon stay
                // aligned with the rows that have one.
                Icon.Visibility = ViewStates.Invisible;
            }

            SetAccessibility();

            if (!handleButtonAsText)
            {
                SetSelectedItemInSpinner(Spinner, ViewModel.ButtonText);
            }
        }

        private void SetupValidationsIfNeeded()
        {
            if (ViewModel.Type != NotificationSettingsItemType.ValidatableViewItem) return;
            
            // A recycled holder may still have its wrapper from an earlier bind registered. It is
            // unsubscribed before a fresh wrapper for the same switch replaces it.
            PageViewModel.ControlValidationManager.UnsubscribeValidation(SwitchValidationViewWrapper);
            SwitchValidationViewWrapper = new AulaValidationViewWrapper(Switch);
            SwitchValidationViewWrapper.SetupValidationLabel(SwitchValidationErrorTextLayout);
            PageViewModel.ControlValidationManager.SubscribeValidation(
                SwitchValidationViewWrapper,
                nameof(NotificationSettingsViewModel.IsDisableEmailOrAtLeastOneEmailFilledOut));

        }

        private void SetSelectedItemInSpinner(Spinner spinner, string selected)
        {
            // Finds the first entry equal to the selected text and takes its position. For
            // example, if the text matches the third interval, the index is 2.
            var index = PageViewModel.TimeIntervals.Contains(selected) 
                ? PageViewModel.TimeIntervals.IndexOf(PageViewModel.TimeIntervals.First(arg => arg.Equals(selected))) 
                : -1;
            // When the text is not in TimeIntervals, position 40 is selected instead.
            spinner.SetSelection(index != -1 ? index : 40);
        }
    }
}
