/*
 * Supplies the row layout for album tag search results. The adapter keeps the behaviour of its
 * recipient search base class and only replaces the view holder with
 * AlbumTagAutoCompleteViewHolder, which inflates item_album_tag_selection_result. The holder fills
 * the views the base class needs through overridden properties. On bind it also shows a profile
 * picture or initials when the item is a profile recipient.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Interfaces;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Gallery.Adapters;

public class TagEditAdapter : SearchRecipientAutoCompleteControlResultTableDelegate
{
    public TagEditAdapter(Context context) : base(context)
    {
    }

    public override BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText> CreateView(ViewGroup parent, int viewType)
    {
        return new AlbumTagAutoCompleteViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_album_tag_selection_result, parent, false));
    }
}

public class AlbumTagAutoCompleteViewHolder : BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText>
{
    public AulaImageAbbreviation ImageViewProfile;
    public override TextView TextView { get; protected set; }
    public override ImageView RemoveImageView { get; protected set; }
    public override RelativeLayout DeleteContainerLayout { get; protected set; }

    public AlbumTagAutoCompleteViewHolder(View itemView) : base(itemView)
    {
        InitViews();
    }

    private void InitViews()
    {
        ImageViewProfile = ItemView.FindViewById<AulaImageAbbreviation>(Resource.Id.imageView_profile);
        // These assignments fill the overridden properties that the base holder reads during
        // BindData, so they are set in the constructor before any bind.
        TextView = ItemView.FindViewById<TextView>(Resource.Id.textView);
        RemoveImageView = ItemView.FindViewById<ImageView>(Resource.Id.remove);
        DeleteContainerLayout = ItemView.FindViewById<RelativeLayout>(Resource.Id.delete_container);
    }

    public override void BindData(IControlWithText data, string text, bool removable)
    {
        base.BindData(data, text, removable);

        if (data is ProfileRecipientViewModel profileRecipient)
        {
            ImageViewProfile.SetProfileImageOrInitials(profileRecipient.GetProfileImageViewModel(), true);
        }

        // Runs after the base binding, so the row body does not take clicks.
        ItemView.Clickable = false;
    }
}
