/*
 * Lists users to tag as rows with checkboxes. Each row is bound by position to an entry of
 * AllUsers, and checkbox changes are written straight back to that entry's IsSelected. Rows are
 * recycled: handlers are attached once when a row is inflated and read the holder's Position,
 * which GetView updates on every bind, so a reused row always writes to the user it currently
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.ViewModels.Gallery;
using View = Android.Views.View;

namespace TellaRa.Droid.Activities.Gallery.Adapters;

public class SelectUserToTagAdapter : BaseAdapter
{
    public List<UserToTagItemViewModel> AllUsers;

    public SelectUserToTagAdapter(List<UserToTagItemViewModel> allUsers)
    {
        AllUsers = allUsers;
    }

    public override int Count
    {
        get
        {
            // A null list gives an empty list view instead of an exception.
            if (AllUsers == null)
            {
                return 0;
            }

            return AllUsers.Count;
        }
    }

    public override Java.Lang.Object GetItem(int position)
    {
        return position;
    }

    public override long GetItemId(int position)
    {
        return position;
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        var view = convertView;
        if (view == null)
        {
            view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_select_user_to_tag, parent, false);
            var displayedText = view.FindViewById<TextView>(Resource.Id.tv_name_and_institution);
            AulaCheckbox checkboxItem = view.FindViewById<AulaCheckbox>(Resource.Id.cb_selected);
            var newHolder = new UserToTagViewHolder
            {
                DisplayedText = displayedText,
                CheckboxItem = checkboxItem
            };
            view.Tag = newHolder;

            // Both the row click and the checkbox's own change event write back. They use the
            // holder's Position and not the captured position, because the view may later be
            // rebound to another user.
            view.Click += (sender, e) =>
            {
                newHolder.CheckboxItem.IsSelected = !newHolder.CheckboxItem.IsSelected;
                AllUsers.ElementAt(newHolder.Position).IsSelected = newHolder.CheckboxItem.IsSelected;
            };

            newHolder.CheckboxItem.OnSelectedChanged += (isSelected) =>
            {
                AllUsers.ElementAt(newHolder.Position).IsSelected = isSelected;
            };
        }

        var holder = (UserToTagViewHolder)view.Tag;
        holder.Position = position;

        var data = AllUsers.ElementAt(position);
        holder.DisplayedText.Text = data?.DisplayText;
        // If this raises OnSelectedChanged, the handler writes the same value back to the same
        // user, because Position was updated before binding.
        holder.CheckboxItem.IsSelected = data.IsSelected;
        holder.CheckboxItem.Text = "";

        return view;
    }
}

public class UserToTagViewHolder : Java.Lang.Object
{
    public TextView DisplayedText { get; set; }
    public AulaCheckbox CheckboxItem { get; set; }
    public int Position { get; set; }
}
