using Android.Content;
using Android.Views;
using Android.Widget;
using TellaRa.Interfaces;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.AutoComplete.Abstracts
{
	/// <summary>
	/// One suggestion row: its text and a check mark shown while the row's data is selected.
	/// </summary>
	public abstract class BaseAulaAutoCompleteCell : LinearLayout
	{
		protected abstract TextView TextView { get; }
		protected abstract ImageView CheckImage { get; }

		public IndexPath IndexPath { get; private set; }
		public object Data { get; private set; }

		protected BaseAulaAutoCompleteCell(Context context) : base(context)
		{
		}

		public virtual void UpdateRawData(string text, object data, IndexPath indexPath, bool isSelected)
		{
			IndexPath = indexPath;
			Data = data;
			TextView.Text = text;
			TextView.ContentDescription = text;
			CheckImage.Visibility = isSelected ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// The row text: a control's own text where it has one, else the data's string form.
		/// </summary>
		public static string TextOf(object data) => data is IControlWithText control ? control.Text : data?.ToString();
	}
}
