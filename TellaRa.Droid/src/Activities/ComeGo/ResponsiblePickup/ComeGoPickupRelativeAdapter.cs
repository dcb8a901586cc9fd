/*
 * Read-only adapter for the related people who may pick up a child. Each row shows the person's
 * pickup display name and keeps the id, with the delete icon hidden because SetData's
 * showDeleteButton defaults to false. The activity copies a new list into ContactPeople after each
 * load.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using System.Collections.Generic;
using System.Linq;

using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

class ComeGoPickupRelativeAdapter : RecyclerView.Adapter
{
    public List<PresenceRelatedPersonPickResponsibleViewModel> ContactPeople;

    public ComeGoPickupRelativeAdapter(IEnumerable<PresenceRelatedPersonPickResponsibleViewModel> contactPerson)
    {
        // ToList copies the sequence, so later changes in the view model's collection show only
        // after ContactPeople is replaced and the adapter is notified.
        ContactPeople = contactPerson.ToList();
    }

    public override int ItemCount
    {
        get => ContactPeople.Count;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ((ComeGoPickupRelativeViewHolder)holder).SetData(ContactPeople[position].GetPickupDisplayName(), ContactPeople[position].Id);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.hentningDetailContactRelativeRow, parent, false);
        return new ComeGoPickupRelativeViewHolder(itemView);
    }
}
