/*
 * A read-only list adapter for status types. Each row shows the entry's text and a non-interactive
 * checkbox that is visible only when the entry is selected. Rows are recycled through convertView,
 * with an EventViewHolder stored in Tag to cache the view lookups. Item ids are simply positions.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Models.Common;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
	class ComeGoStatusPickerListAdapter : BaseAdapter<BaseActivityTypeViewModel>
	{
		List<BaseActivityTypeViewModel> _statusTypes;

		public ComeGoStatusPickerListAdapter(List<BaseActivityTypeViewModel> statusTypes)
		{
			_statusTypes = statusTypes;
		}

		public override int Count
		{
			get { return _statusTypes.Count; }
		}

		public override BaseActivityTypeViewModel this[int position]
		{
			get { return _statusTypes[position]; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled view keeps its holder, and every holder field is reassigned below, so no
			// state from the row's previous item carries over.
			var view = convertView;
			if (view == null)
			{
				view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_sub_page_event_register_checkbox, parent, false);

				var displayText = view.FindViewById<TextView>(Resource.Id.register_checkbox_text);
				var item = view.FindViewById<AulaCheckbox>(Resource.Id.acti_subpage_checkbox);
				view.Tag = new EventViewHolder()
				{
					DisplayText = displayText,
					Value = "",
					CheckboxItem = item
				};
			}

			var holder = (EventViewHolder)view.Tag;
			var itemToShow = _statusTypes[position];
			holder.DisplayText.Text = itemToShow?.Text;
			holder.DisplayText.ContentDescription = itemToShow?.Text;
			holder.CheckboxItem.IsSelected = itemToShow.IsSelected;
			// The checkbox only displays selection: it is disabled and not clickable, and it is
			// Invisible rather than Gone, which keeps rows the same width whether or not they are
			// selected.
			holder.CheckboxItem.Enable = false;
			holder.CheckboxItem.Text = "";
			holder.CheckboxItem.Clickable = false;
			holder.CheckboxItem.Visibility = itemToShow.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
			return view;
		}
	}
}
