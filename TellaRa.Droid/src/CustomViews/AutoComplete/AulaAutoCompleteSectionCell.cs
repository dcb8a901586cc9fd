/*
 * Header row for one section of the autocomplete list. A click raises OnSectionCellClicked with
 * the section number that the last Update stored, and the check-all icon appears only where
 * selecting the whole section makes sense.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AutoComplete
{
	public class AulaAutoCompleteSectionCell : LinearLayout
	{
		public int Section { get; set; }
		protected TextView TextView { get; }
		protected ImageView CheckAllImage { get; }
        protected ViewGroup CheckLayout { get; set; }
        public event Action<int> OnSectionCellClicked;

		public AulaAutoCompleteSectionCell(Context context) : base(context)
		{
			LayoutInflater.From(context).Inflate(Resource.Layout.AulaAutoCompleteSectionCell, this);
			TextView = FindViewById<TextView>(Resource.Id.txtLabel);
			CheckAllImage = FindViewById<ImageView>(Resource.Id.imgCheckAll);
			// Section is read when the click happens, so a reused cell reports the section from
			// its latest Update call.
			Click += (object sender, EventArgs args) => { OnSectionCellClicked?.Invoke(Section); };

		}

		public void Update(string text, int section, int numberOfRows, bool singleSelection)
		{
			TextView.Text = text;
			TextView.ContentDescription = text;
            Section = section;
			// The icon is shown only for multi-selection with at least two rows; for example,
			// numberOfRows 1 or singleSelection true gives Gone.
			CheckAllImage.Visibility = !singleSelection && numberOfRows > 1
				? ViewStates.Visible
				: ViewStates.Gone;
		}
	}
}
