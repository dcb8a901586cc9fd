/*
 * Binds one employee row of the phone week overview: the profile image or initials, a name label
 * with the name in bold and metadata in brackets, and an optional status line. Each bind through
 * SetTextAndImage stores the row's activity data and click callback. The click handler, attached
 * once in the constructor, reads those stored values, so a recycled holder always reports the row
 * it was last bound to. The row is clickable only when its first activity falls on today or later.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;
using I18NPortable;
using System;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo;
using TellaRa.Views.ImageAbbreviation;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
    public class PhoneWeekOverviewItemViewHolder : RecyclerView.ViewHolder, IComeGoEmployeeWeekPhoneCellInterface
    {
        #region Fields

        private View _itemView;
        
        protected TextView ProfileNameTextField;
        protected TextView ProfileStatusTextField;
        public AulaImageAbbreviation ProfilePicture;


        public LinearLayout ActivityListSubCellLayout;

        #endregion
        /// <summary>
        /// Both are replaced on every bind and read by CellClicked.
        /// </summary>
        private Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> _cellClicked;
        private EmployeeWeekOverviewChildActivitiesDto _activity;

        #region Constructors

        public PhoneWeekOverviewItemViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            ProfilePicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.cellProfileImage);
            ProfileNameTextField = itemView.FindViewById<TextView>(Resource.Id.cellDataInputField);
            ProfileStatusTextField = itemView.FindViewById<TextView>(Resource.Id.cellDataButtonText);

            ProfilePicture.Style = ProfilePictureStyle.Gray;

            _itemView.Click += (s, e) => CellClicked(s);
        }

        private void CellClicked(object sender)
        {
            // Needs at least one entry in Activities; an unparsable date leaves DateTime.MinValue,
            // which is still passed on with activity index 0.
            DateTime.TryParse(_activity.Activities[0].Date, out DateTime date);
            _cellClicked?.Invoke(date, _activity, 0);
        }
        #endregion

        #region Methods

        public void SetTextAndImage(string name, string metadata, string content, ImageViewModel profilePicture, bool shouldGrayBackground, EmployeeWeekOverviewChildActivitiesDto activityDto, Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> cellClicked)
        {
            _cellClicked = cellClicked;
            _activity = activityDto;
            // Alternate rows can be shaded by passing shouldGrayBackground; otherwise the row is
            // white.
            _itemView.SetBackgroundColor(ItemView.Context.Resources.GetColor(shouldGrayBackground ? Resource.Color.light_gray : Resource.Color.white, ItemView.Context.Theme));
            // With name "Name" and metadata "Meta" the label reads "Name (Meta)", and
            // BoldSubStrings then bolds the "Name" part.
            ProfileNameTextField.Text = name + " (" + metadata + ")";
            AndroidHtmlUtils.BoldSubStrings(ProfileNameTextField, name);
            ProfileStatusTextField.Text = content;
            ProfileStatusTextField.Visibility = string.IsNullOrEmpty(content) ? ViewStates.Gone : ViewStates.Visible;

            // With no image model the picture view keeps whatever it showed for the previous row
            // bound to this holder.
            if (profilePicture != null)
            {
                profilePicture.InitialColorType = ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium;
                ProfilePicture.SetProfileImageOrInitials(profilePicture);
            }
            // A failed parse gives DateTime.MinValue, which is before today, so the row becomes
            // not clickable.
            DateTime.TryParse(_activity.Activities[0].Date, out DateTime activityDate);
            _itemView.Clickable = activityDate.Date >= DateTime.Now.Date; // if the activity is from today or in the future make it clickable, else not
        }

        /// <summary>
        /// Has an empty body in the phone cell.
        /// </summary>
        public void SetPresenceLabelClickAction(Action<DateTime> cellClicked) { }
        #endregion


    }
}
