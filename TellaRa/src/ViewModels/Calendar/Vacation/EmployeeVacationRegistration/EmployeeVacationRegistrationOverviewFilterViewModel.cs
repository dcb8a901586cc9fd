/*
 * Keeps the department and group filter for an employee vacation registration overview and turns
 * it into a filtering page and a summary text. SetupData must run first, because both the page and
 * the summary read Departments. SetPresenter must run before OnFinish, since OnFinish calls the
 * presenter. The filtering page uses this object as its delegate: OnFinish stores the returned
 * selection and notifies the presenter, and GetFilterText then reflects the new values.
 */
using System;
using System.Linq;
using TellaRa.Models.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using I18NPortable;
using TellaRa.Utils;

namespace TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration
{
    public class EmployeeVacationRegistrationOverviewFilterViewModel : IDepartmentAndGroupFilteringDelegate
    {
        #region static
        /// <summary>
        /// Translated once, when the type is initialized, and shared by all instances.
        /// </summary>
        static string ALL = "ALL".Translate();
        static string MORE = "MESSAGE_OTHERS".Translate();
        #endregion
        
        #region Declarations
        public PresenceFilterDepartmentModel[] Departments;
        /// <summary>
        /// Null means no department is selected; OnFinish maps a returned id of 0 to null.
        /// </summary>
        public long? SelectedDepartmentId;
        public long[] SelectedGroupIds =  Array.Empty<long>();
        
        private string _institutionCode;
        private IEmployeeVacationRegistrationOverviewFilterViewModel _presenter;
        #endregion

        public void SetupData(string institutionCode, 
            System.Collections.Generic.IEnumerable<PresenceFilterDepartmentModel> departments)
        {
            _institutionCode = institutionCode;
            Departments = departments.ToArray();
        }

        public void SetPresenter(IEmployeeVacationRegistrationOverviewFilterViewModel presenter)
        {
            _presenter = presenter;
        }

        public DepartmentAndGroupFilteringPageViewModel GetDepartmentAndGroupFilteringViewModel()
        {
            var config = new DepartmentAndGroupFilteringArguments();
            var convertedDepartments = Departments.Select(department => new FilteringDepartmentViewModel(_institutionCode, department)).ToList();
            
            // With two or more departments a synthetic all option goes first. Its main group has
            // Id 0, and its groups are the union of every department's groups, deduplicated by Id.
            // With a single department no such option is added.
            if (convertedDepartments.Count >= 2)
            {
                var allOption = new PresenceFilterDepartmentModel
                {
                    MainGroup = new Models.ProfileModels.MainGroup() { Name = ALL, Id = 0},
                    FilteringGroups = Departments.SelectMany(x=> x.FilteringGroups).DistinctByCustom(x=>x.Id).ToArray()
                };
                convertedDepartments.Insert(0, new FilteringDepartmentViewModel(_institutionCode, allOption));
            }

            var selectedDepartIdModel = SelectedDepartmentId;
            if (!selectedDepartIdModel.HasValue)
            {
                // Without a stored selection the first entry is preselected, which is the all
                // option when one was inserted; this needs at least one department.
                selectedDepartIdModel = convertedDepartments.First().DepartmentId;
            }
            config.Departments = convertedDepartments.ToArray();
            config.SelectedDepartmentId = selectedDepartIdModel.Value;
            config.SelectedGroupIds = SelectedGroupIds;

            return new DepartmentAndGroupFilteringPageViewModel(config, this);
        }
        
        /// <summary>
        /// Builds a summary in which each part is prefixed by a space. With nothing selected it is
        /// a space plus the all label; with a department and groups 3 and 5 both found, it is the
        /// department text, group 3's text, then " + 1 " and the others label.
        /// </summary>
        public string GetFilterText()
        {
            var text = string.Empty;
            
            if(!SelectedDepartmentId.HasValue 
               && SelectedGroupIds.Length == 0)
            {
                text +=" "+ ALL;
            }
            if (SelectedDepartmentId.HasValue)
            {
                // Single requires exactly one department with the selected Id.
                var selectedDepartment1 = Departments.Where(x =>x.Id == SelectedDepartmentId).Single();
                text +=" "+ selectedDepartment1.Text;
            }

            if(SelectedGroupIds.Length > 0)
            {
                // Groups are searched in every department and deduplicated by Id, so a group
                // listed under several departments is counted once.
                var selectedGroups = Departments
                    .SelectMany(x => x.FilteringGroups.Where(y => SelectedGroupIds.Contains(y.Id)))
                    .DistinctByCustom(x => x.Id).ToList();
                var selectedGroup1 = selectedGroups.First();
                text +=" "+ selectedGroup1.Text;
                if(selectedGroups.Count > 1)
                {
                    text +=$" + {selectedGroups.Count - 1} {MORE}";
                }
            }
            return text;
        }

        public void OnFinish(DepartmentAndGroupFilteringResult result)
        {
            this.SelectedDepartmentId = result.DepartmentId != 0 ? result.DepartmentId : null;
            this.SelectedGroupIds = result.GroupIds;
            _presenter.OnDepartmentAndGroupFilterChanged();
        }
    }
}
