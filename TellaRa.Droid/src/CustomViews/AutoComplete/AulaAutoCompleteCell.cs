/*
 * Cell for one autocomplete row: it inflates its layout into itself and hands the label and
 * check-mark views to the base class through the overridden properties. On each update the base
 * class fills the row first. Then, for a ResourceViewModel that has AdditionalEndText, the label
 * is recolored so that ending part shows the resource's availability.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Content;
using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;
using Android.Util;
using Java.Lang;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Locales;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.Resource;
using Exception = System.Exception;
using String = System.String;

namespace TellaRa.Droid.CustomViews.AutoComplete
{
	public class AulaAutoCompleteCell : BaseAulaAutoCompleteCell
	{
		protected override TextView TextView { get; }
		protected override ImageView CheckImage { get; }
		private readonly Context _context;

		public AulaAutoCompleteCell(Context context) : base(context)
		{
			// The layout is inflated into this view first, because the FindViewById calls below
			// search the inflated children and would find nothing before it.
			LayoutInflater.From(context).Inflate(Resource.Layout.CellViewAutocompleteControl, this);
			_context = context;
			TextView = FindViewById<TextView>(Resource.Id.txtLabel);
			CheckImage = FindViewById<ImageView>(Resource.Id.imgIsSelected);
		}

		public override void UpdateRawData(string text, object data, IndexPath indexPath, bool isSelected)
		{
			// The base runs first so the coloured TextFormatted set below replaces its plain text
			// instead of being overwritten by it.
			base.UpdateRawData(text, data, indexPath, isSelected);
			if (data is ResourceViewModel resourceViewModel && !String.IsNullOrEmpty(resourceViewModel.AdditionalEndText))
			{
				// Blue marks a partially available resource and red any other; other data types
				// keep the base text unchanged.
				var textColorResourceId = resourceViewModel.IsPartiallyAvailable ? Resource.Color.Blue : Resource.Color.Red;
				TextView.TextFormatted = text.PartialColorText(resourceViewModel.AdditionalEndText, new Color(ContextCompat.GetColor(_context, textColorResourceId)));
			}
}

	}
}
