/*
 * Drives a table that shows an institution's general opening hours, special opening hours and
 * closed days. Construction starts a fetch that requests all three data sets together. Each result
 * is turned into content cell view models, the sections to show are recorded in _currentSections,
 * and then the view is asked to refresh. The table view later asks for section and row counts and
 * fills header and content cells by section index, with _currentSections as the shared map from
 * index to section kind. Loading indicators bracket the whole fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using I18NPortable;
using GetClosedDaysDTO = TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays.GetClosedDaysDTO;

namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays
{
    public class OpeningHoursAndClosedDaysOverviewPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Kinds of table section. EmptyCell is a spacer section with no rows, placed after each
        /// data section. Unknown is returned for an out-of-range index.
        /// </summary>
        public enum OpeningHoursAndClosedDaysCellEnum
        {
            GeneralOpeningHoursSection,
            OpeningHoursForSpecificDaysSection,
            ClosedDaysSection,
            EmptyCell,
            Unknown
        }
        
        /// <summary>
        /// Each title property translates its key and upper-cases the result on every access; the
        /// header view models below capture the value once, at construction.
        /// </summary>
        public static string COME_GO_SPECIAL_OPENING_HOURS_TITLE => "COME_GO_SPECIAL_OPENING_HOURS_TITLE".Translate().ToUpper();
        
        public static string COME_GO_GENERAL_OPENING_HOURS_TITLE => "COME_GO_GENERAL_OPENING_HOURS_TITLE".Translate().ToUpper();
        
        public static string COME_GO_NOT_FILLED_OUT_TEXT => "COME_GO_NOT_FILLED_OUT".Translate().ToUpperFirstCharacter();
        
        public static string COME_GO_CLOSED_DAYS_TITLE => "COME_GO_CLOSED_DAYS_TITLE".Translate().ToUpper();

        /// <summary>
        /// Row view models for each data section; each list is rebuilt by its load method and
        /// indexed by row in SetContentCellData.
        /// </summary>
        private List<OpeningHoursAndClosedDaysContentCellViewModel> _generalOpeningHoursContentCells = new List<OpeningHoursAndClosedDaysContentCellViewModel>();

        private List<OpeningHoursAndClosedDaysContentCellViewModel> _specificOpeningHoursContentCells = new List<OpeningHoursAndClosedDaysContentCellViewModel>();

        private List<OpeningHoursAndClosedDaysContentCellViewModel> _closedDaysContentCells = new List<OpeningHoursAndClosedDaysContentCellViewModel>();

        /// <summary>
        /// Ordered list of visible sections, where a table section index is a position in this
        /// list. Load methods only append a data section together with a trailing EmptyCell, and
        /// only when that section is not yet present, so nothing is removed here. A section whose
        /// data later empties stays with zero rows. With all three data sets present the order is
        /// General, Empty, Special, Empty, Closed, Empty, giving six sections.
        /// </summary>
        private List<OpeningHoursAndClosedDaysCellEnum> _currentSections = new List<OpeningHoursAndClosedDaysCellEnum>();

        private readonly OpeningHoursAndClosedDaysPageOverviewInterface _pageOverviewInterface;

        private readonly ComeGoServiceManager _serviceManager;

        private OpeningHoursAndClosedDaysDomainService _domainService;

        private readonly string _institutionCode;

        private OpeningHoursAndClosedDaysHeaderCellViewModel _generalOpeningHoursHeaderViewModel;

        private OpeningHoursAndClosedDaysHeaderCellViewModel _specialOpeningHourHeaderViewModel;

        private OpeningHoursAndClosedDaysHeaderCellViewModel _closedDaysHeaderViewModel;

        private OpeningHoursAndClosedDaysHeaderCellViewModel _emptyHeaderViewModel;

        public OpeningHoursAndClosedDaysOverviewPageViewModel(string institutionCode, OpeningHoursAndClosedDaysPageOverviewInterface pageOverviewInterface)
        {
            _pageOverviewInterface = pageOverviewInterface;
            _serviceManager = new ComeGoServiceManager();
            _domainService = new OpeningHoursAndClosedDaysDomainService();
            _institutionCode = institutionCode;
            
            // Headers are built before the fetch starts. FetchDataAsync is not awaited: it calls
            // StartLoading synchronously, and the constructor returns at its first pending await
            // while loading continues.
            InitHeaderViewModels();
            FetchDataAsync();
        }

        private void InitHeaderViewModels()
        {
            _generalOpeningHoursHeaderViewModel = new OpeningHoursAndClosedDaysHeaderCellViewModel(COME_GO_GENERAL_OPENING_HOURS_TITLE);
            _specialOpeningHourHeaderViewModel = new OpeningHoursAndClosedDaysHeaderCellViewModel(COME_GO_SPECIAL_OPENING_HOURS_TITLE);
            _closedDaysHeaderViewModel = new OpeningHoursAndClosedDaysHeaderCellViewModel(COME_GO_CLOSED_DAYS_TITLE);
            _emptyHeaderViewModel = new OpeningHoursAndClosedDaysHeaderCellViewModel(string.Empty);
        }

        /// <summary>
        /// Being async void, it returns to the caller at its first pending await and gives the
        /// caller nothing to await.
        /// </summary>
        public async void FetchDataAsync()
        {
            try
            {
                _pageOverviewInterface.StartLoading();


                // All three requests are obtained before any is awaited, so they can be in flight
                // together. Their results are then processed in a fixed order, which is also the
                // order in which their sections are appended.
                var generalOpeningHoursTask = _serviceManager.GetGeneralOpeningHours(new[] { _institutionCode });
                
                var specialOpeningHourOverviewTask = _serviceManager.GetSpecificOpeningHourOverview(new[] { _institutionCode });
                
                var closedDaysOverviewTask = _serviceManager.GetClosedDaysOverview(new[] { _institutionCode });

                await LoadAndSaveGeneralOpeningHoursData(generalOpeningHoursTask);

                await LoadAndSaveSpecialOpeningHourOverviewData(specialOpeningHourOverviewTask);

                await LoadAndSaveClosedDaysOverviewData(closedDaysOverviewTask);
                
                // Reached only when all three loads finish without throwing; StopLoading in the
                // finally runs either way.
                _pageOverviewInterface.RefreshTableView();
            }
            finally
            {
                _pageOverviewInterface.StopLoading();
            }
        }
        
        
        /// <summary>
        /// Collects the closed days of every entry matching the institution code, drops duplicates
        /// by Id and rebuilds the closed-day rows. A null task returns with the rows untouched. A
        /// null DTO yields no entries, so the rows are cleared.
        /// </summary>
        private async Task LoadAndSaveClosedDaysOverviewData(Task<GetClosedDaysDTO> closedDaysOverviewTask)
        {
            if (closedDaysOverviewTask == null)
            {
                return;
            }

            var dto = await closedDaysOverviewTask;

            var closedDaysDtosTemp = new List<ClosedDaysDTO>();
            
            foreach (InstitutionClosedDaysDTO institutionClosedDaysDto in dto?.InstitutionClosedDays.Where(x => x.InstitutionCode == _institutionCode) ?? new List<InstitutionClosedDaysDTO>())
            {
                closedDaysDtosTemp.AddRange(institutionClosedDaysDto.ClosedDaysOverview.ClosedDays);
            }
            
            // Keeps the first day per Id in encounter order: Ids 3, 5, 3 become 3, 5.
            closedDaysDtosTemp = closedDaysDtosTemp.GroupBy(x => x.Id).Select(x => x.FirstOrDefault()).ToList();
            
            // Cleared only after the new data is gathered, so an empty result leaves an already
            // added section with zero rows.
            _closedDaysContentCells.Clear();
            
            if (closedDaysDtosTemp.Any())
            {
                foreach (ClosedDaysDTO closedDaysDto in closedDaysDtosTemp)
                {
                    _closedDaysContentCells.Add(OpeningHoursAndClosedDaysContentCellViewModel.ForClosedDayCell(closedDaysDto, _domainService));   
                }
                
                if (_closedDaysContentCells.Any() && !_currentSections.Contains(OpeningHoursAndClosedDaysCellEnum.ClosedDaysSection))
                {
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.ClosedDaysSection);
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.EmptyCell);
                }
            }
        }

        /// <summary>
        /// A null task or null DTO returns with the current rows and sections unchanged. A DTO with
        /// no institution entries produces five Monday to Friday placeholder rows. Otherwise the
        /// old rows are cleared and rebuilt from the first entry whose code matches, one row per
        /// opening-hours item.
        /// </summary>
        private async Task LoadAndSaveGeneralOpeningHoursData(Task<GetGeneralOpeningHoursDto> generalOpeningHoursTask)
        {
            if (generalOpeningHoursTask != null)
            {
                GetGeneralOpeningHoursDto? dto = await generalOpeningHoursTask;

                if (dto == null)
                {
                    return;
                }

                if (dto.InstitutionOpeningHours.Any())
                {
                    InstitutionOpeningHours? openingHours =
                        dto.InstitutionOpeningHours.FirstOrDefault(x => x.InstitutionCode == _institutionCode);
                
                    _generalOpeningHoursContentCells.Clear();
                    foreach (OpeningHours openingHour in openingHours.OpeningHours)
                    {
                        _generalOpeningHoursContentCells.Add(OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(openingHour.DayOfWeek, openingHour.OpenTime, openingHour.CloseTime, _domainService));
                    }
                }
                else
                {
                    InitializeNotFilledOutGeneralOpeningHours();
                }
                
                if (_generalOpeningHoursContentCells.Any() && !_currentSections.Contains(OpeningHoursAndClosedDaysCellEnum.GeneralOpeningHoursSection))
                {
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.GeneralOpeningHoursSection);   
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.EmptyCell);
                }
            }
        }
        
        /// <summary>
        /// Replaces the list with a new instance holding five weekday rows, Monday to Friday, each
        /// with empty open and close times.
        /// </summary>
        private void InitializeNotFilledOutGeneralOpeningHours()
        {
            _generalOpeningHoursContentCells = new List<OpeningHoursAndClosedDaysContentCellViewModel>()
            {
                OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(PresenceDayOfWeek.Monday, string.Empty, string.Empty, _domainService),
                OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(PresenceDayOfWeek.Tuesday, string.Empty, string.Empty, _domainService),
                OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(PresenceDayOfWeek.Wednesday, string.Empty, string.Empty, _domainService),
                OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(PresenceDayOfWeek.Thursday, string.Empty, string.Empty, _domainService),
                OpeningHoursAndClosedDaysContentCellViewModel.ForGeneralOpeningHourCell(PresenceDayOfWeek.Friday, string.Empty, string.Empty, _domainService)
            };
        }

        /// <summary>
        /// Takes the first entry whose code equals the institution code and makes one row per
        /// specific opening hour.
        /// </summary>
        private async Task LoadAndSaveSpecialOpeningHourOverviewData(Task<GetSpecificOpeningHourOverviewDto>? specialOpeningHourOverviewTask)
        {
            if (specialOpeningHourOverviewTask != null)
            {
                GetSpecificOpeningHourOverviewDto? dto = await specialOpeningHourOverviewTask;
                
                SpecificOpeningHourWithInstitutionDto? specificOpeningHour =
                    dto?.SpecificOpeningHoursWithInstitutions.FirstOrDefault(
                        x => x.InstitutionCode.Equals(_institutionCode));
                
                // Cleared before the null check, so a missing DTO or no matching institution
                // leaves zero rows. A null task skips all of this and keeps the previous rows.
                _specificOpeningHoursContentCells.Clear();

                if (specificOpeningHour == null)
                {
                    return;
                }
                
                foreach (SpecificOpeningHourDto specificOpeningHourDto in specificOpeningHour.SpecificOpeningHours)
                {
                    _specificOpeningHoursContentCells.Add(OpeningHoursAndClosedDaysContentCellViewModel.ForSpecialOpeningHourCell(specificOpeningHourDto, _domainService));
                }
                
                if (_specificOpeningHoursContentCells.Any() && !_currentSections.Contains(OpeningHoursAndClosedDaysCellEnum.OpeningHoursForSpecificDaysSection))
                {
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.OpeningHoursForSpecificDaysSection);
                    _currentSections.Add(OpeningHoursAndClosedDaysCellEnum.EmptyCell);
                }
            }
        }

        /// <summary>
        /// One table section per entry in _currentSections, spacers included.
        /// </summary>
        public int GetSectionCount()
        {
            return _currentSections.Count;
        }

        /// <summary>
        /// Row count for a section index. An index at or past the end, a spacer, or an Unknown kind
        /// gives 0.
        /// </summary>
        public int GetCellCount(int section)
        {
            if (_currentSections.Count <= section)
            {
                return 0;
            }
            
            switch (_currentSections[section])
            {
                case OpeningHoursAndClosedDaysCellEnum.OpeningHoursForSpecificDaysSection:
                    return _specificOpeningHoursContentCells.Count;
                case OpeningHoursAndClosedDaysCellEnum.GeneralOpeningHoursSection:
                    return _generalOpeningHoursContentCells.Count;
                case OpeningHoursAndClosedDaysCellEnum.ClosedDaysSection:
                    return _closedDaysContentCells.Count;
                case OpeningHoursAndClosedDaysCellEnum.EmptyCell:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Binds one row to the view model for that section and row. Row must be below GetCellCount
        /// for the same section, since the lists are indexed directly. Spacer sections and
        /// out-of-range section indexes do nothing.
        /// </summary>
        public void SetContentCellData(int section, int row, OpeningHoursAndClosedDaysContentCellViewInterface cellViewInterface)
        {
            if (_currentSections.Count <= section)
            {
                return;
            }

            switch (_currentSections[section])
            {
                case OpeningHoursAndClosedDaysCellEnum.OpeningHoursForSpecificDaysSection:
                    _specificOpeningHoursContentCells[row].CellCreated(cellViewInterface);
                    break;
                case OpeningHoursAndClosedDaysCellEnum.GeneralOpeningHoursSection:
                    _generalOpeningHoursContentCells[row].CellCreated(cellViewInterface);
                    break;
                case OpeningHoursAndClosedDaysCellEnum.ClosedDaysSection:
                    _closedDaysContentCells[row].CellCreated(cellViewInterface);
                    break;
            }
        }

        /// <summary>
        /// Maps a section index to its kind for choosing a header; an out-of-range index gives
        /// Unknown.
        /// </summary>
        public OpeningHoursAndClosedDaysCellEnum GetHeaderType(int section)
        {
            if (_currentSections.Count <= section)
            {
                return OpeningHoursAndClosedDaysCellEnum.Unknown;
            }

            return _currentSections[section];
        }

        /// <summary>
        /// Fills a header from its kind. EmptyCell gets a header with an empty title, and Unknown
        /// leaves the header as it is.
        /// </summary>
        public void SetHeaderCellData(OpeningHoursAndClosedDaysCellEnum headerType, OpeningHoursAndClosedDaysHeaderCellViewInterface headerCell)
        {
            switch (headerType)
            {
                case OpeningHoursAndClosedDaysCellEnum.OpeningHoursForSpecificDaysSection:
                    _specialOpeningHourHeaderViewModel.CellCreated(headerCell);
                    break;
                case OpeningHoursAndClosedDaysCellEnum.GeneralOpeningHoursSection:
                    _generalOpeningHoursHeaderViewModel.CellCreated(headerCell);
                    break;
                case OpeningHoursAndClosedDaysCellEnum.ClosedDaysSection:
                    _closedDaysHeaderViewModel.CellCreated(headerCell);
                    break;
                case OpeningHoursAndClosedDaysCellEnum.EmptyCell:
                    _emptyHeaderViewModel.CellCreated(headerCell);
                    break;
            }
        }
    }
}
