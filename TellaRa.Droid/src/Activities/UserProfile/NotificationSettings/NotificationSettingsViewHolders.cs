using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.RemotePushNotifications;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    /// <summary>
    /// A headline or sub-headline row: a text and, for sub-headlines, the module's icon. The
    /// top-level headline hides the icon.
    /// </summary>
    public class NotificationSettingsHeadlineViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextView { get; }
        public ImageView ImageView { get; }

        public NotificationSettingsHeadlineViewHolder(RelativeLayout itemView, bool isHeadline, bool isEditMode) : base(itemView)
        {
            TextView = itemView.FindViewById<TextView>(Resource.Id.text1);
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.imgIcon);
            ImageView.Visibility = isHeadline ? ViewStates.Gone : ViewStates.Visible;
            TextView.Enabled = isEditMode;
        }
    }

    /// <summary>
    /// The email address fields of the user's institution profiles, rebuilt on every bind so they
    /// follow the edit mode and the profiles of the view model.
    /// </summary>
    public class NotificationSettingsItemEmailViews : RecyclerView.ViewHolder
    {
        private readonly LinearLayout _container;

        public NotificationSettingsItemEmailViews(View itemView) : base(itemView)
        {
            _container = itemView.FindViewById<LinearLayout>(Resource.Id.content);
        }

        public void UpdateData(NotificationSettingsViewModel viewModel)
        {
            _container.RemoveAllViews();
            _container.AddView(NotificationSettingsUtil.CreateEmailTextFields(ItemView.Context, viewModel.InstitutionProfiles, viewModel.IsEditMode));
        }
    }

    /// <summary>
    /// One module in the list of modules whose notifications can be cleared: its name and a check
    /// box that toggles whether it is selected.
    /// </summary>
    public class ModuleViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _name;
        private readonly CheckBox _checkBox;
        private ClearNotificationModuleCellViewModel _module;
        private ClearNotificationsModulesAdapter _adapter;
        private int _position;

        public ModuleViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<TextView>(Resource.Id.tvName);
            _checkBox = itemView.FindViewById<CheckBox>(Resource.Id.checkbox);
            itemView.Click += (sender, e) =>
            {
                _module?.ToggleSelected();
                _adapter?.NotifyItemChanged(_position);
            };
        }

        public void SetData(ClearNotificationsModulesAdapter adapter, ClearNotificationModuleCellViewModel module, int position)
        {
            _adapter = adapter;
            _module = module;
            _position = position;
            _name.Text = module.Name;
            _checkBox.Checked = module.Selected;
            ItemView.ContentDescription = module.Name;
        }
    }
}
