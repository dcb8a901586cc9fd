/*
 * Supplies locations to the generic selection grid. The array starts empty and is replaced by
 * BoundData from the owner's LocationData. The base-class overrides index this array by position,
 * and selection is delegated to LocationData.
 */
using System.Threading.Tasks;
using TellaRa.ViewModels.ComeGo.ActivityList;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LocationSectionWrapper
{
    public class LocationSelectionAdapter : ComeGoGenericSelectionAdapter<ComeGoLocationViewModel>
    {
        private readonly LocationSectionWrapper _owner;
	
        private ComeGoLocationViewModel[] _locations = new ComeGoLocationViewModel[0];

        public LocationSelectionAdapter(LocationSectionWrapper owner)
        {
	        _owner = owner;
        }

        protected override bool IsCellDataIsSelected(int position)
        {
			return _owner.LocationData.IsSelected(_locations[position]);
        }

        protected override ComeGoActivityEditFormSelectionCellData GetCellData(int indexPath)
        {
			return new ComeGoActivityEditFormSelectionCellData(_locations[indexPath]);
        }

        protected override Task<bool> SetSelected(ComeGoLocationViewModel data)
        {
			// Unlike the leave and out-of-school adapters, this passes the whole location view
			// model on, not a single field.
			return _owner.LocationData.UpdateSelectedLocationToApi(data);
        }

		public override int ItemCount => _locations.Length;

		public override async Task BoundData()
		{
			_locations = await _owner.LocationData.GetLocationSource();
		}
    }
}
