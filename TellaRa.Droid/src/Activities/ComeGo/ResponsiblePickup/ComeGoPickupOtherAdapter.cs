/*
 * Adapter for the other pickup people on a child's detail screen, showing each one with a delete
 * icon. The list is copied on construction, and the activity replaces it after loads and deletes.
 * A delete tap reports the id currently stored in the row's holder through OnDeleteItemClicked.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using System;
using System.Collections.Generic;
using System.Linq;

using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

class ComeGoPickupOtherAdapter : RecyclerView.Adapter
{
    public List<PresencePickupSuggestionViewModel> OtherContactPeople;

    public Action<long> OnDeleteItemClicked;

    public ComeGoPickupOtherAdapter(IEnumerable<PresencePickupSuggestionViewModel> otherContactPeople)
    {
        OtherContactPeople = otherContactPeople.ToList();
    }

    public override int ItemCount
    {
        get => OtherContactPeople.Count;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ((ComeGoPickupRelativeViewHolder)holder).SetData(OtherContactPeople[position].Name, OtherContactPeople[position].Id, true);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.hentningDetailContactRelativeRow, parent, false);
        var holder = new ComeGoPickupRelativeViewHolder(itemView);
        // Wired once per holder when it is created. Reading holder.Id at click time gives the id
        // of whichever item the recycled row is bound to now.
        holder.DeleteImage.Click += (o, e) =>
        {
            OnDeleteItemClicked?.Invoke(holder.Id);
        };
        return holder;
    }
}
