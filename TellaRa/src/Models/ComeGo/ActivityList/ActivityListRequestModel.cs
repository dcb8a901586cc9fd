/*
 * Request for the activity list, holding the department, groups, paging, filter criteria, sort
 * order and note choice.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;

namespace TellaRa.Models.ComeGo.ActivityList
{
    public class ActivityListRequestModel
    {
        public long DepartmentId { get; set; }
        public long[] GroupIds { get; set; }
        public int? Limit { get; set; }
        public int? Offset { get; set; }
        public PresenceStatusEnum[] States { get; set; }
        public ActivityTypeEnum? NextActivity { get; set; }
        public long[] LocationIds { get; set; }
        public ActivityListSortingEnum SortOn { get; set; }
        public ActivityListNoteEnum DailyNote { get; set; }

        /// <summary>
        /// Builds the payload as an anonymous object: the sorting and note enums go through
        /// ToApiString, while every other value, including a null Limit, Offset or NextActivity,
        /// passes through unchanged.
        /// </summary>
        internal object ToApiObject() => new { DepartmentId, Limit, Offset, GroupIds, States, NextActivity, LocationIds, SortOn = SortOn.ToApiString(), DailyNote = DailyNote.ToApiString() };
    }
}
