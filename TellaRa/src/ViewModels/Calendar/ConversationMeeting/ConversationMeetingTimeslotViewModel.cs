/*
 * Holds one editable timeslot of a conversation meeting: a date, start and end times of day, and a
 * location resource. Validation attributes check these values, and ToTimeslotDto turns them into a
 * DTO. StartDateTime and EndDateTime combine Date with each TimeSpan and stay null until both
 * parts are set. The location lookup, ToTimeslotDto and ShouldEnablePickingResource all wait for
 * both values. A timeslot is built empty or copied from a TimeslotViewModel, and a non-null Id
 * marks it as being edited.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Models.Calendar.CreateEvent.TimeslotEvent;
using TellaRa.Models.Common;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Resources.Strings;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.ViewModels.Calendar.Resource;
using System;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    public class ConversationMeetingTimeslotViewModel : BaseViewModel, IViewModelValidation
    {
        public static int MinuteDifference => 60;
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        public ConversationMeetingTimeslotViewModel(long? eventId = null)
        {
            EventId = eventId;
        }
        public ConversationMeetingTimeslotViewModel(TimeslotViewModel ts, long? eventId = null)
        {
            Date = ts.StartDate;
            // Only hour and minute are kept, so seconds are dropped. The end time is later joined
            // to Date, which comes from StartDate, so the end day of the source slot is not used.
            StartTime = new TimeSpan(0, ts.StartDate.Hour, ts.StartDate.Minute, 0);
            EndTime = new TimeSpan(0, ts.EndDate.Hour, ts.EndDate.Minute, 0);
            Resource = ts.PrimaryResource;
            Id = ts.Id;
            EventId = eventId;
        }

        /// <summary>
        /// The locally unique identifier of the timeslot.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// The locally unique identifier of the event.
        /// </summary>
        public long? EventId { get; set; }

        [Required(ErrorMessageKey = nameof(ConversationStrings.CALENDAR_ALERT_INVALID_TIMESLOT))]
        public DateTime? Date { get; set; }

        [Required(ErrorMessageKey = nameof(ConversationStrings.CALENDAR_ALERT_INVALID_TIMESLOT))]
        public TimeSpan? StartTime { get; set; }

        [Required(ErrorMessageKey = nameof(ConversationStrings.CALENDAR_ALERT_INVALID_TIMESLOT))]
        public TimeSpan? EndTime { get; set; }

        public DateTime? StartDateTime => StartTime.HasValue && Date.HasValue ? Date.Value.CombineDateTimeAndTimeSpan(StartTime.Value) : null;
        public DateTime? EndDateTime => EndTime.HasValue && Date.HasValue ? Date.Value.CombineDateTimeAndTimeSpan(EndTime.Value) : null;

        [IsTrue(ErrorMessageKey = nameof(ConversationStrings.CALENDAR_ALERT_INVALID_TIMESLOT))]
        public bool IsEndTimeAfterStartTimeValidation => StartTime != null && EndTime != null ? (EndTime.Value - StartTime.Value).TotalMinutes > 0 : true;

        [Required(ErrorMessageKey = nameof(ConversationStrings.CALENDAR_ALERT_INVALID_MEETING_LOCATION))]
        public ResourceViewModel Resource { get; set; }
        public CreateTimeslotEventTimeSlotDto ToTimeslotDto()
        {
            // Returns null when any of Date, StartTime or EndTime is unset.
            if (StartDateTime == null || EndDateTime == null)
                return null;

            var timeslotDto = new CreateTimeslotEventTimeSlotDto(Id, StartDateTime.Value, EndDateTime.Value);
            // An Id of 0 marks a location typed as free text, so its name is sent. Any other Id is
            // sent as a reference to an existing resource.
            if (Resource.Id == 0)
            {
                timeslotDto.PrimaryResourceText = Resource.Name;
            }
            else
            {
                timeslotDto.PrimaryResourceId = Resource.Id;
            }

            return timeslotDto;
        }

        public static string DATE_LABEL_TEXT => "CALENDAR_LABEL_MEETING_DATE".Translate().ToUpper();
        public static string START_TIME_LABEL_TEXT => "CALENDAR_LABEL_MEETING_FROM_TIME".Translate().ToUpper();
        public static string END_TIME_LABEL_TEXT => "CALENDAR_LABEL_MEETING_TO_TIME".Translate().ToUpper();

        public static string RESOURCE_LABEL_TEXT => "CALENDAR_LABEL_MEETING_LOCATION".Translate().ToUpper();
        public static string ACCESS_DELETE_TIMESLOT_BTN_TXT => "ACCESS_CALENDAR_DELETE_TIMESLOT".Translate();


        public override int GetHashCode()
        {
            // The hash uses only the date and the two times, so the Id and Resource do not affect
            // it.
            return Utils.GenerateHashCode(Date, StartTime, EndTime);
        }
        public bool IsEditing => Id != null;

        public Task<List<AutoCompleteGroupData<ResourceViewModel>>> GetLocationAutoCompleteData(string text, InstitutionViewModel institution, CancellationToken ctoken)
        {
            // Resources are looked up for a concrete start–end interval, so until both are known
            // the result is an empty list and no query runs.
            if (!StartDateTime.HasValue || !EndDateTime.HasValue)
                return Task.FromResult(new List<AutoCompleteGroupData<ResourceViewModel>>());

            return ResourceViewModel.GetLocationAutoCompleteData(new GetCalendarResourcesParameters(text, institution.InstitutionProfileId, institution.InstitutionCode, eventId: EventId)
            {
                Start = StartDateTime.Value,
                End = EndDateTime.Value,                
            }, ctoken, true);
        }

        public async Task<bool> IsOkToChangeDateTime()
        {
            // A confirmation is needed only when a resource with a non-zero Id is chosen.
            // Otherwise the change is allowed at once. The dialog's result is returned as the
            // answer.
            if (!IsNeedToCheckResource) return true;

            var confirmBoxTexts = new ConfirmBoxTexts()
            {
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                Description = "CALENDAR_RESOURCES_WILL_BE_CLEAR_WARNING".Translate()
            };
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
        }

        public DateTime? MinimumDateForStartAndEndTimeEditor
        {
            get
            {
                DateTime currentDate = DateTime.Now;
                if (!Date.HasValue) return null;
                // For a day after today the editor may start at midnight today; otherwise it is
                // limited to the current moment. Example: at 14:30, a slot dated tomorrow gives
                // today 00:00, and a slot dated today gives today 14:30.
                return Date.Value.Date > currentDate ? currentDate.Date : currentDate;
            }
        }

        public bool IsNeedToCheckResource => Resource != null && Resource.Id != 0;
        /// <summary>
        /// Falls back to the current moment while no date is chosen.
        /// </summary>
        public DateTime InitialMinimumTimeSlotDate => MinimumDateForStartAndEndTimeEditor ?? DateTime.Now;
        public bool ShouldEnablePickingResource => StartDateTime.HasValue && EndDateTime.HasValue;
    }
}
