using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Views.MainPage;

/// <summary>
/// One tab of the main page's bottom bar: the module's icon (tinted while selected), its name and
/// its badge count.
/// </summary>
public class AulaBottomNavigationItemView : LinearLayout
{
    private readonly ImageView _iconView;
    private readonly TextView _badgeView;
    private bool _isSelected;

    public AulaBottomNavigationItemView(Context context) : this(context, null)
    {
    }

    public AulaBottomNavigationItemView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Orientation = Orientation.Vertical;
        _iconView = new ImageView(context);
        _badgeView = new TextView(context);
        TextView = new TextView(context);
        AddView(_iconView);
        AddView(_badgeView);
        AddView(TextView);
    }

    public TextView TextView { get; }

    public BottomNavigationItemDTO ItemData { get; private set; }

    /// <summary>The module id of the tab.</summary>
    public string Type => ItemData?.Id;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            Selected = value;
            LoadIcon();
        }
    }

    public void SetData(BottomNavigationItemDTO item)
    {
        ItemData = item;
        _isSelected = item.IsSelected;
        Selected = item.IsSelected;
        TextView.Text = item.Name;
        ContentDescription = item.Name;
        _badgeView.Text = item.BadgeText;
        _badgeView.SetVisibility(!string.IsNullOrEmpty(item.BadgeText));
        LoadIcon();
    }

    private async void LoadIcon()
    {
        var item = ItemData;
        if (item == null)
            return;

        var drawable = await item.GetImage(Context, _isSelected);
        // A newer SetData may have replaced the item while the icon loaded.
        if (item == ItemData)
            _iconView.SetImageDrawable(drawable);
    }
}
