/*
 * Feeds leave types into the shared generic selection grid. BoundData fetches the array from the
 * owner's LeaveTypeData. The base-class overrides either index that array or forward selection to
 * LeaveTypeData. The array starts empty, so ItemCount is 0 until BoundData finishes.
 */
using System.Threading.Tasks;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LeaveSectionWrapper
{
    public class LeaveTypeSelectionAdapter : ComeGoGenericSelectionAdapter<ComeGoActivityEditFormPresenceStatusTypeViewModel>
    {
        private readonly LeaveSectionWrapper _owner;
	
        private ComeGoActivityEditFormPresenceStatusTypeViewModel[] _leaveTypeData = 
	        new ComeGoActivityEditFormPresenceStatusTypeViewModel[0];

        public LeaveTypeSelectionAdapter(LeaveSectionWrapper owner)
        {
	        _owner = owner;
        }

        protected override bool IsCellDataIsSelected(int position)
        {
			// The position must fall within the last loaded array; the selected state itself comes
			// from LeaveTypeData.
			return _owner.LeaveTypeData.IsSelected(_leaveTypeData[position]);
        }

        protected override ComeGoActivityEditFormSelectionCellData GetCellData(int indexPath)
        {
			return new ComeGoActivityEditFormSelectionCellData(_leaveTypeData[indexPath]);
        }

        /// <summary>
        /// Only the item's PresenceStatus is passed on; the returned task's bool comes from the
        /// data layer's update.
        /// </summary>
        protected override Task<bool> SetSelected(ComeGoActivityEditFormPresenceStatusTypeViewModel data)
        {
	        return _owner.LeaveTypeData.UpdateSelectedDataViaApi(data.PresenceStatus);
        }
        
        public override int ItemCount => _leaveTypeData.Length;

		public override async Task BoundData()
		{
			_leaveTypeData = await _owner.LeaveTypeData.GetSource();
		}
    }
}
