/*
 * Shows a list of file actions as an Android popup menu anchored to CallerView. Actions are
 * collected with AddAction or AddActions. ShowActionSheet then builds a new menu from them, maps
 * each tapped item back to its action by position, and shows the menu on the main thread.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.AulaFileActionSheet;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.Attachment;

public class AndroidAulaActionSheet
{
    public Android.Widget.PopupMenu _menu;

    public View CallerView { get; set; }

    public List<IAulaFileAction> AulaActions { get; set; } = new();

    public void AddAction(IAulaFileAction aulaAction)
    {
        AulaActions.Add(aulaAction);
    }

    internal void AddActions(List<AulaFileAction> actions)
    {
        AulaActions.AddRange(actions);
    }

    public void ShowActionSheet()
    {
        _menu = new PopupMenu(CallerView.Context, CallerView);

        // Item ids and order start at 1, so the click handler subtracts 1. For example, the third
        // action gets id 3 and is read from index 2.
        int i = 1;
        foreach (var action in AulaActions)
        {
            _menu.Menu.Add(0, i, i, action.Title);
            i++;
        }

        _menu.MenuItemClick += (sender, e) =>
        {
            var itemId = e.Item.ItemId;
            var action = AulaActions.ElementAt(itemId - 1);
            action.ActionHandler.Invoke(action.AulaMediaPicker);
        };

        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _menu?.Show();
        });
    }
}
