/*
 * Lets the user edit only the response deadline of an existing vacation registration. The
 * constructor copies the current deadline, its on/off state and the dates from the overview view
 * model, and keeps that object as the baseline for later comparisons. ShouldExitEditing compares
 * the edited values with that baseline to decide whether leaving needs a confirmation dialog.
 * UpdateVacationRegistration validates the view model, then sends the event id with the deadline,
 * or null when the deadline is switched off. Dialogs are resolved through the service locator at
 * call time.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;
using I18NPortable;
using Microsoft.Maui.Controls;
using TellaRa.ServiceManagers;
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern;
using TellaRa.Utils.ValidationPattern.Helpers;
using CommonServiceLocator;

namespace TellaRa.ViewModels.ComeGo.RequestRegisterVacation;

public class EditVacationRequestViewModel : RequestRegisterVacationBaseViewModel
{
    private EmployeeVacationRegistrationOverviewViewModel _dataVacationEventViewModel;

    public static string SaveButtonText => "BUTTON_SAVE".Translate().ToUpper();

    public string TimeSpanForEvent => _dataVacationEventViewModel.TimeSpanForEvent;

    public EditVacationRequestViewModel(
        EmployeeVacationRegistrationOverviewViewModel dataViewModel
    )
    {
        _dataVacationEventViewModel = dataViewModel;
        IsResponseDeadlineEnabled = _dataVacationEventViewModel.ShouldShowResponseDeadline;
        ResponseDeadline = _dataVacationEventViewModel.ResponseDeadline;
        EndDate = _dataVacationEventViewModel.EndDate;
        StartDate = _dataVacationEventViewModel.StartDate;
        // The id is what identifies the registration in the update request; nothing else about the
        // event is sent.
        EventId = dataViewModel.EventId;
    }

    /// <summary>
    /// This is the day before the start at the same time of day; a start of the 15th at 09:00 gives
    /// the 14th at 09:00.
    /// </summary>
    public DateTime MaximumResponseDeadlineDate => StartDate.AddDays(-1);
    public string VacationEventTitle => _dataVacationEventViewModel.Title;

    public long EventId { get; private set; }

    public async Task<bool> ShouldExitEditing()
    {
        // When the deadline was off and is still off, the method returns at once without a prompt,
        // even if ResponseDeadline holds a different value.
        if (
            IsResponseDeadlineEnabled == _dataVacationEventViewModel.ShouldShowResponseDeadline
            && IsResponseDeadlineEnabled == false
        )
        {
            return true;
        }
        // Turning the deadline on or off, or moving it to another day, counts as a change.
        // Example: a baseline of the 10th edited to the 12th opens the dialog.
        if (
            IsResponseDeadlineEnabled != _dataVacationEventViewModel.ShouldShowResponseDeadline
            || ResponseDeadlineChanged()
        )
        {
            var confirmBoxText = new ConfirmBoxTexts(
                "CALENDAR_VACATION_REQUEST_EXIT_EDIT_WARNING".Translate()
            )
            {
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            };
            // The caller gets the dialog's answer, so declining keeps the user in the editor.
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxText);
        }
        return true;
    }

    public async Task<bool> UpdateVacationRegistration()
    {
        // If validation fails, a warning is shown and false is returned before any server call is
        // made.
        var validationResult = await ValidatorManager.Validate(this);
        if (validationResult.Success == false)
        {
            var confirmBoxText = new ConfirmBoxTexts
            {
                Title = "WARNING_MODAL".Translate(),
                Description = "GENERAL_VALIDATION_ERROR".Translate(),
                OKBtnTxt = "MESSAGE_BUTTON_OK".Translate().ToUpper()
            };
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxText);
            return false;
        }

        var request = new UpdateVacationRegistrationRequest
        {
            Id = EventId,
            ResponseDeadline = IsResponseDeadlineEnabled
                ? DateUtils.GetDateStringFormatForRequestApi(ResponseDeadline)
                : null,
        };

        var response = await new CalendarServiceManager().UpdateVacationRegistrationRequest(
            request
        );
        // The result of the service manager call is passed through unchanged.
        return response;
    }

    /*
     * The Response Deadline is a DateTime value, and the DateTime always requires date and time to be specified.
     * At the time the ResponseDeadline is initialized, the time is set to midnight (00:00:00).
     * To avoid problems with false positives in the comparison, only the date parts are compared.
     * This way the date can be compared after the user has changed the date but no time is specified.
     */
    private bool ResponseDeadlineChanged()
    {
        // Nullable.Compare returns 0 when both values are null, and non-zero when only one of them
        // is null.
        DateTime? dateOnlyResponseDeadline = ResponseDeadline?.Date;
        DateTime? dateOnlyViewModelResponseDeadline = _dataVacationEventViewModel.ResponseDeadline?.Date;
        var compare = Nullable.Compare(dateOnlyResponseDeadline, dateOnlyViewModelResponseDeadline);

        return compare != 0;
    }
}
