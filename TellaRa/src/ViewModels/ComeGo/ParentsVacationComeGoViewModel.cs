/*
 * Backs the parent-facing screen for registering, editing and deleting a child vacation. The
 * screen starts from a new entry in which every child in ChildrenStatus is active, and shows a
 * warning dialog instead of saving when none is left active. Saving goes through
 * CalendarServiceManager as a new vacation or as an update request for an existing event id.
 * Translated labels are static properties, so each read translates again in the current language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CreateEvent.SimpleEvent;
using TellaRa.Models.Common;
using TellaRa.Resx;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{
    public class ParentsVacationComeGoViewModel
    {
        /// <summary>
        /// Children the screen was opened for; GetNewVacationEntry and GetChildNameList both read
        /// it in this order.
        /// </summary>
        public readonly List<ComeGoConfigurationChildViewModel> ChildrenStatus;

        public static string TEXT_VACATION_TITLE => "MOBILE_PRESENCE_VACATION_TITLE".Translate();
        public static string TEXT_VACATION_EDIT_TITLE => "PRESENCE_EDIT_VACATION_TITLE".Translate();
        public static string TEXT_BE_AWARE => "PRESENCE_ABSENCE_WARNING_DESCRIPTION".Translate();
        public static string TEXT_NO_CHILDREN_CHOSEN => "MOBILE_PRESENCE_REGISTER_VACATION_NO_CHILDREN_CHOSEN".Translate();
        public static string TEXT_NO_CHILDREN_CHOSEN_TITLE => "MOBILE_PRESENCE_REGISTER_VACATION_WARNING".Translate();
        public static string TEXT_OK_BTN => "MOBILE_PRESENCE_REGISTER_VACATION_OK_BTN".Translate();
        /// <summary>
        /// ToUpper uses the current culture, so the casing of the button text follows the device
        /// language.
        /// </summary>
        public static string TEXT_CANCEL_BTN => "CANCEL".Translate().ToUpper();
        public static string TEXT_SAVE_BTN => "BUTTON_SAVE".Translate().ToUpper();
        public static string DELETE_BTN_TEXT => "DELETE".Translate().ToUpper();
        public static string TEXT_DELETION_WARNING => "PRESENCE_ABSENCE_DELETION_WARNING".Translate();

        public static string TEXT_ABSENCE_FROM => "PRESENCE_VACATION_FR0M".Translate();
        public static string TEXT_ABSENCE_TO => "PRESENCE_VACATION_TO".Translate();
        public static string TEXT_ABSENCE_NOTE => "VACATION_REQUEST_NOTE".Translate();
        public static string TEXT_ABSENCE_NOTE_LABEL => "CALENDAR_VACATION_NOTE_TITLE".Translate();
        public static string TEXT_ABSENCE_NOTE_PLACEHOLDER => "VACATION_REQUEST_NOTE".Translate();
        public static string TEXT_ABSENCE_REPORT_VACATION_TITLE => "PRESENCE_REGISTER_VACATION".Translate().ToUpper();
        public static string TEXT_ABSENCE_REPORT_EDIT_VACATION_TITLE => "PRESENCE_EDIT_VACATION_TITLE".Translate().ToUpper();
        public static string TEXT_ABSENCE_REPORT_EDIT_VACATION_REGARDING => "PRESENCE_EDIT_VACATION_REGARDING_TEXT".Translate().ToUpper();
        public static string TEXT_ABSENCE_REPORT_VACATION_TEXT => "PRESENCE_VACATION_TEXT".Translate();
        /// <summary>
        /// One service manager per view model instance; every add, delete, fetch and update call
        /// goes through it.
        /// </summary>
        private readonly CalendarServiceManager _calendarServiceManager = new CalendarServiceManager();
        
        public ParentsVacationComeGoViewModel(List<ComeGoConfigurationChildViewModel> childrenStatus)
        {
            ChildrenStatus = childrenStatus;
        }

        /// <summary>
        /// Only children on whom the profile has custody or extended access are named, so this list
        /// can be shorter than ChildIds in GetNewVacationEntry, which takes every child.
        /// </summary>
        public List<string> GetChildNameList => 
            ChildrenStatus
                .Where(status => ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(status.UniStudent.InstitutionProfileId))
                .Select(status => status.UniStudent.Name).ToList();

        /// <summary>
        /// Builds a blank single-day entry for today, with the start and end at midnight and an
        /// empty remark.
        /// </summary>
        public VacationEntryViewModel GetNewVacationEntry()
        {
            var newEntry = new VacationEntryViewModel()
            {
                ChildIds = ChildrenStatus.Select(x => x.UniStudentId).ToList(),
                EndDate = DateTime.Now.Date,
                StartDate = DateTime.Now.Date,
                Remark = ""
            }; 
            // VacationActive is kept parallel to ChildIds: one flag per child at the same index,
            // all starting as true. With three children this gives [true, true, true].
            newEntry.VacationActive = newEntry.ChildIds.Select(cid => true).ToList();
            return newEntry;
        }

        #region UI actions
        public async Task<bool> ShowLeaveScreenWarning()
        {
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(new ConfirmBoxTexts()
            {
                Description = "COME_GO_REGISTER_VACATION_LEAVE_SCREEN_WARNING".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            });
        }
        #endregion

        #region Actions
        /// <summary>
        /// The entry must keep at least one active child; AddVacation sends it to the server as a
        /// one-element list.
        /// </summary>
        public async Task<bool> AddVacation(VacationEntryViewModel childrenVacation)
        {
            // Any(x => x) is false both when every flag is false and when the list is empty, so a
            // vacation with no children also takes this warning path.
            if (!childrenVacation.VacationActive.Any(x => x))
            {
                var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
                await dialogService.Show(new ConfirmBoxTexts()
                {
                    ShowConfirmBox = true,
                    Description = TEXT_NO_CHILDREN_CHOSEN,
                    Title = TEXT_NO_CHILDREN_CHOSEN_TITLE,
                    OKBtnTxt = TEXT_OK_BTN
                });
                // The dialog is awaited and its result ignored; the caller only learns that
                // nothing was saved.
                return false;
            }

            return await _calendarServiceManager.AddVacation(new List<VacationEntryViewModel>() { childrenVacation });
        }

        /// <summary>
        /// A null id returns false without a service call; otherwise the id is passed to
        /// DeleteEvent with null as the second argument.
        /// </summary>
        public async Task<bool> DeleteVacation(long? vacationId)
        {
            if (!vacationId.HasValue)
            {
                return false;
            }

            return await _calendarServiceManager.DeleteEvent(vacationId.GetValueOrDefault(), null);
        }

        public async Task<VacationEntryViewModel> GetVacationById(long vacationId)
        {
            return await _calendarServiceManager.GetVacationByEventId(vacationId);
        }

        /// <summary>
        /// vacationId must have a value, because .Value throws InvalidOperationException on null.
        /// Only Item1 of the tuple returned by SendEventRequest is returned.
        /// </summary>
        public async Task<bool> UpdateVacation(VacationEntryViewModel vacationEntry, long? vacationId)
        {
            var updateRequest = GenerateUpdateVacationRequest(vacationEntry, vacationId.Value);
            
            if (updateRequest == null)
                return false;

            return (await _calendarServiceManager.SendEventRequest(updateRequest)).Item1;
        }

        /// <summary>
        /// Maps the entry onto an all-day, non-private simple event of type PresenceHoliday. Dates
        /// are sent as two-digit day, two-digit month and four-digit year joined by dashes, and the
        /// remark becomes the description.
        /// </summary>
        private CreateSimpleEventRequest GenerateUpdateVacationRequest(VacationEntryViewModel vacationEntry,
            long vacationId)
        {
            return new CreateSimpleEventRequest()
            {
                AddedToInstitutionCalendar = false,
                AllDay = true,
                Description = vacationEntry.Remark,
                EndDateTime = vacationEntry.EndDate.ToString("dd-MM-yyyy"),
                EventId = vacationId,
                HideInOwnCalendar = false,
                Private = false,
                StartDateTime = vacationEntry.StartDate.ToString("dd-MM-yyyy"),
                Title = EventType.Holiday.ToFriendlyString(),
                EventTypeEnum = EventType.PresenceHoliday
            };
        }
        
        /// <summary>
        /// Shows the deletion warning under the same warning title that the no-children dialog
        /// uses, and returns the dialog's boolean result.
        /// </summary>
        public async Task<bool> ShowDeleteWarning()
        {
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(TEXT_NO_CHILDREN_CHOSEN_TITLE, TEXT_DELETION_WARNING, TEXT_OK_BTN,
                TEXT_CANCEL_BTN, false);
        }

        #endregion
    }
}
