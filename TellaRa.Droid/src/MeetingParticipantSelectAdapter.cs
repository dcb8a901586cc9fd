/*
 * Shows participants grouped by timeslot response type in one RecyclerView list. Each dictionary
 * entry becomes a header row followed by one row per participant, in the dictionary's enumeration
 * order. GetItemViewType and OnBindViewHolder each walk the sections the same way to turn a flat
 * position into a section and entry, so the two walks must stay in step with each other and with
 * ItemCount. Taps on participant rows are passed on through OnResponseSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.Enums.Calendar;
using static TellaRa.Models.Calendar.Event.EventProfile;

public class MeetingParticipantSelectAdapter : RecyclerView.Adapter
{
    private enum ViewType
    {
        Header,
        Cell
    }
    
    private readonly Dictionary<TimeslotResponseType, List<EventProfileDetails>> _data;
    /// <summary>
    /// Raised with the row's response type and participant when a cell is tapped; it stays null
    /// until the owner assigns it, and clicks are then dropped.
    /// </summary>
    public Action<TimeslotResponseType, EventProfileDetails> OnResponseSelected;

    public MeetingParticipantSelectAdapter(Dictionary<TimeslotResponseType, List<EventProfileDetails>> data)
    {
        _data = data;
    }

    /// <summary>
    /// Each section counts one header plus its entries, and a null entry list counts as the header
    /// alone. For example, sections of 2 and 0 participants give (2+1)+(0+1) = 4 rows. A null
    /// dictionary gives 0.
    /// </summary>
    public override int ItemCount => _data?.Sum(section => (section.Value?.Count ?? 0) + 1) ?? 0;

    public override int GetItemViewType(int position)
    {
        var currentIndex = 0;

        // Sections of 2 and 1 participants map to positions 0 header, 1-2 cells, 3 header and 4
        // cell.
        foreach (var section in _data)
        {
            if (position == currentIndex)
            {
                return (int)ViewType.Header;
            }

            currentIndex++;

            for (var index = 0; index < section.Value.Count; index++)
            {
                if (position == currentIndex)
                {
                    return (int)ViewType.Cell;
                }

                currentIndex++;
            }
        }

        // A position past the last row falls through to the cell type.
        return (int)ViewType.Cell;
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var inflater = LayoutInflater.From(parent.Context);

        return viewType switch
        {
            (int)ViewType.Header => new MeetingParticipantSelectHeaderViewHolder(inflater?.Inflate(Resource.Layout.calendar_event_responses_participants_header_view, parent, false)),
            _ => new MeetingParticipantSelectCellViewHolder(inflater?.Inflate(Resource.Layout.calendar_event_responses_participants_cell_view, parent, false))
        };
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        var currentIndex = 0;

        foreach (var section in _data)
        {
            if (position == currentIndex)
            {
                // A holder of the wrong type for this position is left unbound.
                if (holder is not MeetingParticipantSelectHeaderViewHolder headerViewHolder)
                {
                    return;
                }

                headerViewHolder.BindData(section.Key);
                return;
            }

            currentIndex++;

            foreach (var eventProfileDetail in section.Value)
            {
                // Skips entries before the target position while still advancing the running index
                // past them.
                if (position != currentIndex)
                {
                    currentIndex++;
                    continue;
                }
                
                if (holder is not MeetingParticipantSelectCellViewHolder cellViewHolder)
                {
                    return;
                }
                
                cellViewHolder.BindData(section.Key, eventProfileDetail);
                // Removing before adding keeps a recycled holder at a single subscription, so one
                // tap does not raise OnResponseSelected once per earlier bind.
                cellViewHolder.OnItemClick -= OnItemViewOnClick;
                cellViewHolder.OnItemClick += OnItemViewOnClick;
                return;
            }
        }
    }
    
    private void OnItemViewOnClick(TimeslotResponseType responseType, EventProfileDetails profileDetails)
    {
        OnResponseSelected?.Invoke(responseType, profileDetails);
    }
}
