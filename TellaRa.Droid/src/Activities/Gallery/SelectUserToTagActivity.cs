/*
 * Offers a multi-select list of users to tag and returns the checked ones to the calling activity.
 * BindViews looks up the views, wires the Save button and sets a SelectUserToTagAdapter over
 * _allUsers, and then CreateToolbar installs the toolbar as the action bar. Tapping Save collects
 * the users flagged IsSelected from the adapter and finishes with an Ok result that carries them.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Droid.Activities.Gallery.Adapters;

namespace TellaRa.Droid.Activities.Gallery
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Exported = false)]
    public class SelectUserToTagActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Intent extra key for the selected users. The caller reads the JSON string stored under
        /// this key from the result Intent.
        /// </summary>
        public const string SelectedUsersExtra = "SelectedUsers";
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvToolbarTitle;
        private ProgressBar _progressBar;
        private Button _btnToolbarSave;

        /// <summary>
        /// Passed to the adapter when it is built. The Save handler reads the adapter's AllUsers
        /// rather than this field.
        /// </summary>
        List<UserToTagItemViewModel> _allUsers = new List<UserToTagItemViewModel>();

        private SelectUserToTagAdapter _adapter;
        private ListView _listViewUsers;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }
            SetContentView(Resource.Layout.select_user_to_tag_layout);

            BindViews();
            CreateToolbar();
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Drawable.toolbar_secondary_border_with_right_rounded_corner);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        private void BindViews()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _tvToolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _btnToolbarSave = FindViewById<Button>(Resource.Id.toolbar_save);

            _btnToolbarSave.Text = UserToTagItemViewModel.SaveButtonText;
            _btnToolbarSave.Click += OnToolbarSave_Click;

            _progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            _listViewUsers = FindViewById<ListView>(Resource.Id.list_view_users);
            // Multiple choice mode lets the list keep several rows checked at once.
            _listViewUsers.ChoiceMode = ChoiceMode.Multiple;
            _adapter = new SelectUserToTagAdapter(_allUsers);
            _listViewUsers.Adapter = _adapter;
        }

        private void OnToolbarSave_Click(object sender, EventArgs e)
        {
            // The checked users go back to the caller in the result Intent, as JSON.
            var selected = _adapter.AllUsers.Where(x => x.IsSelected).ToList();
            var intent = new Android.Content.Intent();
            // With nothing selected the list is empty and Json.NET writes it as "[]", so the
            // caller still gets an Ok result holding an empty array.
            intent.PutExtra(SelectedUsersExtra, Newtonsoft.Json.JsonConvert.SerializeObject(selected));
            // SetResult has to come before Finish for the caller to receive this Intent and the Ok
            // code.
            SetResult(Android.App.Result.Ok, intent);
            Finish();
        }
    }
}
