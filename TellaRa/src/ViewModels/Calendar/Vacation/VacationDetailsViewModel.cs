/*
 * Loads one vacation by id through CalendarServiceManager and exposes what a details screen shows:
 * the UTC date range, description, creator name, translated labels, delete confirmation texts and
 * whether the current user may delete or edit it. GetVacationDetailsAsync is the entry point and
 * yields null when the service returns no vacation. Deletion goes through a separate
 * CalendarServiceManager kept by the instance, and edit permission is the same as delete
 * permission.
 */
using TellaRa.Models.Common;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.Models.ProfileModels;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar.Vacation
{
    public class VacationDetailsViewModel
    {
        private CalendarServiceManager _calendarServiceManager;
        public static async Task<VacationDetailsViewModel> GetVacationDetailsAsync(long vacationId)
        {
            var calendarServiceManager = new CalendarServiceManager();
            var dto = await calendarServiceManager.GetVacation(vacationId);
            if (dto != null)
            {
                return new VacationDetailsViewModel(dto);
            }

            return null;
        }

        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public long? CreatorInstProfileId { get; }
        public string CreatorName { get; }
        public long VacationId { get; }
        public string Description { get; set; }
        public bool IsVacationCreatedFromVacationRequest { get; set; }

        public VacationDetailsViewModel(VacationDetailsDto dto)
        {
            this.VacationId = dto.Id;
            // A missing description or missing HTML becomes an empty string.
            this.Description = dto.Description?.Html ?? String.Empty;
            this.StartDateTime = dto.StartDateTime.ToUniversalTime();
            this.EndDateTime = dto.EndDateTime.ToUniversalTime();
            this.IsVacationCreatedFromVacationRequest = dto.IsVacationCreatedFromVacationRequest;
            // Without a creator the id falls back to -1, and the permission checks compare that
            // value against profile ids.
            this.CreatorInstProfileId = dto.Creator?.InstitutionProfileId ?? -1L;
            // Only the display name is kept, taken from a guardian-role recipient built from the
            // creator's name and metadata.
            this.CreatorName = new ProfileRecipientViewModel(null, dto.Creator?.Name, role: Enums.PortalRole.Guardian, metadata: dto.Creator?.Metadata).DisplayName;
            _calendarServiceManager = new CalendarServiceManager();
        }

        #region I18n

        /// <summary>
        /// Expression-bodied, so each read translates the key again.
        /// </summary>
        public static string NAVBAR_TITLE => "PRESENCE_VACATION_DETAIL_NAVBAR_TITLE".Translate();
        public static string MESSAGE_LABEL => "PRESENCE_VACATION_REMARK_TITLE".Translate();
        public static string VACATION_TITLE => "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_holiday".Translate();
        public static string DELETE_BTN_TEXT => "DELETE".Translate().ToUpper();

        public string DateTimeString
        {
            get
            {
                return $"{DateUtils.GetFullDateAndYear(StartDateTime)} - {DateUtils.GetFullDateAndYear(EndDateTime)}";
            }
        }

        public string ConserningString => $"{"PRESENCE_VACATION_DETAIL_CONSERNING".Translate()} {CreatorName}";
        public static string EDIT_BUTTON_TEXT => "BUTTON_EDIT".Translate();

        public async Task<bool> DeleteVacation()
        {
            // Deletes by VacationId with null as the second argument and returns the service's
            // boolean result unchanged.
            var result = await this._calendarServiceManager.DeleteEvent(VacationId, null);
            return result;
        }

        public ConfirmBoxTexts DeleteConfirmBoxText
        {
            get
            {
                return new ConfirmBoxTexts()
                {
                    Title = ConfirmBoxTexts.GenericWarningTitle,
                    Description = "PRESENCE_VACATION_DELETE_WARNING_DESCRIPTION".Translate(),
                    OKBtnTxt = "YES".Translate().ToUpper(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    ShowConfirmBox = true
                };
            }
        }

        public bool AllowToDelete
        {
            get
            {
                // Child profiles may never delete.
                if (ProfileManager.Instance.IsChild())
                {
                    return false;
                }

                // The current profile owns the vacation when the creator's institution profile id
                // matches one of its own institution profiles or one of its children's.
                var isDeleteProfile = ProfileManager.Instance
                        .Profile
                        .Institutions.Any(i => i.InstitutionProfileId == CreatorInstProfileId)
                    || ProfileManager.Instance
                        .Profile
                        .Children.Any(c => c.InstProfileId == CreatorInstProfileId);

                // Deleting also requires that the vacation has not ended yet and was not created
                // from a vacation request.
                var allowToDeleteByDate = this.EndDateTime > DateTime.Now;
                return isDeleteProfile && allowToDeleteByDate && !IsVacationCreatedFromVacationRequest;
            }
        }

        /// <summary>
        /// Editing follows exactly the same rules as deleting.
        /// </summary>
        public bool AllowToUpdate => AllowToDelete;

        #endregion
    }
}
