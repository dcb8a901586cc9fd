/*
 * Row holder shared by both pickup lists. It shows a name and keeps the bound id for the delete
 * handler. It also toggles the delete icon and gives that icon a spoken label made of the delete
 * text followed by the name.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.PickupResponsible;

namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

class ComeGoPickupRelativeViewHolder : RecyclerView.ViewHolder
{
    private TextView _contactName;
    public ImageView DeleteImage;
    public long Id;

    public ComeGoPickupRelativeViewHolder(View itemView)
    : base(itemView)
    {
        _contactName = itemView.FindViewById<TextView>(Resource.Id.pickupContactName);
        DeleteImage = itemView.FindViewById<ImageView>(Resource.Id.deleteImage);
    }

    public void SetData(string name, long id, bool showDeleteButton = false)
    {
        _contactName.Text = name;
        Id = id;
        DeleteImage.SetVisibility(showDeleteButton);
        DeleteImage.ContentDescription = $"{PickupResponsibleListPageViewModel.ACCESSIBILITY_DELETE_BTN} {name}";
    }
}
