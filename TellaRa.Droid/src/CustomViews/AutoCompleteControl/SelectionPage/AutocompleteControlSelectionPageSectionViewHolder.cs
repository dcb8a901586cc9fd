using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

/// <summary>
/// The header of a group on the selection page: its name, whether the whole group is chosen,
/// and the stripe that marks a group that can be chosen at once.
/// </summary>
public class AutocompleteControlSelectionPageSectionViewHolder : RecyclerView.ViewHolder
{
    private readonly TextView _textView;
    private readonly ImageView _checkImage;
    private readonly View _highLightStripe;

    public AutocompleteControlSelectionPageSectionViewHolder(View itemView) : base(itemView)
    {
        _textView = itemView.FindViewById<TextView>(Resource.Id.txtLabel);
        _checkImage = itemView.FindViewById<ImageView>(Resource.Id.imgCheckAll);
        _highLightStripe = itemView.FindViewById<View>(Resource.Id.View_Bottom_Divider);
    }

    public int Section { get; private set; }

    public bool IsSelected { get; private set; }

    public void Update(string sectionName, int section, bool isSelected, bool hideHighLightStripe)
    {
        Section = section;
        IsSelected = isSelected;
        _textView.Text = sectionName;
        _checkImage.SetImageResource(isSelected ? Resource.Drawable.icon_only_checked : Resource.Drawable.ic_uncheckbox);
        _checkImage.Visibility = hideHighLightStripe ? ViewStates.Gone : ViewStates.Visible;
        _highLightStripe.Visibility = hideHighLightStripe ? ViewStates.Gone : ViewStates.Visible;
        ItemView.Selected = isSelected;
        ItemView.ContentDescription = sectionName;
    }
}
