/*
 * Binds one notification setting row and keeps its on/off choice in step with the model. The
 * constructor looks up the layout views and adds two radio buttons to the group, On first and Off
 * second. SetData stores the model, hides the row when it is not displayed, and otherwise fills
 * the two sections: read-only title and status text outside edit mode, and a titled radio group in
 * edit mode. Each change of the checked button writes the new state back to the model and reports
 * it through ItemClicked.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public class NotificationSettingsRadioButtonItem : RecyclerView.ViewHolder
    {
        public LinearLayout RootLayout { get; set; }
        public LinearLayout NotificationTextContainer { get; set; }
        public TextView NotificationTitleTv { get; set; }
        public TextView NotificationStatusTv { get; set; }
        public LinearLayout RadioButtonOptionContainer { get; set; }
        public TextView RadioButtonOptionTitle { get; set; }
        public RadioGroup RadioButtonGroup { get; set; }
        public RadioButton RadioButtonItemOn { get; set; }
        public RadioButton RadioButtonItemOff { get; set; }

        /// <summary>
        /// Assigned only in SetData, and the CheckedChange handler reads it, so SetData must run
        /// before any selection reaches the handler.
        /// </summary>
        private NotificationSettingsItemModel ItemModel { get; set; }

        /// <summary>
        /// Runtime activation constructor that wraps an existing Java object; it looks up no views,
        /// so every view property stays null.
        /// </summary>
        public NotificationSettingsRadioButtonItem(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NotificationSettingsRadioButtonItem(View itemView) : base(itemView)
        {
            RootLayout = itemView.FindViewById<LinearLayout>(Resource.Id.RootLayout);
            NotificationTextContainer = itemView.FindViewById<LinearLayout>(Resource.Id.NotificationTextContainer);
            NotificationTitleTv = itemView.FindViewById<TextView>(Resource.Id.NotificationTitle);
            NotificationStatusTv = itemView.FindViewById<TextView>(Resource.Id.NotificationStatus);
            RadioButtonOptionContainer = itemView.FindViewById<LinearLayout>(Resource.Id.RadioButtonOptionContainer);
            RadioButtonOptionTitle = itemView.FindViewById<TextView>(Resource.Id.RadioButtonOptionTitle);
            RadioButtonGroup = itemView.FindViewById<RadioGroup>(Resource.Id.RadioButtonGroup);

            // Must follow the RadioButtonGroup lookup, because each created button is added to
            // that group.
            InitRadioButtons(itemView);
        }

        private void InitRadioButtons(View itemView)
        {
            // RadioGroup gives each added child without an id a generated one, which keeps the On
            // and Off Ids distinct for the comparisons in the handler and in
            // SetDataForRadioButtonOptionSection.
            RadioButtonItemOn = CreateRadioButtonAndAddToRadioGroup(itemView);
            RadioButtonItemOff = CreateRadioButtonAndAddToRadioGroup(itemView);

            RadioButtonGroup.CheckedChange += OnRadioButtonOptionSelected;
        }

        private void OnRadioButtonOptionSelected(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            // Only the On button counts as checked; Off, or -1 when the group is cleared, stores
            // false.
            ItemModel.ItemSwitchChecked = e.CheckedId == RadioButtonItemOn.Id;
            ItemModel.ItemClicked(ItemModel.ItemSwitchChecked);
        }

        private RadioButton CreateRadioButtonAndAddToRadioGroup(View itemView)
        {
            RadioButton radioButton = new RadioButton(itemView.Context);
            
            // The buttons are built in code, so text colour, tint and font are set here rather
            // than from a layout.
            radioButton.SetTextColor(ColorUtils.GetColorList(itemView.Context, Resource.Color.NotificationSettingsRadioButtonItemTextColor));
            radioButton.ButtonTintList = ColorUtils.GetColorList(itemView.Context, Resource.Color.abc_tint_default);

           radioButton.SetTypeface(ResourcesCompat.GetFont(itemView.Context, Resource.Font.asap_regular), TypefaceStyle.Normal);

            RadioButtonGroup.AddView(radioButton);
            return radioButton;
        }

        public void SetData(NotificationSettingsItemModel itemModel, bool editMode)
        {
            // Stored before binding, so if the Check call below raises CheckedChange, the handler
            // updates this model and not the previous one.
            ItemModel = itemModel;

            Utils.Utils.SetVisibility(RootLayout, itemModel.Display);

            // Hidden rows return early, so their views keep whatever text and check state the
            // earlier binding left.
            if (!itemModel.Display)
            {
                return;
            }

            SetDataForNotificationTextSection(itemModel, editMode);
            SetDataForRadioButtonOptionSection(itemModel, editMode);
        }

        private void SetDataForRadioButtonOptionSection(NotificationSettingsItemModel itemModel, bool editMode)
        {
            // This section and the text section use opposite conditions, so exactly one of them is
            // visible.
            Utils.Utils.SetVisibility(RadioButtonOptionContainer, editMode);

            RadioButtonOptionTitle.Text = itemModel.Text;
            RadioButtonItemOn.Text = itemModel.RadioButtonItemOnText;
            RadioButtonItemOff.Text = itemModel.RadioButtonItemOffText;

            // RadioGroup raises CheckedChange only when the checked id changes, so rebinding a
            // recycled row to a model with a different state also calls ItemClicked with that
            // model's existing value.
            RadioButtonGroup.Check(itemModel.ItemSwitchChecked ? RadioButtonItemOn.Id : RadioButtonItemOff.Id);
        }

        private void SetDataForNotificationTextSection(NotificationSettingsItemModel itemModel, bool editMode)
        {
            Utils.Utils.SetVisibility(NotificationTextContainer, !editMode);

            NotificationTitleTv.Text = itemModel.Text;
            NotificationStatusTv.Text = itemModel.ItemStatusText;
        }
    }
}
