/*
 * Base helper for the rows of selected results: it creates a row holder from a fixed layout and
 * binds each item's text and removable flag. Subclasses override the virtual members to change the
 * layout, the text, the row height or the handling of row clicks. The adapter sets Removable just
 * before each BindView.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
using TellaRa.Interfaces;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.ResultTable
{
	/// <summary>
	/// Delegate is the helper class for UI logic for the selected result of autcomplete control
	/// </summary>
	public class AutoCompleteControlResultTableDelegate
	{
		protected Context Context;

		public bool Removable { get; set; } = true;

		public AutoCompleteControlResultTableDelegate(Context context)
		{
			Context = context;
		}

		/// <summary>
		/// Does nothing by default; the adapter forwards both row and label clicks here.
		/// </summary>
		public virtual void OnRowSelected(IControlWithText controlWithText)
		{
		}

		public virtual float CellHeight
		{
			get { return 50; }
		}

		public virtual BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText> CreateView(ViewGroup parent, int viewType)
		{
			// Inflated with attachToRoot false because the RecyclerView attaches the row itself.
			return new AulaAutoCompleteSelectionListViewHolder<IControlWithText>(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CustomCell_AutoCompleteResult, parent, false));
		}

		public virtual void BindView(RecyclerView.ViewHolder holder, IControlWithText data)
		{
			// The text defaults to ToString(); search-recipient items show their ResultText
			// instead.
			var text = data.ToString();
			if (data is ISearchRecipientCellData searchRecipientCellData)
			{
				text = searchRecipientCellData.ResultText;
			}

			((BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText>)holder).BindData(data, text, Removable);
		}
	}
}
