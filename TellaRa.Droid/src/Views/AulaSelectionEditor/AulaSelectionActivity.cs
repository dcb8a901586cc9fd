/*
 * Shows a full-screen, single-choice list of grouped selections and hands the chosen item back
 * through callbacks. The caller builds an arguments object and passes it to NewIntent, which parks
 * it in a static field; OnCreate takes it from there and clears the field. The adapter reads the
 * groups from Arguments whenever it renders and calls OnItemClicked when a row is tapped. The
 * before-select callback can reject a tap. The item-selected callback runs either at once or when
 * Save is pressed, depending on ActivateSaveButton, and then the activity finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels;
using I18NPortable;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    /// <summary>
    /// The listed configuration changes are handled without recreating the activity, so rotation or
    /// keyboard changes do not run OnCreate again, and OnCreate is where the static arguments are
    /// consumed. Exported = false limits launching to this app.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.ScreenLayout, Exported = false, Theme = "@style/AulaFormLightBackgroundAppCompatTheme")]
    public class AulaSelectionActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Everything the caller supplies for one launch of the activity. It travels through
        /// StaticArguments rather than through the intent.
        /// </summary>
        public class AulaSelectionActivityArguments
        {
            public OnItemSelectedDelegate OnItemSelected;
            public OnBeforeItemSelectedDelegate OnBeforeItemSelected;
            public String ToolbarTitle;
            /// <summary>
            /// Groups of items. A group is read both by enumeration (SelectMany, FirstOrDefault)
            /// and by index in the adapter, and with exactly one group no section header is shown.
            /// </summary>
            public List<SelectionTableDataGroup<ISelection>> Source = new List<SelectionTableDataGroup<ISelection>>();
            public String ContentDescription;
            public bool ActivateSaveButton;
            public bool ShouldHaveWhiteBackground;
        }

        /// <summary>
        /// Returning false rejects the tapped item: the current selection and the checked states
        /// stay as they were.
        /// </summary>
        public delegate Task<bool> OnBeforeItemSelectedDelegate(ISelection chosenItem);

        public delegate Task OnItemSelectedDelegate(ISelection chosenItem);

        private AulaSelectionAdapter _adapter;

        /// <summary>
        /// One-slot handoff from NewIntent to OnCreate. A second NewIntent before the first
        /// launch's OnCreate overwrites the first set of arguments.
        /// </summary>
        private static AulaSelectionActivityArguments StaticArguments;
        public AulaSelectionActivityArguments Arguments;
        private RecyclerView _selectionRecyclerView;
        private TextView _titleLabel;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private RelativeLayout _toolbarRightTitle;

        private ISelection _selectedItem;

        private bool _shouldHaveWhiteBackground = false;

        /// <summary>
        /// Stores the arguments statically instead of as extras, so they must stay in memory until
        /// OnCreate runs.
        /// </summary>
        public static Intent NewIntent(Context context, AulaSelectionActivityArguments arguments)
        {
            Intent intent = new Intent(context, typeof(AulaSelectionActivity));
            StaticArguments = arguments;

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            // Taking the arguments and then clearing the static field ties each set of arguments
            // to exactly one created activity.
            Arguments = StaticArguments;
            StaticArguments = null;

            SetContentView(Resource.Layout.AulaSelectionActivity);

            _selectionRecyclerView = FindViewById<RecyclerView>(Resource.Id.SelectionRecyclerView);

            _titleLabel = FindViewById<TextView>(Resource.Id.TitleLabel);
            _titleLabel.Text = Arguments?.ContentDescription;
            Utils.Utils.SetVisibility(_titleLabel, !string.IsNullOrEmpty(_titleLabel.Text));
            // The default result is the first item of the first group. For groups [[A, B], [C]] it
            // is A, so pressing Save without tapping returns A. An empty Source gives null.
            _selectedItem = Arguments?.Source?.FirstOrDefault()?.FirstOrDefault();
            _shouldHaveWhiteBackground = Arguments?.ShouldHaveWhiteBackground ?? false;

            SetupToolbar();

            _adapter = new AulaSelectionAdapter();
            _adapter.ShouldHaveWhiteBackground = _shouldHaveWhiteBackground;
            _adapter.SetData(this);
            _selectionRecyclerView?.SetAdapter(_adapter);

            var linearLayoutManager = new OutOfBoundCatchingLinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _selectionRecyclerView?.SetLayoutManager(linearLayoutManager);
        }

        private void SetupToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Toolbar);

            // The toolbar is shown only when a title was supplied. An empty string still counts as
            // a title.
            if (_toolbar != null)
                Utils.Utils.SetVisibility(_toolbar, Arguments.ToolbarTitle != null);

            _toolbar?.SetBackgroundResource(Resource.Color.aula_color_surface_primary);
            SetSupportActionBar(_toolbar);
            SupportActionBar?.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = _toolbar?.FindViewById(Resource.Id.TV_Title_Toolbar) as TextView;
            _tvTitleToolbar.Text = Arguments.ToolbarTitle;
            _tvTitleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aula_text_primary, Theme));

            _toolbarRightTitle = _toolbar?.FindViewById<RelativeLayout>(Resource.Id.RL_Toolbar_Right_Title);
            var titleTextView = _toolbarRightTitle?.FindViewById<TextView>(Resource.Id.TV_Toolbar_title);
            var iconImageView = _toolbarRightTitle?.FindViewById<ImageView>(Resource.Id.Image_Toolbar_Icon);

            titleTextView.Text = "BUTTON_SAVE".Translate();
            titleTextView.SetTextColor(Resources.GetColor(Resource.Color.aula_text_primary, Theme));
            iconImageView.Visibility = ViewStates.Gone;

            // Invisible rather than Gone keeps the button's space in the toolbar layout when
            // saving is not offered.
            _toolbarRightTitle.Visibility = Arguments.ActivateSaveButton? ViewStates.Visible : ViewStates.Invisible;
            _toolbarRightTitle.Click += (sender, e) => {
                SaveAndReturnSelection();
            };
        }

        /// <summary>
        /// Called by the adapter's row click handlers with the entity bound to the tapped row. It
        /// is async void, so it runs fire-and-forget on the click.
        /// </summary>
        public async void OnItemClicked(ISelection selectedItem)
        {
            bool selectedResult = true;

            if (Arguments?.OnBeforeItemSelected != null)
            {
                // If the callback hands back a null task, the tap is treated as rejected.
                selectedResult = await (Arguments?.OnBeforeItemSelected?.Invoke(selectedItem) ?? Task.FromResult(false));
            }
            
            if (selectedResult && Arguments != null)
            {
                _selectedItem = selectedItem;

                // Unchecks every currently selected item in every group so that only the tapped
                // item ends up checked. This keeps single-choice behaviour across sections.
                var selections = Arguments.Source.SelectMany(x => x).Where(x => x.IsSelected);
                foreach (var sel in selections)
                {
                    sel.IsSelected = false;
                }

                if( _selectedItem != null )
                    _selectedItem.IsSelected = true;
                _adapter.NotifyDataSetChanged();

                // Without a Save button, a tap is final: the selection is reported and the
                // activity closes right away.
                if(!Arguments.ActivateSaveButton)
                    await SaveAndReturnSelection();
            }
        }
        
        private async Task SaveAndReturnSelection()
        {
            // The callback is awaited before Finish, so the caller's handler has completed before
            // the activity closes.
            await (Arguments.OnItemSelected?.Invoke(_selectedItem) ?? Task.CompletedTask);
            Finish();
        }
    }
}
