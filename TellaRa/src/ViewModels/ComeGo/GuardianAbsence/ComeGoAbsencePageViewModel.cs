/*
 * Backs a guardian's absence page, shown as a table with sections. FetchDataAsync has the
 * dashboard view model load the children, requests vacation announcements and vacation
 * registrations for them, and turns each result into a flat list of cell view models with a
 * sub-header row for each child. The table view reads counts and row kinds through
 * GetSectionCount, GetCellCount, GetHeaderType and GetCellType. It then binds each row with the
 * matching Get...Cell method, which hands the view to that cell. Section order and cell lists are
 * rebuilt on every fetch and shared by all these lookups. Cells call back here to navigate.
 */
using TellaRa.DataManager;
using TellaRa.DomainService.ComeGo.AbsencePage;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public class ComeGoAbsencePageViewModel
    {
        private readonly ParentsDashboardViewModel _dashboardViewModel;
        private readonly ComeGoAbsenceDomainServiceInterface _absenceDomainService;
        private readonly ComeGoServiceManager _comeGoServiceManager;
        private readonly ComeGoAbsencePageViewInterface _absencePageViewInterface;

        private readonly ComeGoAbsenceBaseHeaderViewModel _vacationHeader;
        /// <summary>
        /// Rows of the vacation section in display order: the create button first, then for each
        /// child a sub-header followed by that child's announcements, or a no-data row. Null until
        /// a fetch first requests vacation data.
        /// </summary>
        private List<ComeGoAbsenceBaseCellViewModel> _vacationCells;

        private readonly ComeGoAbsenceBaseHeaderViewModel _vacationRegistrationHeader;
        /// <summary>
        /// Rows of the registration section: for each child a sub-header followed by that child's
        /// registrations, or a no-data row. Null until a fetch first requests registration data.
        /// </summary>
        private List<ComeGoAbsenceBaseCellViewModel> _vacationRegistrationCells;

        /// <summary>
        /// Very large at first, because _timeOfLastDataUpdate starts at DateTime.MinValue, and
        /// close to zero after each successful fetch.
        /// </summary>
        private TimeSpan _timeSinceLastUpdate => DateTime.Now - _timeOfLastDataUpdate;
        /// <summary>
        /// Serialises FetchDataAsync; its finally block releases the lock after each run that
        /// acquired it.
        /// </summary>
        private readonly SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();
        private DateTime _timeOfLastDataUpdate = DateTime.MinValue;

        /// <summary>
        /// The sections the table shows, in order; an index into this list is the section number
        /// the view passes in. A new list is made at the start of every fetch and filled as each
        /// data set loads.
        /// </summary>
        private List<AbsenceCellEnum> _currentSections = new List<AbsenceCellEnum>();

        /// <summary>
        /// Serves both as a section kind (Vacation, VacationRegistration) and as a row kind (the
        /// rest); Unknown is returned for indexes out of range.
        /// </summary>
        public enum AbsenceCellEnum
        {
            Vacation,
            VacationSubSection,
            VacationButtonSubSection,
            VacationRegistration,
            VacationRegistrationSubSection,
            NoDataVacationCell,
            NoDataVacationRegistrationCell,
            Unknown,
        }
        /// <summary>
        /// Translated on each read; the two section headers capture their titles once, in the
        /// constructor.
        /// </summary>
        public static String VACATION_TITLE => "MOBILE_PRESENCE_VACATION_TITLE".Translate().ToUpper();
        public static String VACATION_REGISTRATION_TITLE => "MOBILE_PRESENCE_VACATION_REGISTRATION_TITLE".Translate().ToUpper();
        public static String VACATION_CREATE_BTN_TITLE => "PRESENCE_REPORT_VACATION".Translate().ToUpper();


        public static String VACATION_NO_DATA_CELL => "PRESENCE_VACATION_REGISTRATION_NO_DATA_CELL".Translate();
        public static String VACATION_REGISTRATION_NO_DATA_CELL => "PRESENCE_VACATION_REGISTRATION_NO_DATA_CELL".Translate();

        public ComeGoAbsencePageViewModel(ComeGoAbsenceDomainServiceInterface absencePageDomainService, ComeGoServiceManager comeGoServiceManager,
            ParentsDashboardViewModel dashboardViewModel, ComeGoAbsencePageViewInterface absencePageViewInterface)
        {
            this._absenceDomainService = absencePageDomainService;
            this._comeGoServiceManager = comeGoServiceManager;
            this._dashboardViewModel = dashboardViewModel;
            this._absencePageViewInterface = absencePageViewInterface;

            // Headers are built once and reused across fetches; only the cell lists are rebuilt.
            this._vacationHeader = new ComeGoAbsenceBaseHeaderViewModel(VACATION_TITLE);
            this._vacationRegistrationHeader = new ComeGoAbsenceBaseHeaderViewModel(VACATION_REGISTRATION_TITLE);
        }
        public bool ShouldCreateVacation()
        {
            // True only when the dashboard's children status list is non-null and has at least one
            // entry.
            if (this._dashboardViewModel.ChildrensStatus is { } list)
            {
                return list.Any();
            }

            return false;
        }

        public List<ComeGoConfigurationChildViewModel> ChildrenToCreateVacationFor()
        {
            return this._dashboardViewModel.ChildStatusListResigterVacation;
        }

        public List<ComeGoConfigurationChildViewModel> ChildrenToCreateVacationWithCustodyFor()
        {
            // Keeps only the children for which ProfileManager reports custody or extended access,
            // looked up by UniStudentId.
            return this._dashboardViewModel.ChildStatusListResigterVacation.Where(child => ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(child.UniStudentId)).ToList();
        }

        public bool AllChildrenHaveNoCustody()
        {
            // True when the custody check fails for every registerable child; All also returns
            // true for an empty list.
            return this._dashboardViewModel.ChildStatusListResigterVacation.All(child => !ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(child.UniStudent.InstitutionProfileId));
        }

        public int GetSectionCount()
        {
            return this._currentSections.Count;
        }

        public int GetCellCount(int section)
        {
            // An index at or past the end of the loaded sections reports zero rows.
            if (this._currentSections.Count <= section)
            {
                return 0;
            }

            // Only Vacation and VacationRegistration are ever added to _currentSections, so only
            // these two arms count rows.
            return this._currentSections[section] switch
            {
                AbsenceCellEnum.Vacation => this._vacationCells.Count,
                AbsenceCellEnum.VacationRegistration => this._vacationRegistrationCells.Count,
                _ => 0,
            };
        }

        public AbsenceCellEnum GetHeaderType(int section)
        {
            if (_currentSections.Count > section)
            {
                return this._currentSections[section];
            }
            return AbsenceCellEnum.Unknown;
        }

        /// <summary>
        /// Maps a row to the kind of cell the view must create. Example: a vacation section built
        /// as [button, sub-header for child A, announcement] gives row 0 VacationButtonSubSection,
        /// row 1 VacationSubSection and row 2 Vacation.
        /// </summary>
        public AbsenceCellEnum GetCellType(int section, int row)
        {
            // Guard clause for section index
            if (this._currentSections.Count <= section)
            {
                LogUtils.LogMessageForReport($"Section index out of range: section={section}, _currentSections.Count={_currentSections.Count} in {nameof(GetCellType)}", LogLevel.Warning);
                return AbsenceCellEnum.Unknown;
            }

            var sectionType = this._currentSections[section];

            try
            {
                switch (sectionType)
                {
                    case AbsenceCellEnum.Vacation:
                        // The no-data check comes first because the no-data row is itself a
                        // ComeGoAbsenceVacationCellViewModel and would otherwise match the default
                        // arm.
                        return this._vacationCells[row] switch
                        {
                            _ when this._vacationCells[row].IsNoDataCell => AbsenceCellEnum.NoDataVacationCell,
                            ComeGoAbsenceChildSubHeaderCellViewModel _ => AbsenceCellEnum.VacationSubSection,
                            ComeGoAbsenceVacationHeaderButtonViewModel _ => AbsenceCellEnum.VacationButtonSubSection,
                            _ => AbsenceCellEnum.Vacation
                        };

                    case AbsenceCellEnum.VacationRegistration:
                        // The no-data row here is also a ComeGoAbsenceVacationCellViewModel built
                        // with the no-data constructor, so the IsNoDataCell check must stay first.
                        return this._vacationRegistrationCells[row] switch
                        {
                            _ when this._vacationRegistrationCells[row].IsNoDataCell => AbsenceCellEnum.NoDataVacationRegistrationCell,
                            ComeGoAbsenceChildSubHeaderCellViewModel _ => AbsenceCellEnum.VacationRegistrationSubSection,
                            _ => AbsenceCellEnum.VacationRegistration
                        };
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A row past the end of the section's cell list ends up here, so the view gets
                // Unknown instead of an exception.
                LogUtils.LogMessageForReport($"Row index out of range: section={section}, row={row}, sectionType={sectionType} in {nameof(GetCellType)}. Exception: {ex.Message}", LogLevel.Error);
                return AbsenceCellEnum.Unknown;
            }

            // Reached only for a section kind that has no case above.
            LogUtils.LogMessageForReport($"Unhandled section type or unknown state: section={section}, row={row}, sectionType={sectionType} in {nameof(GetCellType)}", LogLevel.Warning);
            return AbsenceCellEnum.Unknown;
        }
        /// <summary>
        /// Called for rows that GetCellType reports as Vacation; rows past the end of the list are
        /// ignored.
        /// </summary>
        public void GetVacationCell(int Row, ComeGoAbsenceVacationCellInterface viewInterface)
        {
            if (_vacationCells.Count > Row)
            {
                (this._vacationCells[Row] as ComeGoAbsenceVacationCellViewModel).CellCreated(viewInterface);
            }
        }

        public void GetVacationCreateButtonCell(int Row, ComeGoAbsenceVacationHeaderButtonInterface viewInterface)
        {
            if (_vacationCells.Count > Row)
            {
                (this._vacationCells[Row] as ComeGoAbsenceVacationHeaderButtonViewModel).CellCreated(viewInterface);
            }
        }

        /// <summary>
        /// subHeaderType, as returned by GetCellType, chooses which section's list the row index
        /// refers to; any other value does nothing.
        /// </summary>
        public void GetSubSectionCell(int Row, AbsenceCellEnum subHeaderType, ComeGoAbsenceChildSubHeaderCellInterface viewInterface)
        {
            if (subHeaderType == AbsenceCellEnum.VacationSubSection)
            {
                if (_vacationCells.Count > Row)
                {
                    (this._vacationCells[Row] as ComeGoAbsenceChildSubHeaderCellViewModel).CellCreated(viewInterface);
                }
            }
            else if (subHeaderType == AbsenceCellEnum.VacationRegistrationSubSection)
            {
                if (_vacationRegistrationCells.Count > Row)
                {
                    (this._vacationRegistrationCells[Row] as ComeGoAbsenceChildSubHeaderCellViewModel).CellCreated(viewInterface);
                }
            }
        }

        /// <summary>
        /// No-data rows get their view through NoDataCellCreated instead of CellCreated;
        /// cellTypeEnum chooses the section list.
        /// </summary>
        public void GetNoDataCell(int Row, AbsenceCellEnum cellTypeEnum, ComeGoAbsenceBaseCellInterface viewInterface)
        {
            if (cellTypeEnum == AbsenceCellEnum.NoDataVacationCell)
            {
                if (_vacationCells.Count > Row)
                {
                    this._vacationCells[Row].NoDataCellCreated(viewInterface);
                }
            }
            else if (cellTypeEnum == AbsenceCellEnum.NoDataVacationRegistrationCell)
            {
                if (_vacationRegistrationCells.Count > Row)
                {
                    this._vacationRegistrationCells[Row].NoDataCellCreated(viewInterface);
                }
            }
        }

        public void GetVacationRegistrationCell(int Row, ComeGoAbsenceVacationRequestCellInterface viewInterface)
        {
            if (_vacationRegistrationCells.Count > Row)
            {
                (this._vacationRegistrationCells[Row] as ComeGoAbsenceVacationRequestCellViewModel).CellCreated(viewInterface);
            }
        }

        /// <summary>
        /// Any section kind other than the two top-level ones leaves the view untouched.
        /// </summary>
        public void GetBaseHeader(AbsenceCellEnum sectionEnum, ComeGoAbsenceBaseHeaderViewInterface viewInterface)
        {
            switch (sectionEnum)
            {
                case AbsenceCellEnum.Vacation:
                    this._vacationHeader.CellCreated(viewInterface);
                    break;
                case AbsenceCellEnum.VacationRegistration:
                    this._vacationRegistrationHeader.CellCreated(viewInterface);
                    break;
            }
        }


        /// <summary>
        /// Set by the page while it is on screen; filter changes are acted on only then.
        /// </summary>
        public bool IsShowing { get; set; }

        /// <summary>
        /// The selected children changed: the sections are fetched again for the new selection.
        /// </summary>
        public Task ChildFilterChanged() => FetchDataAsync();

        public async Task FetchDataAsync()
        {
            // When the lock reports that this call should not continue, the fetch returns without
            // touching the loading state or the data.
            if (!await this._singleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }
            try
            {
                this._absencePageViewInterface.StartLoading();

                // Sections are reset before loading, so a section appears only if its data is
                // requested during this run.
                this._currentSections = new List<AbsenceCellEnum>();

                Task<List<VacationAnnouncementsByChildrenDto>> NewVacationDataTask = null;
                Task<List<VacationRegistrationsByChildrenDto>> NewVacationRegistrationDataTask = null;


                await this._dashboardViewModel.FetchChildrenList(forceRefresh: false);
                // Announcements are requested only when the dashboard shows vacations and at least
                // one child can register one.
                if (this._dashboardViewModel.ShowVacation && this._dashboardViewModel.ChildStatusListResigterVacation.Any())
                {
                    NewVacationDataTask = this._comeGoServiceManager.GetVacationAnnouncementsByChildren(
                        this._dashboardViewModel.ChildStatusListResigterVacation.Select(x => x.UniStudentId).ToArray()
                        );
                }

                // Registrations are requested for every child in the status list.
                if (this._dashboardViewModel.ChildrensStatus.Any())
                {
                    NewVacationRegistrationDataTask = this._comeGoServiceManager.GetVacationRegistrationsByChildren(
                        this._dashboardViewModel.ChildrensStatus.Select(x => x.UniStudentId).ToArray()
                        );
                }

                // Both requests are already running; awaiting the vacation data first sets the
                // section order to Vacation, then VacationRegistration.
                await LoadAndSaveVacationData(NewVacationDataTask);
                await LoadAndSaveVacationRegistrationData(NewVacationRegistrationDataTask);

                // Set only after both loads succeed; an exception skips both this and the table
                // refresh.
                this._timeOfLastDataUpdate = DateTime.Now;


                this._absencePageViewInterface.RefreshTableView();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers awaiting the fetch never see
                // them; _currentSections may then hold only the sections loaded before the
                // failure.
                LogUtils.LogExceptionForReport(ex, "Failed to fetch vacation registration data");
            }
            finally
            {
                // Runs after success and failure alike, so the loading indicator stops and the
                // lock is freed for later fetches.
                this._absencePageViewInterface.StopLoading();
                this._singleThreadQueue.Release();
            }
        }

        /// <summary>
        /// Does nothing when no request was made: the section is left out and the previous cell
        /// list stays in place.
        /// </summary>
        private async Task LoadAndSaveVacationRegistrationData(Task<List<VacationRegistrationsByChildrenDto>> NewVacationRegistrationDataTask)
        {
            if (NewVacationRegistrationDataTask != null)
            {
                var VacationRegistrationsByChildrenDtos = await NewVacationRegistrationDataTask;
                // A null response still adds the section, but with no rows.
                _vacationRegistrationCells = new List<ComeGoAbsenceBaseCellViewModel>();


                if (VacationRegistrationsByChildrenDtos != null)
                {
                    // LINQ's GroupBy keeps the order in which each child first appears. Example:
                    // results [A with 2, B with 1, A with 1] give rows [sub-header A, 3
                    // registrations, sub-header B, 1 registration].
                    var childList = VacationRegistrationsByChildrenDtos.GroupBy(x => x.Child.Id);


                    foreach (var groupedChild in childList)
                    {

                        // The group's first result supplies the child shown in the sub-header and
                        // passed to every cell below it.
                        var child = groupedChild.FirstOrDefault()?.Child;
                        this._vacationRegistrationCells.Add(new ComeGoAbsenceChildSubHeaderCellViewModel(child));

                        groupedChild.SelectMany(x => x.VacationRegistrations).ForEach(x =>
                        {
                            this._vacationRegistrationCells.Add(new ComeGoAbsenceVacationRequestCellViewModel(this, x, child, this._absenceDomainService));
                        });
                    }
                }

                // The no-data row is added only for a non-null, empty response.
                if (VacationRegistrationsByChildrenDtos is { } list && list.Count() <= 0)
                {
                    this._vacationRegistrationCells.Add(new ComeGoAbsenceVacationCellViewModel(VACATION_REGISTRATION_NO_DATA_CELL, true));
                }

                this._currentSections.Add(AbsenceCellEnum.VacationRegistration);
            }
        }

        /// <summary>
        /// Works like the registration loader, except that the create button is always the
        /// section's first row.
        /// </summary>
        private async Task LoadAndSaveVacationData(Task<List<VacationAnnouncementsByChildrenDto>> NewVacationDataTask)
        {
            if (NewVacationDataTask != null)
            {
                var VacationAnnouncementsByChildrenDtos = await NewVacationDataTask;
                _vacationCells = new List<ComeGoAbsenceBaseCellViewModel>();

                this._vacationCells.Add(new ComeGoAbsenceVacationHeaderButtonViewModel(VACATION_CREATE_BTN_TITLE, this));

                if (VacationAnnouncementsByChildrenDtos != null)
                {
                    var childList = VacationAnnouncementsByChildrenDtos.GroupBy(x => x.Child.Id);
                    foreach (var groupedChild in childList)
                    {
                        var child = groupedChild.FirstOrDefault()?.Child;
                        this._vacationCells.Add(new ComeGoAbsenceChildSubHeaderCellViewModel(child));

                        groupedChild.SelectMany(x => x.VacationAnnouncements).ForEach(x =>
                        {
                            this._vacationCells.Add(new ComeGoAbsenceVacationCellViewModel(this, x, child, this._absenceDomainService));
                        });
                    }
                }

                // Example: an empty response gives [button, no-data row], so GetCellType reports
                // row 1 as NoDataVacationCell.
                if (VacationAnnouncementsByChildrenDtos is { } list && list.Count() <= 0)
                {
                    this._vacationCells.Add(new ComeGoAbsenceVacationCellViewModel(VACATION_NO_DATA_CELL, true));
                }

                this._currentSections.Add(AbsenceCellEnum.Vacation);
            }
        }

        /// <summary>
        /// Navigation requested by cells is passed straight on to the page view.
        /// </summary>
        public void EditVacationRegistration(long responseId)
        {
            this._absencePageViewInterface.GoToEditVacationRegistration(responseId);
        }
        public void CreateVacation()
        {
            this._absencePageViewInterface.GoToCreateNewVacation();

        }

        public void GoToVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child)
        {
            this._absencePageViewInterface.GoToVacation(vacationId, child);
        }
    }
}
