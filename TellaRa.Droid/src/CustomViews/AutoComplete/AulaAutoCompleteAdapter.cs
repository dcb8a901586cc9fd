/*
 * Supplies the concrete cell for the generic base adapter: each cell is an AulaAutoCompleteCell
 * built from the parent's context and given a white background.
 */
using Android.Views;
using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoComplete
{
	public class AulaAutoCompleteAdapter<TData> : BaseAulaAutoCompleteAdapter<TData>
	{
		public AulaAutoCompleteAdapter(AulaAutoCompleteView autoCompleteView) : base(autoCompleteView)
		{
		}

		protected override BaseAulaAutoCompleteCell CreateCellView(IndexPath indexPath, ViewGroup parent)
		{
			var cell = new AulaAutoCompleteCell(parent.Context);
			cell.SetBackgroundColor(Android.Graphics.Color.White);
			return cell;
		}
	}
}
