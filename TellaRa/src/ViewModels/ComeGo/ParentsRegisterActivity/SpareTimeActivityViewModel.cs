/*
 * Holds a spare-time activity's start, end and comment, filled either from defaults or from a
 * SpareTimeActivityDTO. ToRequestModel converts it into a SpareTimeActivityRequestModel, with both
 * times formatted by DateUtils.GetApiTimeFormat.
 */
using System;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity
{
    public class SpareTimeActivityViewModel
    {
        /// <summary>
        /// Defaults to 13:00 on DateTime.MinValue's date (0001-01-01 13:00), and EndDate defaults
        /// to one hour later, so a new instance already passes both Required checks.
        /// </summary>
        [Required(ErrorMessageKey = nameof(TellaRa.Resx.AppResources.COME_GO_SPARE_TIME_START_DATE_REQUIRED))]
        public DateTime? StartDate { get; set; } = DateTime.MinValue.Date.AddHours(13);
        
        [Required(ErrorMessageKey = nameof(TellaRa.Resx.AppResources.COME_GO_SPARE_TIME_END_DATE_REQUIRED))]
        public DateTime? EndDate { get; set; } = DateTime.MinValue.Date.AddHours(14);

        public SpareTimeActivityViewModel()
        {
        }
        
        public SpareTimeActivityViewModel(SpareTimeActivityDTO spareTimeActivityViewModel)
        {
            // The DTO's values replace the defaults, including the comment.
            StartDate = spareTimeActivityViewModel.StartTime;
            EndDate = spareTimeActivityViewModel.EndTime;
            Comment = spareTimeActivityViewModel.Comment;
        }

        public SpareTimeActivityRequestModel ToRequestModel()
        {
            return new SpareTimeActivityRequestModel
            {
                StartDate = DateUtils.GetApiTimeFormat(StartDate),
                EndDate = DateUtils.GetApiTimeFormat(EndDate),
                Comment = Comment
            };
        }
        
        public string Comment { get; set; }
    }
}
