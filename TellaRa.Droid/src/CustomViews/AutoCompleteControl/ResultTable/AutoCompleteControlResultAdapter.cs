/*
 * RecyclerView adapter that lists the view model's OriginalSelectedData, while the delegate
 * creates and binds each row. It wires the clicks on each holder. Row and label clicks go to the
 * delegate's OnRowSelected. A delete click first asks the view model through ShouldRemoveSelf and
 * only then raises OnItemDeleteBtnClicked, so the actual removal is left to the subscribers.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
using TellaRa.Interfaces;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.ResultTable
{
	public class AutoCompleteControlResultAdapter : RecyclerView.Adapter
	{
		public event Action<IControlWithText> OnItemDeleteBtnClicked;
		public bool AllowToDelete { get; set; } = true;

		private AutoCompleteControlSelectionPageViewModel _dataModel;
		AutoCompleteControlResultTableDelegate _delegate;
		public AutoCompleteControlResultAdapter(AutoCompleteControlSelectionPageViewModel dataModel, AutoCompleteControlResultTableDelegate @delegate)
		{
			_dataModel = dataModel;
			_delegate = @delegate;
		}

		public sealed override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// The shared delegate's Removable is refreshed before every bind so BindView passes
			// the current AllowToDelete to the holder.
			_delegate.Removable = AllowToDelete;
			_delegate.BindView(holder, _dataModel.OriginalSelectedData[position]);
		}

		public sealed override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText> holder = _delegate.CreateView(parent, viewType);
			// The handlers are attached once per created holder and read holder.Data when clicked,
			// so a recycled holder acts on the item it currently shows.
			holder.DeleteContainerLayout.Click += (object sender, EventArgs args) => { OnCloseBtnClick(holder.Data); };
			holder.DeleteContainerLayout.ContentDescription = AutoCompleteControlSelectionPageViewModel.DeleteAccessbilityText;

			holder.ItemView.Click += (object sender, EventArgs e) => { OnRowSelected(holder.Data); };
			holder.TextView.Click += (object sender, EventArgs e) => { OnRowSelected(holder.Data); };

			// Delete visibility is set here only when a holder is created; after that,
			// AllowToDelete reaches holders only through the Removable flag passed in BindView.
			holder.DeleteContainerLayout.Visibility = AllowToDelete ? ViewStates.Visible : ViewStates.Gone;
			return holder;
		}

		void OnRowSelected(IControlWithText data)
		{
			_delegate.OnRowSelected(data);
		}

		private async void OnCloseBtnClick(IControlWithText obj)
		{
			// If the view model declines the removal, nothing is raised and the list stays as it
			// is.
			if (!await _dataModel.ShouldRemoveSelf(obj))
			{
				return;
			}

			OnItemDeleteBtnClicked?.Invoke(obj);
		}

		public override int ItemCount
		{
			// Positions passed to OnBindViewHolder index OriginalSelectedData directly, so this
			// count must follow that list.
			get { return _dataModel.OriginalSelectedData.Count; }
		}
	}
}
