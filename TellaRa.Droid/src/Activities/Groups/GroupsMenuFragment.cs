using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Models.Groups;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Groups;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace TellaRa.Droid.Activities.Groups
{
    /// <summary>
    /// The groups tab: the groups of the signed-in user; a tap opens the group's members.
    /// </summary>
    public class GroupsMenuFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_group_memberships_list, container, false);
            view.FindViewById(Resource.Id.progressbar).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.infoTopWarning).Visibility = ViewStates.Gone;
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            recyclerView.SetAdapter(new GroupsAdapter(GroupManager.Instance.Groups, OnGroupClicked));
            return view;
        }

        private void OnGroupClicked(Group group)
        {
            StartActivity(GroupMembershipActivity.NewIntent(Context, new GroupMembershipViewModel(group.Id)));
        }

        private class GroupsAdapter : RecyclerView.Adapter
        {
            private readonly List<Group> _groups;
            private readonly System.Action<Group> _onGroupClicked;

            public GroupsAdapter(List<Group> groups, System.Action<Group> onGroupClicked)
            {
                _groups = groups ?? new List<Group>();
                _onGroupClicked = onGroupClicked;
            }

            public override int ItemCount => _groups.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = new GroupViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_group_menu, parent, false));
                holder.ItemView.Click += (sender, e) =>
                {
                    if (holder.BindingAdapterPosition >= 0 && holder.BindingAdapterPosition < _groups.Count)
                        _onGroupClicked(_groups[holder.BindingAdapterPosition]);
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ((GroupViewHolder)holder).Name.Text = _groups[position].Name;
            }
        }

        private class GroupViewHolder : RecyclerView.ViewHolder
        {
            public TextView Name { get; }

            public GroupViewHolder(View itemView) : base(itemView)
            {
                Name = itemView.FindViewById<TextView>(Resource.Id.tvName);
            }
        }
    }
}
