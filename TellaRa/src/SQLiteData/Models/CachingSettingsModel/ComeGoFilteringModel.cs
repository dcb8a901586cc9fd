/*
 * Holds the ComeGo activity-list filter and sort choices that SQLiteCachingSettingsManager
 * serializes to JSON.
 */
using Newtonsoft.Json;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;
using System;

namespace TellaRa.SQLiteData.Models.CachingSettingsModel
{
    public class ComeGoFilteringModel
    {
        /// <summary>
        /// The class name, used as the single row ID under which the filter is cached.
        /// </summary>
        public static string Key => nameof(ComeGoFilteringModel);

		public ActivityTypeEnum NextActivity { get; set; }
        public ActivityListSortingEnum Sorting { get; set; }
        public ActivityListNoteEnum NoteFilter { get; set; }
        /// <summary>
        /// The array properties default to empty arrays, so a newly created model has no null
        /// collections.
        /// </summary>
        public PresenceStatusEnum[] PresenceStatus { get; set; } = Array.Empty<PresenceStatusEnum>();
		public long DepartmentId { get; set; }
		public long[] LocationIds { get; set; } = Array.Empty<long>();
        public long DepartmentGroupId { get; set; }
		public long[] GroupIds { get; set; } = Array.Empty<long>();
        public string InstitutionCode { get; set; }
    }
}
