/*
 * Copies a location result's id, name and symbol into read-only properties, and keeps a settable
 * flag for whether the location can be edited.
 */
using TellaRa.DTOs.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList
{
	public class ComeGoLocationViewModel
	{
		public ComeGoLocationViewModel(ComeGoLocationResultModel comeGoLocationResultModel, bool editable)
		{
			Id = comeGoLocationResultModel.Id;
			LocationName = comeGoLocationResultModel.Name;
			Symbol = comeGoLocationResultModel.Symbol;
			Editable = editable;
		}

		public bool Editable { get; set; }
		public long Id { get; }
		public string LocationName { get; }
		public string Symbol { get; }
	}
}
