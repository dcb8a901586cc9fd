/*
 * Drives the profile panel for a single child. It binds the name label, the profile image, a
 * check-in/out button and an end-sleep button. The check-in/out tap is handed to the profile data.
 * The end-sleep tap and the button's visibility are delegated to the activity's sleeping-time
 * section, which shows the button based on whether all intervals have an end time. ReloadData
 * refreshes every text and the image from one child view model.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using TellaRa.Views.ImageAbbreviation;
using Java.Security;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ProfileSectionWrapper
{
    public class SingleProfileSectionWrapper : AbstractProfileSectionWrapper
    {
        private ViewGroup _containerView;
        private TextView _childNameLabel;
        private Button _checkInOutButton;
        private Button _endSleepButton;
        private AulaImageAbbreviation _profileImageView;

        public SingleProfileSectionWrapper(ProfileSectionManagerWrapper ownerWrapper) : base(ownerWrapper)
        {
        }

        /// <summary>
        /// Exposed so the sleeping-time section can show or hide the button after interval changes.
        /// </summary>
        public Button EndSleepButton => _endSleepButton;
        public override ViewGroup ContainerView => _containerView;

        public override void InitControls()
        {
            ComeGoActivityEditFormActivity activity = OwnerWrapper.Activity;
            
            _containerView = activity.FindViewById<ViewGroup>(Resource.Id.activity_oe_edit_profile_single_container);
            _childNameLabel = activity.FindViewById<TextView>(Resource.Id.oe_child_profile_name_label);
            _checkInOutButton = activity.FindViewById<Button>(Resource.Id.oe_child_profile_check_in_or_out_button);
            _endSleepButton = activity.FindViewById<Button>(Resource.Id.oe_child_profile_end_sleep_button);
            _profileImageView = activity.FindViewById<AulaImageAbbreviation>(Resource.Id.oe_child_profile_image_view);

            _checkInOutButton.Click += OnCheckInOutBtnClicked;
            _endSleepButton.Click += OnEndSleepBtnClicked;

            // Sets the button's initial visibility once the controls exist. The sleeping-time
            // section refreshes it again after each change.
            UpdateEndSleepButtonVisibility();
        }

        /// <summary>
        /// Awaits the sleeping-time section ending the sleep, and that section then recomputes this
        /// button's visibility.
        /// </summary>
        private async void OnEndSleepBtnClicked(object sender, EventArgs e)
        {
            await OwnerWrapper.Activity.SleepingTimeSectionWrapper.EndSleep();
        }
        
        private void UpdateEndSleepButtonVisibility()
        {
            // The work is posted to the main thread because it changes view visibility.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_endSleepButton != null)
                {
                    OwnerWrapper.Activity.SleepingTimeSectionWrapper.UpdateEndSleepButtonVisibility();
                }
            });
        }

        private void OnCheckInOutBtnClicked(object sender, EventArgs e)
        {
            OwnerWrapper.ProfileData.OnSingleCheckInOrOutClicked();
        }

        public override void InitStyling()
        {
            _profileImageView.Style = ProfilePictureStyle.CheckIn;
        }

        public void ReloadData(ComeGoActivityEditFormChildViewModel child)
        {
            // The button text comes from the profile data's current single check-in text, not from
            // the child view model.
            _checkInOutButton.Text = OwnerWrapper.ProfileData.SingleCheckInText;
            _childNameLabel.Text = child.FullName;

            _endSleepButton.Text = ComeGoActivityEditFormProfileData.END_SLEEP_BTN_TITLE;
            _endSleepButton.ContentDescription =
                ComeGoActivityEditFormProfileData.END_SLEEP_BTN_TITLE.ToLower();
            
            // Runs after the name is set, since the bolding call receives the label itself.
            AndroidHtmlUtils.BoldSubStrings(_childNameLabel, child.TextToBoldInFullName);

            _profileImageView.SetProfileImageOrInitials(child.Image, false);
        }
    }
}
