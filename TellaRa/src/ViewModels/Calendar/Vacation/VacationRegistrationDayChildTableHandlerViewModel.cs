/*
 * Holds a vacation registration day's children split into attending, not attending and pending
 * lists, and serves them as a three-section table. Each section constant maps to its list and to
 * an upper-cased translated header. Sections outside 0 to 2 yield an empty list or an empty string
 * rather than failing.
 */
using System;
using System.Collections.Generic;
using TellaRa.DTOs.Calendar.Vacation;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Vacation
{
    public class VacationRegistrationDayChildTableHandlerViewModel
    {
        #region Declarations
        public List<VacationChildrenDto> AttendingChildren = new List<VacationChildrenDto>();
        public List<VacationChildrenDto> PendingChildren = new List<VacationChildrenDto>();
        public List<VacationChildrenDto> NotAttendingChildren = new List<VacationChildrenDto>();
        
        public const int ATTENDING_SECTION = 0;
        public const int NOT_ATTENDING__SECTION = 1;
        /// <summary>
        /// Section 2 shows PendingChildren.
        /// </summary>
        public const int NOT_ANSWER_SECTION = 2;
        #endregion
        
        #region Factory, Initiator
        internal VacationRegistrationDayChildTableHandlerViewModel()
        {
            
        }

        /// <summary>
        /// Returns a handler whose three lists are empty, so the table shows only empty sections.
        /// </summary>
        public static VacationRegistrationDayChildTableHandlerViewModel CreateNullHandlingModel()
        {
            return new VacationRegistrationDayChildTableHandlerViewModel();
        }
        #endregion
        
        #region public properties, getter methods
        public int SectionCount => 3;

        /// <summary>
        /// Returns the field list itself, so changes made by the caller show up in the handler; an
        /// unknown section gets a new empty list on each call.
        /// </summary>
        public List<VacationChildrenDto> GetRows(int section)
        {
            switch (section)
            {
                case ATTENDING_SECTION:
                    return AttendingChildren;
                case NOT_ATTENDING__SECTION:
                    return NotAttendingChildren;
                case NOT_ANSWER_SECTION:
                    return PendingChildren;
            }

            return new List<VacationChildrenDto>();
        }

        public string GetHeaderText(int section)
        {
            switch (section)
            {
                case ATTENDING_SECTION:
                    return "CALENDAR_VACATION_REGISTRATION_DAY_ATTENDING".Translate().ToUpper();
                case NOT_ATTENDING__SECTION:
                    return "CALENDAR_VACATION_REGISTRATION_DAY_NOT_ATTENDING".Translate().ToUpper();
                case NOT_ANSWER_SECTION:
                    return "CALENDAR_VACATION_REGISTRATION_DAY_PENDING".Translate().ToUpper();
            }

            return string.Empty;
        }
        #endregion
    }
}
