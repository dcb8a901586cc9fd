/*
 * Holds editable copies of a vacation's start, end and description for an edit form, along with
 * static translated labels for the form's headings and the description placeholder. All labels
 * except the placeholder are uppercased.
 */
using TellaRa.DTOs.Calendar.Vacation;
using I18NPortable;
using System;

namespace TellaRa.ViewModels.Calendar.Vacation
{
    public class GuardianEditVacationFormPageViewModel : BaseViewModel
    {
        public static string PageTitle => I18N.Current.Translate("BUTTON_EDIT").ToUpper();
        public static string StartDateTitleText => I18N.Current.Translate("CALENDAR_CREATE_EVENT_STARTS_LABEL").ToUpper();
        public static string EndDateTitleText => I18N.Current.Translate("CALENDAR_CREATE_EVENT_ENDS_LABEL").ToUpper();
        public static string DescriptionTitleText => I18N.Current.Translate("CALENDAR_LABEL_EVENT_DESCRIPTION").ToUpper();
        public static string DescriptionEditorPlaceHolderText => I18N.Current.Translate("MESSAGE_TYPING_PLACEHOLDER");
        /// <summary>
        /// The only constructor replaces these DateTime.Now defaults with values from
        /// vacationDetailsVm, and it reads that argument without a null check.
        /// </summary>
        public DateTime StartDate { get; set; } = DateTime.Now;
        public DateTime EndDate { get; set; } = DateTime.Now;

        public GuardianEditVacationFormPageViewModel(VacationDetailsViewModel vacationDetailsVm)
        {
            StartDate = vacationDetailsVm.StartDateTime;
            EndDate = vacationDetailsVm.EndDateTime;
            Description = vacationDetailsVm.Description;
        }
        /// <summary>
        /// The constructor doesn't set this, so it stays null until a caller assigns it.
        /// </summary>
        public InstitutionViewModel Institution { get; set; }

        public string Description { get; set; }
    }
}
