/*
 * Feeds out-of-school activity types into the generic selection grid. BoundData loads them from
 * the owner's OutOfSchoolTypeData into an array that starts empty. The base-class overrides read
 * cells and selected state from that array by position, and selection is sent back through the
 * same data object.
 */
using System.Threading.Tasks;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.OutOfSchoolSectionWrapper
{
    public class OutOfSchoolSelectionAdapter : 
        ComeGoGenericSelectionAdapter<ComeGoActivityEditFormPresenceStatusTypeViewModel>
    {
        private readonly OutOfSchoolSectionWrapper _owner;
	
        private ComeGoActivityEditFormPresenceStatusTypeViewModel[] _outOfSchoolsModels = 
	        new ComeGoActivityEditFormPresenceStatusTypeViewModel[0];

        public OutOfSchoolSelectionAdapter(OutOfSchoolSectionWrapper owner)
        {
	        _owner = owner;
        }

        protected override bool IsCellDataIsSelected(int position)
        {
			return _owner.OutOfSchoolTypeData.IsSelected(_outOfSchoolsModels[position]);
        }

        protected override ComeGoActivityEditFormSelectionCellData GetCellData(int indexPath)
        {
			return new ComeGoActivityEditFormSelectionCellData(_outOfSchoolsModels[indexPath]);
        }

        protected override Task<bool> SetSelected(ComeGoActivityEditFormPresenceStatusTypeViewModel data)
        {
			// Only the PresenceStatus of the tapped item is sent, and the data layer decides the
			// bool result.
			return _owner.OutOfSchoolTypeData.UpdateSelectedDataViaApi(data.PresenceStatus);
        }
        
        public override int ItemCount => _outOfSchoolsModels.Length;

		public override async Task BoundData()
		{
			_outOfSchoolsModels = await _owner.OutOfSchoolTypeData.GetSource();
		}
    }
}
