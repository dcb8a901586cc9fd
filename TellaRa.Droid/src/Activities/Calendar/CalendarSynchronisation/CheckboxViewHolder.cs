/*
 * Binds one event-type checkbox row to its selection item and keeps the item's IsSelected in step
 * with taps on the checkbox.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
  public class CheckboxViewHolder : RecyclerView.ViewHolder
  {

    public AulaCheckbox Checkbox { get; private set; }

    public CheckboxViewHolder(View itemView) : base(itemView)
    {
      Checkbox = itemView.FindViewById<AulaCheckbox>(Resource.Id.checkbox);
    }

    public void SetData(CalendarSynchronizationConfigurationSelectionItem viewModel)
    {
      ViewModel = viewModel;

      Checkbox.IsSelected = viewModel.IsSelected;
      Checkbox.Text = viewModel.Text;

      // Removing the handler before adding it keeps a single subscription when RecyclerView
      // rebinds a recycled holder.
      Checkbox.OnSelectedChanged -= OnSelectedChanged;
      Checkbox.OnSelectedChanged += OnSelectedChanged;
    }

    void OnSelectedChanged(bool isselected)
    {
      // Flips the bound item's flag; the argument is not read.
      ViewModel.IsSelected = !ViewModel.IsSelected;
    }

    public CalendarSynchronizationConfigurationSelectionItem ViewModel { get; set; }
  }
}
