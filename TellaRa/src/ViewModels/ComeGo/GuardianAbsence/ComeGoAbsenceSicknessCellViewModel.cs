/*
 * Backs one toggle cell on the guardian absence page that marks a single child as sick or present.
 * CellCreated fills the cell from the child's configuration and registers this view model with it.
 * CellClicked then sends the new status to the server and either stores it on the child
 * configuration or flips the cell back. CellCreated must run before CellClicked, because the
 * failure path writes to the stored cell interface.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;
using TellaRa.ServiceManagers;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
	public class ComeGoAbsenceSicknessCellViewModel : ComeGoAbsenceBaseCellViewModel
	{
		private readonly ComeGoConfigurationChildViewModel _childConfigurationViewModel;
		private readonly ComeGoAbsencePageViewInterface _pageViewInterface;
		private readonly ComeGoServiceManager _comeGoServiceManager;
		private ComeGoAbsenceSicknessCellInterface _cellViewInterface;

		public ComeGoAbsenceSicknessCellViewModel(ComeGoConfigurationChildViewModel childConfigurationViewModel, ComeGoAbsencePageViewInterface pageViewInterface, ComeGoServiceManager comeGoServiceManager)
		{
			_comeGoServiceManager = comeGoServiceManager;
			_childConfigurationViewModel = childConfigurationViewModel;
			_pageViewInterface = pageViewInterface;
		}

		public void CellCreated(ComeGoAbsenceSicknessCellInterface cellViewInterface)
		{
			_cellViewInterface = cellViewInterface;
			// The cell starts checked only when the child's current state is Sick.
			_cellViewInterface.SetTextAndState(_childConfigurationViewModel.UniStudent.InstitutionProfileId, _childConfigurationViewModel.UniStudent.Name, _childConfigurationViewModel.UniStudent.Metadata, _childConfigurationViewModel.State == PresenceStatusEnum.Sick);
			_cellViewInterface.SetViewModel(this);
			// SetProfileImage is called only when the child has an image view model; otherwise the
			// cell is left without that call.
			if (_childConfigurationViewModel.UniStudent.ImageViewModel != null)
			{
				_cellViewInterface.SetProfileImage(_childConfigurationViewModel.UniStudent.ImageViewModel);
			}
		}

		public async Task CellClicked(bool currentState)
		{
			_pageViewInterface.StartLoading();

			// currentState is the cell's new checked value: true maps to Sick and false maps to
			// Present.
			PresenceStatusEnum childStatus = currentState ? PresenceStatusEnum.Sick : PresenceStatusEnum.Present;

			// The update is sent for this one child as a single-element id list, with the enum's
			// integer value as the status.
			var result = await _comeGoServiceManager.UpdateStatusByInstitutionProfileIds(new List<long> { _childConfigurationViewModel.UniStudentId }, (int)childStatus);

			// Revert selection if server update failed
			if (!result)
			{
				_cellViewInterface.SetState(!currentState);
			}
			else
			{
				// The state is stored only after the server accepts it, so on failure the child's
				// State still matches the reverted cell.
				_childConfigurationViewModel.State = childStatus;
			}

			_pageViewInterface.StopLoading();
		}
	}

	public interface ComeGoAbsenceSicknessCellInterface
    {
        void SetTextAndState(long institutionProfileId, string name, string metadata, bool state);

        void SetState(bool state);

        void SetViewModel(ComeGoAbsenceSicknessCellViewModel comeGoAbsenceSicknessCellViewModel);

		void SetProfileImage(ImageViewModel imageViewModel);
    }
}
