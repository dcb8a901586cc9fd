/*
 * Wraps the come/go (presence) web service for the app's screens. Each async method forwards its
 * arguments to the IComeGoService held by the base class and passes the response to the inherited
 * HandleResponseShowError or HandleResponseIgnoreError, sometimes with a success-toast handler. It
 * then unwraps the response's Data, putting an empty list, array or model in its place for some
 * calls and returning null or a bare Success flag for others. A few methods check their input
 * first and skip the network call, and a successful template delete or one-day update is broadcast
 * through PresenceTemplateMessagingCenter.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.AddSleepIntervals;
using TellaRa.Models.ComeGo.ChildrenVacation;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.ParentsRegisterActivity;
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.ComeGo.UpdateLocation;
using TellaRa.Models.Web;
using TellaRa.Services.Singleton;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using I18NPortable;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ServiceManagers
{
    /// <summary>
    /// Thin async facade over IComeGoService: no state of its own beyond the service instance
    /// handed to the base class, so each call is independent and can be made in any order.
    /// </summary>
    public class ComeGoServiceManager : GenericServiceManager<IComeGoService>, IComeGoServiceManager
    {
        /// <summary>
        /// Each manager instance builds its own ComeGoService and gives it to the base class, which
        /// exposes it as Service for every method below.
        /// </summary>
        public ComeGoServiceManager()
            : base(new ComeGoService()) { }

        public async Task<System.Collections.Generic.List<ChildComeGoInfoViewModel>> GetPresenceSchedules(PresenceSchedulesRequestModel requestModel)
        {
            var result = await Service.GetPresenceSchedules(requestModel);

            await HandleResponseShowError(result);

            // The null-conditional chain turns a null result, null Data or null template list into
            // an empty list, so callers can iterate without a null check.
            return result?.Data?.PresenceWeekTemplates ?? new System.Collections.Generic.List<ChildComeGoInfoViewModel>();
        }

        public async Task<bool> DeleteRepeatedTemplate(DeletePresenceTemplateRequestModel request)
        {
            var result = await Service.DeleteRepeatedPresenceTemplate(request);

            await HandleResponseShowError(result);
            
            // Listeners are told only after a confirmed delete; a failed call changes nothing, so
            // no refresh is triggered.
            if (result.Success)
            {
                // Broadcasts with this manager as sender and change type Delete, letting
                // subscribers reload their template views.
                PresenceTemplateMessagingCenter.NotifyPresenceTemplateChanged(
                    this, new PresenceTemplateMessagingCenter.PresenceTemplateChangeArguments(PresenceTemplateMessagingCenter.PresenceTemplateChangeType.Delete));
            }

            return result.Success;
        }

        public async Task<GetPresenceOverviewDto> GetPresenceWeekOverview(ComeGoGetWeekOverviewRequestDto weekOverviewRequestDto)
        {
            var result = await Service.GetPresenceWeekOverview(weekOverviewRequestDto);

            await HandleResponseShowError(result);

            return result?.Data;
        }

        public async Task<GetVacationRegistrationOverviewDto> GetVacationRegistrationOverview(ComeGoGetVacationRegistrationOverviewRequestDto registrationOverviewRequestDto)
        {
            // A missing request or a DepartmentId of 0 counts as "no department chosen"; the
            // method then returns null without calling the service, so callers must handle null.
            if (registrationOverviewRequestDto == null || registrationOverviewRequestDto.DepartmentId == 0)
            {
                return null;
            }

            var result = await Service.GetVacationRegistrationOverview(registrationOverviewRequestDto);

            await HandleResponseShowError(result);

            return result?.Data;
        }

        public async Task<PresenceRegistrationDetailViewModel> GetPresenceRegistrationDetails(long instProfileId)
        {
            var result = await Service.GetPresenceRegistrationDetail(instProfileId);

            await HandleResponseShowError(result);

            // Data is returned as is, so a failed call can yield null here.
            return result.Data;
        }

        public async Task<System.Collections.Generic.List<AvailablePresenceStatusViewModel>> AvailablePresenceStatuses()
        {
            var result = await Service.GetAvailablePresenceStatuses();

            await HandleResponseShowError(result);

            // A missing payload gives null here rather than an empty list, unlike the
            // list-returning methods nearby.
            if (result.Data == null) return null;
            
            return result.Data.AvailableStatus;
        }

        public async Task<System.Collections.Generic.List<ChildStatus>> GetChildrenState()
        {
            // For employees, an empty or null child selection ends early with an empty list and no
            // request; for other profiles the current selection is sent to the service whatever it
            // holds.
            if (ProfileManager.Instance.IsEmployee()) {
                var instituationProfileIds = ProfileManager.Instance.SelectedChildrenInstitutionProfileIds;
                if (instituationProfileIds is null || !instituationProfileIds.Any()) {
                    return new System.Collections.Generic.List<ChildStatus>();
                }
            }

            var result = await Service.GetChildrensState(ProfileManager.Instance.SelectedChildrenInstitutionProfileIds);

            await HandleResponseShowError(result);

            // A missing payload becomes an empty list, so callers always get a list to enumerate.
            if (result.Data == null) return new System.Collections.Generic.List<ChildStatus>();

            // Each raw item from the service is wrapped in a new ChildStatus view model.
            return result.Data.Select(x => new ChildStatus(x)).ToList();
        }

        public async Task<PresenceChildrenDistributionDto> GetPresenceChildrenDistribution(PresenceChildrenDistributionRequestDto requestDto)
        {
            if (requestDto == null || requestDto.DepartmentId == 0)
            {
                return null;
            }

            var result = await Service.GetPresenceChildrenDistribution(requestDto);

            await HandleResponseShowError(result);

            return result?.Data;
        }

        public async Task<bool> UpdateStatusByInstitutionProfileIds(System.Collections.Generic.List<long> institutionProfileIds, int status)
        {
            var result = await Service.UpdateStatusByInstitutionProfileIds(institutionProfileIds, status);

            // The toast text depends only on status: 1 picks the "sick" message key, and any other
            // value, e.g. 0 or 2, picks the "not sick" key.
            await HandleResponseShowError(result, status == 1 ? new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("MOBILE_ABSENCE_UPDATE_SICK_SUCCESS_TOASTER".Translate()) : new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(
                    "MOBILE_ABSENCE_UPDATE_NOT_SICK_SUCCESS_TOASTER".Translate()));

            return result.Success;
        }

        public async Task<bool> UpdateOneDayPresence(UpdatePresenceDayRequestModel requestModel)
        {
            var result = await Service.UpdateOneDayPresence(requestModel);

            await HandleResponseShowError(result);
            
            if (result.Success)
            {
                PresenceTemplateMessagingCenter.NotifyPresenceTemplateChanged(
                    this, new PresenceTemplateMessagingCenter.PresenceTemplateChangeArguments(PresenceTemplateMessagingCenter.PresenceTemplateChangeType.Update));
            }

            return result.Success;
        }

        public async Task<PresenceConfigurationResultModel> GetPresenceConfiguration(string institutionCode)
        {
            var result = await Service.GetPresenceConfiguration(institutionCode);

            await HandleResponseShowError(result);

            return result?.Data;
        }

        public async Task<System.Collections.Generic.List<PresenceConfigurationChildResultModel>> GetPresenceConfigurationByChildrenIds(long[] childrenIds)
        {
            var result = await Service.GetPresenceConfigurationByChildrenIds(childrenIds);

            await HandleResponseShowError(result);

            return result?.Data ?? new System.Collections.Generic.List<PresenceConfigurationChildResultModel>();
        }

        /// <summary>
        /// Single-child overload: the id is wrapped in a one-element array for the request, and the
        /// response goes through HandleResponseIgnoreError, whereas the array overload below uses
        /// HandleResponseShowError.
        /// </summary>
        public async Task<bool> UpdateSuggestionsForPickUp(string name, long childInstProfileId, bool showToast = false)
        {
            var result = await Service.UpdateSuggestionsForPickup(new ComeGoExitWithSuggestionRequestModel { PickupName = name, UniStudentIds = new[] { childInstProfileId } });

            // The handler list stays empty unless showToast is true, so by default only the base
            // handling runs.
            var handlers = new System.Collections.Generic.List<ServiceHandling.IServiceHandler>();
            if (showToast)
            {
                handlers.Add(new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("COME_GO_ADD_PICK_UP_RESPONSIBLE_SUCCESSFULLY".Translate()));
            }

            await HandleResponseIgnoreError(result, handlers.ToArray());

            // The request's outcome is reported through Data, not Success.
            return result.Data;
        }

        public async Task<bool> UpdateSuggestionsForPickUp(string name, long[] childInstProfileIds, bool showToast = false)
        {
            // An empty id array returns false at once, with no request and no toast.
            if (!childInstProfileIds.Any()) return false;

            var result = await Service.UpdateSuggestionsForPickup(new ComeGoExitWithSuggestionRequestModel { PickupName = name, UniStudentIds = childInstProfileIds });

            var handlers = new System.Collections.Generic.List<ServiceHandling.IServiceHandler>();
            if (showToast)
            {
                handlers.Add(new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("COME_GO_ADD_PICK_UP_RESPONSIBLE_SUCCESSFULLY".Translate()));
            }

            await HandleResponseShowError(result, handlers.ToArray());

            // A missing result or payload reads as false, i.e. not updated.
            return result?.Data ?? false;
        }

        public async Task<System.Collections.Generic.List<GetPickupResponsibleChildResultModel>> GetPickupResponsibles(System.Collections.Generic.List<long> uniStudentIds)
        {
            var result = await Service.GetPickupResponsibles(uniStudentIds);

            await HandleResponseIgnoreError(result);

            return result.Data;
        }

        public async Task<bool> DeletePickupResponsible(DeletePickupResponsibleRequestModel request)
        {
            var result = await Service.DeletePickupResponsible(request);

            // The delete-success toast handler is always passed; errors go through the
            // ignore-error path.
            await HandleResponseIgnoreError(result, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("COME_GO_DELETE_PICK_UP_SUCCESSFULLY".Translate()));

            return result?.Data ?? false;
        }

        public async Task<ActivityListResultModel> GetActivityList(ActivityListRequestModel request)
        {
            var result = await Service.GetActivityList(request);

            await HandleResponseIgnoreError(result);

            // An empty ActivityListResultModel takes the place of a missing payload so screens can
            // bind to it.
            return result?.Data ?? new ActivityListResultModel();
        }

        public async Task<ActivityFilterResultModel[]> GetActivityFilter()
        {
            var result = await Service.GetActivityFilter();

            await HandleResponseIgnoreError(result);

            // Missing filters become an empty array rather than null.
            return result?.Data ?? new ActivityFilterResultModel[0];
        }
        public async Task<VacationFilterResultModel[]> GetPresenceFilter()
        {
            var result = await Service.GetPresenceFilter();

            await HandleResponseIgnoreError(result);

            // Despite the method name, the payload is an array of VacationFilterResultModel; an
            // empty array replaces a missing one.
            return result?.Data ?? new VacationFilterResultModel[0];
        }

        public async Task<PresenceFilterResultModel[]> GetPresenceFilters(System.Collections.Generic.List<string> institutionCodes)
        {
            // The institution codes are wrapped in a PresenceFiltersRequestDto before being sent.
            var result = await Service.GetPresenceFilters(new PresenceFiltersRequestDto(institutionCodes));
            await HandleResponseIgnoreError(result);

            return result?.Data ?? new PresenceFilterResultModel[0];
        }

        public async Task<ChildGoHomeWithResultModel[]> GetChildGoHomeWith(long instProfileId)
        {
            var result = await Service.GetChildGoHomeWith(instProfileId);

            await HandleResponseIgnoreError(result);

            // Data is copied into an array; a missing payload gives an empty array.
            return result?.Data?.ToArray() ?? new ChildGoHomeWithResultModel[0];
        }

        public async Task<System.Collections.Generic.List<InstitutionWithPresenceStatesResultViewModel>> GetInstitutionWithPresenceStates()
        {
            var result = await Service.GetInstitutionWithPresenceStates();

            // Each raw institution entry is converted to a view model before the response is
            // handled; a null Data leaves lastResult null.
            var lastResult =
                  result.Data?.Select(x => new InstitutionWithPresenceStatesResultViewModel(x)).ToList();

            await HandleResponseIgnoreError(result);

            // A null conversion result becomes an empty list.
            return lastResult ?? new System.Collections.Generic.List<InstitutionWithPresenceStatesResultViewModel>();
        }

        public async Task<bool> UpdateStatusByPresenceRegistrationIds(BulkUpdatePresenceStatusRequestDto request)
        {
            var result = await Service.UpdateStatusByPresenceRegistrationIds(request);

            await HandleResponseShowError(result);

            // Only the Success flag is returned; any payload is discarded.
            return result.Success;
        }

        public async Task<ChildrenVacationResultModel> GetChildrenVacation(ChildrenVacationRequestModel requestModel)
        {
            var lastResult = await Service.GetChildrenVacation(requestModel);

            await HandleResponseShowError(lastResult);

            // A missing payload is replaced by a new, empty ChildrenVacationResultModel.
            return lastResult?.Data ?? new ChildrenVacationResultModel();
        }

        public async Task<System.Collections.Generic.List<ParentsDailyOverviewResultModel>> GetDailyOverviewAndChildIds(System.Collections.Generic.List<long> childIds)
        {
            var result = await Service.GetDailyOverview(childIds);

            await HandleResponseShowError(result);

            // Daily overviews for the given child ids; an empty list replaces a missing payload.
            return result?.Data ?? new System.Collections.Generic.List<ParentsDailyOverviewResultModel>();
        }

        public async Task<ComeGoLocationResultModel[]> GetAvailableLocations(long[] registrationIds)
        {
            var result = await Service.GetAvailableLocations(registrationIds);

            await HandleResponseShowError(result);

            // Locations available for the given registrations, or an empty array.
            return result?.Data ?? new ComeGoLocationResultModel[0];
        }

        public async Task<PresenceRegistrationResultModel[]> GetPresenceRegistrationsByIds(long[] registrationIds)
        {
            var result = await Service.GetPresenceRegistrationsByIds(registrationIds);

            await HandleResponseShowError(result);

            // Unlike GetAvailableLocations, a missing payload is returned as null.
            return result?.Data;
        }

        public async Task<long[]> AddSleepIntervals(AddSleepIntervalsRequestModel requestModel)
        {
            var result = await Service.AddSleepIntervals(requestModel);

            await HandleResponseShowError(result);

            // Returns whatever id array the service sends back for the added intervals, or null
            // when the payload is missing.
            return result?.Data;
        }

        public async Task<bool> DeleteSleepIntervals(long[] ids)
        {
            var result = await Service.DeleteSleepIntervals(ids);

            await HandleResponseShowError(result);

            return result.Success;
        }

        public async Task<bool> UpdateLocation(UpdateLocationRequestModel requestModel)
        {
            var result = await Service.UpdateLocation(requestModel);

            await HandleResponseShowError(result);

            return result.Success;
        }

        public async Task<bool> UpdateSleepInterval(UpdateSleepIntervals requestModel)
        {
            var result = await Service.UpdateSleepInterval(requestModel);

            await HandleResponseShowError(result);

            // Success is read from Data; a null result or payload counts as false.
            return result?.Data ?? false;
        }

        public async Task<PresenceRegistrationResultModel[]> GetPresenceRegistrations(PresenceRegistrationTodayRequestModel presenceRegistrationTodayRequestModel)
        {
            var result = await Service.GetPresenceRegistrations(presenceRegistrationTodayRequestModel);

            await HandleResponseShowError(result);

            // Returns the registrations as sent by the service, or null.
            return result?.Data;
        }

        public async Task<EmployeeWeekOverviewPresenceDto> GetTemplateForDate(PresenceRegistrationRequestModel presenceRegistrationRequestModel)
        {
            var result = await Service.GetTemplateForDate(presenceRegistrationRequestModel);

            await HandleResponseShowError(result);

            // Returns the template for the requested date, or null.
            return result?.Data;
        }

        public async Task<bool> AddVacation(VacationEntryDto vacationEntry)
        {
            var result = await Service.AddVacation(vacationEntry);
            // Backend error code 412 gets a translated calendar-deadline message in place of the
            // server's text; this must happen before HandleResponseShowError so the error shown is
            // the replaced one.
            if (result?.Status?.BackendErrorCode == 412)
            {
                result.SetManualErrorMessage("CALENDAR_DEADLINE_EXCEEDED_BE_ERROR".Translate());
            }

            await HandleResponseShowError(result);

            // Only Success is reported back, so callers learn of the 412 case only through the
            // message already shown.
            return result.Success;
        }

        public async Task<System.Collections.Generic.List<VacationAnnouncementsByChildrenDto>> GetVacationAnnouncementsByChildren(long[] childIds)
        {
            var result = await Service.GetVacationAnnouncementsByChildren(childIds);

            await HandleResponseShowError(result);

            // Returns the announcements list, or null when none came back.
            return result?.Data;
        }

        public async Task<System.Collections.Generic.List<VacationRegistrationsByChildrenDto>> GetVacationRegistrationsByChildren(long[] childIds)
        {
            var result = await Service.GetVacationRegistrationsByChildren(childIds);

            await HandleResponseShowError(result);

            // Same shape as the announcements call: the list, or null.
            return result?.Data;
        }

        public async Task<ForcedRegisterVacationViewModel> GetExistingVacationRequest(long vacationRegistrationResponseId)
        {
            var lastResult = await Service.GetExistingVacationRegistrationResponse(vacationRegistrationResponseId);

            await HandleResponseShowError(lastResult);

            // A failed lookup returns null instead of a view model built from an empty payload.
            if (!lastResult.Success) return null;

            // On success the payload is wrapped in a new ForcedRegisterVacationViewModel.
            return new ForcedRegisterVacationViewModel(lastResult?.Data);
        }

        public async Task<GetOpeningHoursByInstitutionCodesDto> GetOpeningHoursByInstitutionCodes(GetOpeningHoursByByInstitutionCodesRequestModel requestModel)
        {
            // Skips the request when the code list is null or has only null entries, e.g. [null,
            // null] returns null; a list like [null, "A"] is sent unchanged, null included.
            if (requestModel.InstitutionCodes == null || !requestModel.InstitutionCodes.Where(code => code != null).Any()) return null;

            var result = await Service.GetOpeningHoursByInstitutionCodes(requestModel);

            await HandleResponseShowError(result);

            // Returns the opening hours, or null.
            return result?.Data;
        }
        
        public async Task<GetSpecificOpeningHourOverviewDto> GetSpecificOpeningHourOverview(string[] institutionCodes)
        {
            var result = await Service.GetSpecificOpeningHourOverview(institutionCodes);

            await HandleResponseShowError(result);

            // Specific opening hours for the given institutions, or null.
            return result?.Data; 
        }

        public async Task<GetGeneralOpeningHoursDto> GetGeneralOpeningHours(string[] institutionCodes)
        {
            var result = await Service.GetGeneralOpeningHours(institutionCodes);

            await HandleResponseShowError(result);

            // General opening hours for the given institutions, or null.
            return result?.Data;
        }

        public async Task<GetClosedDaysDTO> GetClosedDaysOverview(string[] institutionCodes)
        {
            var result = await Service.GetClosedDays(institutionCodes);

            await HandleResponseShowError(result);

            // Closed days for the given institutions, or null.
            return result?.Data;
        }

        public async Task<bool> UpdatePresenceRegistration(UpdatePresenceRegistrationRequest request)
        {
            var result = await Service.UpdatePresenceRegistration(request);

            await HandleResponseShowError(result);

            // Only Success is reported; no messaging-center notice is sent here, unlike
            // UpdateOneDayPresence.
            return result.Success;
        }

        public async Task<DateTimePeriodDto> GetOverlappingPresenceTemplates(GetOverlappingPresenceTemplatesRequest request)
        {
            var result = await Service.GetOverlappingPresenceTemplates(request);

            await HandleResponseShowError(result);

            // Returns the overlapping period found by the service, or null when none came back.
            return result?.Data;
        }
    }
}
