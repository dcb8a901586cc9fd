/*
 * Row holder for one filter option. It shows the option's text, also used as the accessibility
 * description, an arrow on the selected option, and a leading spacer whose width sets the indent.
 */
using Android.Views;
using Android.Widget;

using TellaRa.Droid.Utils;
using TellaRa.ViewModels;

using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData
{
    internal class ViewOtherMasterDataFilterViewHolder : ViewHolder
    {
        private TextView _titleLbl;
        private ImageView _imageView;
        private View _leadingView;
        public ISelection Data { get; set; }

        public ViewOtherMasterDataFilterViewHolder(View itemView) : base(itemView)
        {
            _titleLbl = itemView.FindViewById<TextView>(Resource.Id.contactListFilterCell_lblName);
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.contactListFilterCell_ivArrow);
            _leadingView = itemView.FindViewById<View>(Resource.Id.contactListFilterCell_ivSelectionLeadingView);
        }

        /// <summary>
        /// The data must also implement IControlWithText, or the casts throw; the stored Data is
        /// what the adapter's click handler passes on.
        /// </summary>
        public void BindData(ISelection data)
        {
            Data = data;
            _titleLbl.Text = ((TellaRa.Interfaces.IControlWithText)data).Text;
            _titleLbl.ContentDescription = ((TellaRa.Interfaces.IControlWithText)data).Text;
            // Invisible rather than Gone, so the arrow keeps its space in the row.
            _imageView.Visibility = data.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void SetIndent(int level = 1)
        {
            ViewGroup.LayoutParams itemLayoutParams = _leadingView.LayoutParameters;
            // The width is 20 dp per level, so level 1 gives 20 dp and level 2 gives 40 dp,
            // converted to pixels for the layout params.
            itemLayoutParams.Width = MeasureUnitUtils.ConvertDpToPixels(20 * level);
            _leadingView.LayoutParameters = itemLayoutParams;
        }
    }
}
