/*
 * Holds left and right display texts plus an accessibility text for the left one.
 */
namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    public class OverallItemModel
    {
        public string LeftText { get; set; }

        public string LeftTextAccessibility { get; set; }

        public string RightText { get; set; }
    }
}
