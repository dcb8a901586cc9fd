using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Droid.Activities.Menu;
using TellaRa.Droid.DTOs;

namespace TellaRa.Droid.Views.MainPage;

/// <summary>
/// A bottom bar entry on the edit-shortcuts screen; it looks like the main page's tab.
/// </summary>
public class AulaBottomBarEditShortcutsItemView : AulaBottomNavigationItemView
{
    public AulaBottomBarEditShortcutsItemView(Context context) : this(context, null)
    {
    }

    public AulaBottomBarEditShortcutsItemView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }
}

/// <summary>
/// The bottom bar as the user is arranging it: one entry a slot, in the given order; a tapped
/// entry is handed to OnItemClicked with its slot index.
/// </summary>
public class AulaBottomBarEditShortcutsView : LinearLayout
{
    private Activity _activity;

    public BottomBarViewItemClicked OnItemClicked;

    public AulaBottomBarEditShortcutsView(Context context) : this(context, null)
    {
    }

    public AulaBottomBarEditShortcutsView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Orientation = Orientation.Horizontal;
    }

    /// <summary>
    /// Must be called before SetData: the entries are built with the activity as their context.
    /// </summary>
    public void SetInitialData(Activity activity)
    {
        _activity = activity;
    }

    public Task SetData(List<BottomNavigationItemDTO> items)
    {
        RemoveAllViews();
        for (var i = 0; i < items.Count; i++)
        {
            var index = i;
            var item = items[i];
            var itemView = new AulaBottomBarEditShortcutsItemView(_activity ?? Context)
            {
                LayoutParameters = new LayoutParams(0, LayoutParams.MatchParent, 1)
            };
            itemView.SetData(item);
            itemView.Click += async (_, _) => await (OnItemClicked?.Invoke(itemView, item, index) ?? Task.FromResult(false));
            AddView(itemView);
        }

        return Task.CompletedTask;
    }
}
