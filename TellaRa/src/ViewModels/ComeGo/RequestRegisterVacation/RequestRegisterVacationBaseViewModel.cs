/*
 * Holds the state shared by the vacation request screens: start and end dates, whether a response
 * deadline is used, and its value. DeadlineTimeIsOk carries an IsTrue attribute, so validation
 * through IViewModelValidation reports a failure with the given message key.
 */
using System;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.RequestRegisterVacation;

public abstract class RequestRegisterVacationBaseViewModel : BaseViewModel, IViewModelValidation
{
    public const int MAX_NOTE_LENGTH = 400;

    /// <summary>
    /// Both dates default to tomorrow at the current time of day.
    /// </summary>
    public DateTime StartDate { get; set; } = DateTime.Now.AddDays(1);
    public DateTime EndDate { get; set; } = DateTime.Now.AddDays(1);
    public bool IsResponseDeadlineEnabled = false;
    public const int MinuteDifferenceBetweenDeadlineAndFromDate = 1440;
    public static string DeadlineTitleLabel => "CALENDAR_DEADLINE_TITLE".Translate().ToUpper();
    public static string DeadlineLabelText => "CALENDAR_DEADLINE_LABEL_TEXT".Translate().ToUpper();
    /// <summary>
    /// This is captured once when the object is built, while DeadlineTimeIsOk reads today's date on
    /// every call.
    /// </summary>
    public readonly DateTime MinimumResponseDeadlineDate = DateTime.Now.Date;
    public DateTime? ResponseDeadline { get; set; }

    /// <summary>
    /// Views bind a non-null date here, falling back to now while no deadline is set.
    /// </summary>
    public DateTime ResponseDeadlineForView =>
        ResponseDeadline == null ? DateTime.Now : ResponseDeadline.Value;

    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    [IsTrue(ErrorMessageKey = "CALENDAR_DEADLINE_TOO_LATE")]
    public bool DeadlineTimeIsOk
    {
        get
        {
            if (IsResponseDeadlineEnabled == false)
            {
                return true;
            }

            // With a null deadline, both lifted comparisons are false, so an enabled but empty
            // deadline is invalid. Example: with a start of the 15th at 10:00, a deadline of the
            // 15th at 00:00 passes, but a deadline of yesterday fails.
            return ResponseDeadline <= StartDate && ResponseDeadline >= DateTime.Now.Date;
        }
    }
}
