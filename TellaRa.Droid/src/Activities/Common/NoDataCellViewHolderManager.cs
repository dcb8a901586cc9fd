/*
 * Builds the placeholder row for empty RecyclerView lists and exposes its text view so callers can
 * set the message.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.Common
{
    public static class NoDataCellViewHolderManager
    {
        public static NoDataViewHolder CreateNoDataViewHolder(ViewGroup viewGroup)
        {
            // Inflated against the parent for layout parameters but not attached; the RecyclerView
            // attaches rows itself.
            var noDataView = LayoutInflater.From(viewGroup.Context).Inflate(Resource.Layout.NoData_Cell, viewGroup, false);
            return new NoDataViewHolder(noDataView);
        }
    }

    public class NoDataViewHolder : RecyclerView.ViewHolder
    {
        public NoDataViewHolder(View view) : base(view)
        {
            NoDataTextView = view.FindViewById<Android.Widget.TextView>(Resource.Id.noDataText);
        }

        public Android.Widget.TextView NoDataTextView { get; set; }
    }
}
