/*
 * Holds the vacation range and optional note typed into the add-vacation form, with both dates
 * starting at today and marked required.
 */
using TellaRa.Utils.ValidationPattern.Attributes;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.LeaveType;
    public class ComeGoActivityEditFormLeaveTypeAddVacationViewModel
    {
        [Required]
        public DateTime VacationFrom { get; set; } = DateTime.Today;
        [Required]
        public DateTime VacationTo { get; set; } = DateTime.Today;

        public string Comment { get; set; }
    }
