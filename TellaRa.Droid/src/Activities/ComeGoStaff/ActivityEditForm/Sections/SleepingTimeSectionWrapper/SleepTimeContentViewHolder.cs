/*
 * Binds one sleep-interval row: start and end labels, a delete area, and colours that show whether
 * the interval has ended. An interval with an end time gets a white end label, watch icon and
 * divider on the filled background. An open interval uses the sleep divider colour on the empty
 * background. The delete area is shown according to the editable flag, and both it and the row get
 * spoken descriptions built from the final label texts.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using I18NPortable;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.SleepingTimeSectionWrapper
{
    class SleepTimeContentViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Replaced on every SetData, so a recycled holder always exposes the interval it currently
        /// shows.
        /// </summary>
        public ComeGoActivityEditFormSleepingTimeViewModel Data;
        
        private readonly TextView _startSleepLabel;
        private readonly TextView _endSleepLabel;
        private readonly ImageView _closeImageView;
        private readonly TextView _closeImageTextView;
        public readonly ViewGroup ImageContainer;
        private readonly View _itemView;
        private readonly View _dividerInner;
        private readonly ImageView _endSleepWatch;
        private readonly LinearLayout _endSleepLayout;

        public SleepTimeContentViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        { }
        
        public SleepTimeContentViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            _startSleepLabel = itemView.FindViewById<TextView>(Resource.Id.future_sleep_start_text);
            _endSleepLabel = itemView.FindViewById<TextView>(Resource.Id.future_sleep_end_time);
            _endSleepWatch = itemView.FindViewById<ImageView>(Resource.Id.future_sleep_watch_icon);
            _closeImageView = itemView.FindViewById<ImageView>(Resource.Id.oe_profile_close_image_view);
            _dividerInner = itemView.FindViewById<View>(Resource.Id.oe_profile_child_divider_inner);
            _endSleepLayout = itemView.FindViewById<LinearLayout>(Resource.Id.oe_sleep_layout_end);
            _closeImageTextView = itemView.FindViewById<TextView>(Resource.Id.oe_future_delete_text);
            ImageContainer = itemView.FindViewById<ViewGroup>(Resource.Id.oe_profile_child_image_container);
        }

        public void SetData(ComeGoActivityEditFormSleepingTimeViewModel data, bool editable, bool isPrefilled)
        {
            Data = data;
            
            _startSleepLabel.Text = "START".Translate() + ": " + data.SleepFromTimeString;
            _endSleepLabel.Text = "END".Translate() + ": " + "SELECT".Translate();
            
            // With no end time and isPrefilled true, the label shows the translated END followed
            // by the current clock time, for example 14:05 if bound at 14:05. Otherwise it shows
            // the view model's SleepToTimeString.
            _endSleepLabel.Text = !data.SleepToTime.HasValue & isPrefilled ? $"{"END".Translate()}: {DateTime.Now:HH:mm}" : "END".Translate() + ": " + data.SleepToTimeString;
            
            _closeImageTextView.Text = "DELETE".Translate();

            // White for a finished interval and the divider colour for an open one. This one
            // colour drives the watch icon, end label and divider below.
            var color = data.SleepToTime.HasValue ? Color.White : _itemView.Context.Resources.GetColor(Resource.Color.sleepDivider);

            // The delete icon and its text always use the divider colour, whatever the interval's
            // state.
            _closeImageView.ImageTintList = ColorStateList.ValueOf(_itemView.Context.Resources.GetColor(Resource.Color.sleepDivider));
            _closeImageTextView.SetTextColor(_itemView.Context.Resources.GetColor(Resource.Color.sleepDivider));

            _endSleepWatch.ImageTintList = ColorStateList.ValueOf(color);
            _endSleepLabel.SetTextColor(color);
            _dividerInner.SetBackgroundColor(color);
            // The background resource follows the same ended/open split as the colour above.
            _endSleepLayout.SetBackgroundResource(data.SleepToTime.HasValue ? Resource.Drawable.sleepSearchFilterItemBackground : Resource.Drawable.sleepSearchFilterEmptyItemBackground);
            
            Utils.Utils.SetVisibility(ImageContainer, editable);

            // Built after both labels are final, so the description reads the same times that are
            // shown on screen.
            ImageContainer.ContentDescription = $"{data.DeleteSleepAccessibility} {_startSleepLabel.Text} - {_endSleepLabel.Text}";
            _itemView.ContentDescription = _startSleepLabel.Text.ToLower() + " - " + _endSleepLabel.Text.ToLower();
        }
    }
}
