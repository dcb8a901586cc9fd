/*
 * Row holder for one child in the pickup edit form. It finds the name label and the switch once.
 * SetData shows a child's text and selected state and keeps that child, so the adapter's switch
 * handler can find the matching entry later.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.PickupResponsible;

namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

class ComeGoPickupEditChildSwitchViewHolder : RecyclerView.ViewHolder
{
    private TextView _childName;
    public Switch ChildSwitch;
    public CreatePickupResponsibleFormPageViewModel.PickupForChildViewModel Child;

    public ComeGoPickupEditChildSwitchViewHolder(View itemView)
    : base(itemView)
    {
        _childName = itemView.FindViewById<TextView>(Resource.Id.childSUGtext1);
        ChildSwitch = itemView.FindViewById<Switch>(Resource.Id.childSUGswitch);
    }

    public void SetData(CreatePickupResponsibleFormPageViewModel.PickupForChildViewModel child)
    {
        Child = child;
        _childName.Text = Child.Text;
        ChildSwitch.Checked = Child.IsSelected;
    }
}
