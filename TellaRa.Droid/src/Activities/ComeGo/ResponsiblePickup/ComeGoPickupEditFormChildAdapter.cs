/*
 * Feeds the edit form's child list, with one switch row per entry in Children. Flipping a switch
 * writes the new state back into that same entry's IsSelected, so the list the form reads on save
 * holds what the user picked.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using System.Collections.Generic;
using System.Linq;

using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

class ComeGoPickupEditFormChildAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// The form activity replaces this list after loading. ItemCount reads from it, so
    /// NotifyDataSetChanged has to follow any replacement.
    /// </summary>
    public List<CreatePickupResponsibleFormPageViewModel.PickupForChildViewModel> Children = new List<CreatePickupResponsibleFormPageViewModel.PickupForChildViewModel>();

    public ComeGoPickupEditFormChildAdapter()
    {
    }

    public override int ItemCount
    {
        get { return Children.Count; }
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        var vh = ((ComeGoPickupEditChildSwitchViewHolder)holder);
        vh.SetData(Children[position]);

        vh.ChildSwitch.CheckedChange += (o, e) =>
        {
            // Finds the entry by reference equality with the holder's current child. vh.Child must
            // still be an element of Children, because First throws when no element matches.
            Children.First(x => x == vh.Child).IsSelected = e.IsChecked;
        };
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.TimeTabsChildSundhedUgeplanRow, parent, false);
        return new ComeGoPickupEditChildSwitchViewHolder(view);
    }
}
