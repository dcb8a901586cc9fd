/*
 * Supplies the event-type rows of the creation screen's list, one CheckboxViewHolder per entry in
 * the view model's EventTypeItems. The count and each row's data are read from the view model on
 * every call. The list therefore reflects that collection as it stands whenever RecyclerView asks.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
  public class CalendarSynchronisationCreationAdapter : RecyclerView.Adapter
  {
    List<EventType> eventTypes;
    List<CheckboxViewHolder> checkBoxes;

    bool isEditMode;
    TellaRa.Models.Calendar.CalendarSynchronisation.CalendarSynchronisationConfigurationItem feedConfiguration;

    private CalendarSynchronisationCreationViewModel _calendarSynchronisationCreationViewModel;

    public CalendarSynchronisationCreationAdapter(CalendarSynchronisationCreationViewModel viewModel)
    {
      _calendarSynchronisationCreationViewModel = viewModel;
    }

    public override int ItemCount => _calendarSynchronisationCreationViewModel.EventTypeItems.Count;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
      (holder as CheckboxViewHolder).SetData(_calendarSynchronisationCreationViewModel.EventTypeItems[position]);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
    {
      // attachToRoot is false because RecyclerView adds the row view to the parent itself; the
      // parent is passed only for layout parameters.
      return new CheckboxViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CalendarSynchronisationCreationItemLayout, parent, false));
    }

  }
}
