/*
 * Keeps one selected department and a set of selected group ids for it, starting from the values
 * passed in. Group toggles and department changes update that state and then ask the presenter to
 * reload its list, so SetPresenter has to be called before either. Choosing a different department
 * drops all selected groups, and choosing the current one changes nothing. On back, the result,
 * including the selected department's institution code, goes to the delegate before the presenter
 * navigates back.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering
{
	public class DepartmentAndGroupFilteringArguments
	{
		public FilteringDepartmentViewModel[] Departments;
		public long SelectedDepartmentId { get; set; }
		public long[] SelectedGroupIds { get; set; }
	}

	public class DepartmentAndGroupFilteringPageViewModel
	{
		private long _selectedDepartmentId;
		/// <summary>
		/// A mutable copy of the incoming ids, so toggling does not touch the arguments' array.
		/// </summary>
		private readonly List<long> _selectedGroupIds;
		private readonly IDepartmentAndGroupFilteringDelegate _delegate;
		private IDepartmentAndGroupFilteringPagePresenter _presenter;
		private readonly DepartmentAndGroupFilteringArguments _arguments;

		public static string DEPARTMENT_TITLE_TEXT => "DEPARTMENT".Translate();
		public static string GROUP_TITLE_TEXT => "SEARCH_RECIPIENT_GROUP".Translate();
		public static string PAGE_TITLE => "COME_GO_DEPARTMENT_AND_GROUP_FILTERING_PAGE_TITLE".Translate();
		public static string PAGE_TITLE_DEPARTMENT => "COME_GO_DEPARTMENT_AND_GROUP_FILTERING_PAGE_TITLE_DEPARTMENT".Translate();
		public static string PAGE_TITLE_GROUP => "GROUPS_LABEL".Translate();

		public DepartmentAndGroupFilteringPageViewModel(DepartmentAndGroupFilteringArguments arguments, IDepartmentAndGroupFilteringDelegate @delegate)
		{
			_delegate = @delegate;
			_arguments = arguments;
			_selectedDepartmentId = arguments.SelectedDepartmentId;
			// ToList throws ArgumentNullException if SelectedGroupIds is null.
			_selectedGroupIds = arguments.SelectedGroupIds.ToList();
		}

		public void SetPresenter(IDepartmentAndGroupFilteringPagePresenter presenter)
		{
			_presenter = presenter;
		}

		public FilteringGroupViewModel[] GetFilteringGroupViewModel()
		{
			// Picks the department whose id equals the selection; with departments 3 and 7 and
			// selection 7 it returns the groups of 7, and with selection 9 an empty array.
			return _arguments?.Departments?.FirstOrDefault(x => x.DepartmentId == _selectedDepartmentId)?.Groups ?? new FilteringGroupViewModel[0];
		}

		public FilteringDepartmentViewModel[] GetFilterDepartmentViewModel()
		{
			return _arguments?.Departments ?? new FilteringDepartmentViewModel[0];
		}

		/// <summary>
		/// Adds the id when absent and removes it when present, so two toggles of the same id
		/// restore the prior set.
		/// </summary>
		public void ToggleSelectedGroup(long groupId)
		{
			if (IsGroupSelecting(groupId))
			{
				_selectedGroupIds.Remove(groupId);
			}
			else
			{
				_selectedGroupIds.Add(groupId);
			}

			_presenter.ReloadListView();
		}

		public void SelectDepartmentId(long departmentId)
		{
			if (IsDepartmentSelecting(departmentId))
			{
				return;
			}

			_selectedDepartmentId = departmentId;
			// Groups belong to one department, so the old group ids are cleared when the
			// department changes.
			_selectedGroupIds.Clear();

			_presenter.ReloadListView();
		}

		public bool IsDepartmentSelecting(long departmentId)
		{
			return _selectedDepartmentId == departmentId;
		}

		public bool IsGroupSelecting(long groupId)
		{
			return _selectedGroupIds.Contains(groupId);
		}

		/// <summary>
		/// Reports first, then navigates, so the delegate gets the result before the page leaves.
		/// </summary>
		public void BackButtonPressed()
		{
			_delegate?.OnFinish(GetResult());
			_presenter.NavigateBack();
		}

		private DepartmentAndGroupFilteringResult GetResult()
		{
			return new DepartmentAndGroupFilteringResult()
			{
				DepartmentId = _selectedDepartmentId,
				GroupIds = _selectedGroupIds.ToArray(),
				InstitutionCode = SelectedInstitutionCode
			};
		}

		private string SelectedInstitutionCode
		{
			get
			{
				// Null when there are no departments or the selected id matches no department.
				return _arguments?.Departments?.FirstOrDefault(x => x.DepartmentId == _selectedDepartmentId)?.InstitutionCode;
			}
		}
	}

	public class DepartmentAndGroupFilteringResult
	{
		public long DepartmentId;
		public long[] GroupIds;
		public string InstitutionCode;
	}
}
