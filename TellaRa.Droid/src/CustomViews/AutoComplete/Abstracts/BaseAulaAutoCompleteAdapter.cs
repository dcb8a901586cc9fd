/*
 * Flattens a list of suggestion groups into one run of list positions: each group takes one header
 * position plus one per row, and IndexPathAt turns a position back into section and row for
 * GetItemViewType and GetView. Subclasses supply only the row cell, and the adapter builds the
 * headers itself. Click handlers are attached once per new cell, reused cells are refreshed on
 * every GetView, and selection marks come from SelectedDataFunc at bind time.
 */
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoComplete.Abstracts
{
	/// <summary>
	/// Dropdown adapter of an AulaAutoCompleteView: each group of Data is one section header
	/// followed by its rows. Tapping a row raises OnRowClicked; tapping a header raises
	/// OnSectionClicked, except in single selection, where a whole section cannot be picked.
	/// </summary>
	public abstract class BaseAulaAutoCompleteAdapter<TData> : BaseAdapter
	{
		private const int SectionViewType = 0;
		private const int RowViewType = 1;

		protected readonly AulaAutoCompleteView AutoCompleteView;

		public List<IAutoCompleteGroupData<TData>> Data { get; } = new List<IAutoCompleteGroupData<TData>>();
		public Func<IEnumerable<TData>> SelectedDataFunc { get; set; }
		public bool SingleSelection { get; set; }

		public event Action<IndexPath, TData> OnRowClicked;
		public event Action<int, IAutoCompleteGroupData<TData>> OnSectionClicked;

		protected BaseAulaAutoCompleteAdapter(AulaAutoCompleteView autoCompleteView)
		{
			AutoCompleteView = autoCompleteView;
		}

		protected abstract BaseAulaAutoCompleteCell CreateCellView(IndexPath indexPath, ViewGroup parent);

		/// <summary>
		/// A group with null Data counts as a header with no rows; e.g. groups of 2 and 3 rows give
		/// 3 + 4 = 7 positions.
		/// </summary>
		public override int Count => Data.Sum(group => 1 + (group.Data?.Count() ?? 0));

		public override int ViewTypeCount => 2;

		public override int GetItemViewType(int position) => IndexPathAt(position).Row < 0 ? SectionViewType : RowViewType;

		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		/// <summary>
		/// Maps a flat list position to its section and row; a section header has row -1.
		/// </summary>
		public IndexPath IndexPathAt(int position)
		{
			for (var section = 0; section < Data.Count; section++)
			{
				var rows = Data[section].Data?.Count() ?? 0;
				// Trace with groups of 2 and 3 rows: position 2 gives section 0, row 1; position 3
				// is reduced by 3 to 0, giving section 1's header; position 6 gives section 1, row
				// 2; position 7 or more throws.
				if (position <= rows)
				{
					return new IndexPath(section, position - 1);
				}
				position -= rows + 1;
			}
			throw new ArgumentOutOfRangeException(nameof(position));
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var indexPath = IndexPathAt(position);
			var group = Data[indexPath.Section];
			if (indexPath.Row < 0)
			{
				var sectionCell = convertView as AulaAutoCompleteSectionCell;
				if (sectionCell == null)
				{
					sectionCell = new AulaAutoCompleteSectionCell(parent.Context);
					sectionCell.OnSectionCellClicked += section =>
					{
						if (!SingleSelection && section < Data.Count)
						{
							OnSectionClicked?.Invoke(section, Data[section]);
						}
					};
				}
				sectionCell.Update(group.Name, indexPath.Section, group.Data?.Count() ?? 0, SingleSelection);
				return sectionCell;
			}

			var data = group.Data.ElementAt(indexPath.Row);
			var cell = convertView as BaseAulaAutoCompleteCell;
			if (cell == null)
			{
				cell = CreateCellView(indexPath, parent);
				// The handler reads the cell's current IndexPath and Data rather than captured
				// values, because a reused cell is rebound to other rows.
				cell.Click += (sender, args) => OnRowClicked?.Invoke(cell.IndexPath, (TData)cell.Data);
			}
			var isSelected = SelectedDataFunc?.Invoke()?.Contains(data) ?? false;
			cell.UpdateRawData(BaseAulaAutoCompleteCell.TextOf(data), data, indexPath, isSelected);
			return cell;
		}
	}
}
