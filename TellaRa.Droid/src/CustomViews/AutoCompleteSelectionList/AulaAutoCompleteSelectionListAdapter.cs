/*
 * Builds one row per selected item, inflating SelectedItemLayout into a new view holder without
 * attaching it to the parent.
 */
using Android.Views;
using TellaRa.Interfaces;

namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    class AulaAutoCompleteSelectionListAdapter<TData> : BaseAulaAutoCompleteSelectionListResultAdapter<TData>
    {
        public override BaseAulaAutoCompleteSelectionListResultViewHolder<TData> CreateView(ViewGroup parent, int viewType)
        {
            return new AulaAutoCompleteSelectionListViewHolder<TData>(
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SelectedItemLayout, parent, false));
        }

        /// <summary>
        /// The row count follows SelectedData, so an empty selection shows no rows.
        /// </summary>
        public override int ItemCount => SelectedData.Count;
    }
}
