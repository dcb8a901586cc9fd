/*
 * Hosts a folder picker for messages, with a toolbar and a stack of fragments. A caller builds the
 * intent with NewIntent, which parks the view model and the chooser callback in static fields;
 * OnCreate then moves them into instance fields. The folder list fragment raises events that this
 * activity turns into toolbar state changes, an overlaid create or edit fragment, or a final
 * folder choice. The single toolbar button doubles as the edit toggle and as the create or save
 * action. UpdateToolbarUI redraws the toolbar for the default, create or edit state, and back
 * presses pop the overlay before leaving.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels.Message;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message.MessageFolders;
using I18NPortable;

using static AndroidX.Fragment.App.FragmentManager;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    /// <summary>
    /// The listed configuration changes are handled in place, so rotation or keyboard changes keep
    /// the instance and its static handoff intact.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]

    public class MessageFolderActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Every toolbar click and fragment create or edit request is run through this one helper.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        /// <summary>
        /// Callback through which the picked folder is handed back to the caller that started this
        /// activity.
        /// </summary>
        public interface IMessageFolderActivityDelegate
        {
            void OnFolderChosen(IMessageFolderListItem folder);
        }

        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private Button _btEditToolbar;

        private MessageFolderFragment _messageFolderFragment;

        private MessageFolderViewModel _messageFolderViewModel;

        private MessageCreateNewFolderFragment _messageCreateNewFolderFragment;
        private IMessageFolderActivityDelegate _delegate;


        /// <summary>
        /// Arbitrary distinct codes for the states handled by UpdateToolbarUI. Any other value
        /// there leaves both the title and the button text empty.
        /// </summary>
        private const int STATE_DEFAULT = 111;
        private const int STATE_CREATE = 112;
        private const int STATE_EDIT = 113;

        /// <summary>
        /// Handoff slots filled by NewIntent and read once by ParseRoutingData. Starting a second
        /// activity before the first reaches OnCreate overwrites the first caller's values.
        /// </summary>
        private static MessageFolderViewModel _staticModel;
        private static IMessageFolderActivityDelegate _delegateStatic;

        private BackButtonPressedHandler _backHandler;

        /// <summary>
        /// Intents cannot carry the view model or the delegate object, so both are stored
        /// statically. The caller must start the returned intent before calling NewIntent again.
        /// </summary>
        public static Intent NewIntent(Activity activity,
                                       MessageFolderViewModel folderViewModel,
                                       IMessageFolderActivityDelegate @delegate)
        {
            Intent intent = new(activity, typeof(MessageFolderActivity));
            _staticModel = folderViewModel;
            _delegateStatic = @delegate;
            return intent;
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the app is judged destroyed, setup stops right after the base call, so the view
            // fields below stay null.
            if(State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }
            // This must run before anything reads _delegate, and it must run only once, because it
            // clears the static slots it reads from.
            ParseRoutingData();
            SetContentView(Resource.Layout.ActivityMessageFolder);
            // The handler is built with OnBackButtonPressed and registered with the dispatcher.
            // OnDestroy removes it again so the activity is not held past its lifetime.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);
            CreateToolbar();
            CreateListener();
            LoadFragment();
            Utils.Utils.SetVisibility(_btEditToolbar, true);
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        /// <summary>
        /// Copies the static handoff into this instance and nulls the statics, so a later launch
        /// cannot pick up a stale model or callback.
        /// </summary>
        private void ParseRoutingData()
        {
          _messageFolderViewModel = _staticModel;
          _staticModel = null;
          _delegate = _delegateStatic;
          _delegateStatic = null;
        }

        /// <summary>
        /// The support action bar's own title is turned off. Both the title and the button are
        /// custom views inside the toolbar layout, and UpdateToolbarUI rewrites them later.
        /// </summary>
        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.primary_color);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tvTitleToolbar);
            _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.btEditToolbar);
            _btEditToolbar.Text = "FOLDERS_EDIT_BUTTON".Translate();
            _tvTitleToolbar.Text = "MESSAGE_TOOLBAR_FOLDERS".Translate();
        }

        private void CreateListener()
        {
            // The keyboard is hidden first, so the create fragment's input does not stay open
            // while its save action runs.
            _btEditToolbar.Click += (s, e) => _stressClickHelper.Run(() =>
            {
                AndroidKeyboardUtils.HideKeyboard(this);
                ClickCreateAndEdit(s, e);
            });
        }

        /// <summary>
        /// The list fragment is added without a back stack entry. It stays at the bottom, and the
        /// create or edit fragment is stacked over it.
        /// </summary>
        private void LoadFragment()
        {
            _messageFolderFragment = MessageFolderFragment.NewInstance();
            _messageFolderFragment.CreateNewOrEditFolder += OnCreateNewOrEditFolder;
            _messageFolderFragment.BackToMain += OnBackToMain;
            SupportFragmentManager.BeginTransaction()
                                  .Add(Resource.Id.containerMessageFolderFragment, _messageFolderFragment)
                                  .Commit();
        }

        /// <summary>
        /// In edit mode the button is hidden here. LoadFragmentCreateOrEditFolder then switches the
        /// toolbar to the create look and shows the button again once its await completes.
        /// </summary>
        private void OnCreateNewOrEditFolder(bool isEdit, IMessageFolderListItem folder)
        {
            _stressClickHelper.Run(() =>
            {
                if(isEdit){
                    UpdateToolbarUI(STATE_EDIT);
                    Utils.Utils.SetVisibility(_btEditToolbar, false);
                }else{
                    UpdateToolbarUI(STATE_CREATE);
                }
                LoadFragmentCreateOrEditFolder(folder);
            });
        }

        /// <summary>
        /// async void, so callers do not wait for it. It loads a fresh view model, replacing the
        /// one passed in through NewIntent, before the overlay fragment exists. The overlay is put
        /// on the back stack, which makes BackStackEntryCount 1 while it is shown.
        /// </summary>
        private async void LoadFragmentCreateOrEditFolder(IMessageFolderListItem folder)
        {
            _messageFolderViewModel = new MessageFolderViewModel();
            await _messageFolderViewModel.LoadFolderOverviewPageList(true, false, false);
             _messageCreateNewFolderFragment = MessageCreateNewFolderFragment.NewInstance(folder);
            _messageCreateNewFolderFragment.CreateNewFolderSuccess += OnCreateNewFolderSuccess;
            _messageFolderFragment.View.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants; //Set MessageFolderFragment ImportantForAccessibility -> NO To prevent TalkBack(ITD-4347)
            SupportFragmentManager.BeginTransaction()
                                  .Add(Resource.Id.containerMessageFolderFragment, _messageCreateNewFolderFragment)
                                  .AddToBackStack(nameof(MessageCreateNewFolderFragment))
                                  .Commit();
            UpdateToolbarUI(STATE_CREATE);
            Utils.Utils.SetVisibility(_btEditToolbar, true);
        }

        /// <summary>
        /// The button's meaning depends on which fragment is visible. Over the create fragment it
        /// submits the new folder. Over the list it toggles edit mode.
        /// </summary>
        private async void ClickCreateAndEdit(object sender, EventArgs e)
        {
            if (_messageCreateNewFolderFragment is {IsVisible: true})
            {
                await _messageCreateNewFolderFragment.CreateNewFolder();
                return;
            }
            if (_messageFolderFragment is {IsVisible: true})
            {
                // GetScreenStatus is read before EditFolder toggles the flag. For example, when
                // not editing it returns true, so the toolbar becomes STATE_EDIT and EditFolder
                // then turns edit mode on.
                UpdateToolbarUI(_messageFolderFragment.GetScreenStatus() ? STATE_EDIT : STATE_DEFAULT);
                _messageFolderFragment.EditFolder();
            }
        }

        /// <summary>
        /// Runs when the create fragment reports success. It removes the overlay, pops its back
        /// stack entry and reloads the list with edit mode forced off, to match STATE_DEFAULT.
        /// </summary>
        private async void OnCreateNewFolderSuccess()
        {
            UpdateToolbarUI(STATE_DEFAULT);
            SupportFragmentManager.BeginTransaction()
                                  .Remove(_messageCreateNewFolderFragment)
                                  .Commit();
            SupportFragmentManager.PopBackStack();
            if(_messageFolderFragment is {IsVisible: true})
            {
                await _messageFolderFragment.ReloadListFolder(false);
            }
        }

        /// <summary>
        /// A count of 1 means the create or edit overlay is on top, so back only closes it.
        /// Otherwise the local handler is removed first, so the dispatcher does not route back into
        /// it and can fall through to its default handling.
        /// </summary>
        public override void OnBackPressed()
        {
            if(SupportFragmentManager.BackStackEntryCount == 1)
            {
                OnBackButtonPressed();
            }
            else
            {
                _backHandler?.Remove();
                OnBackPressedDispatcher.OnBackPressed();
            }

        }

        /// <summary>
        /// Closes the overlay and brings the toolbar back to the list's state. The list's IsEdit
        /// was recorded when the edit request was raised, so an edit session resumes in STATE_EDIT.
        /// </summary>
        private void OnBackButtonPressed()
        {
            SupportFragmentManager.PopBackStack();
            _messageFolderFragment.View.ImportantForAccessibility = ImportantForAccessibility.Yes; //Set MessageFolderFragment ImportantForAccessibility -> YES To the talkback returns focus to MessageFolderFragment(ITD-4347)
            UpdateToolbarUI(_messageFolderFragment.IsEdit ? STATE_EDIT : STATE_DEFAULT);
            _btEditToolbar.Visibility = ViewStates.Visible;
            if(_messageFolderFragment is { IsVisible: true })
            {
                _messageFolderFragment.ReloadScreenAfterCreate();
            }
        }

        /// <summary>
        /// Ends the picker. The chosen folder goes to the caller's delegate, if one was passed in,
        /// before the activity finishes.
        /// </summary>
        private void OnBackToMain(IMessageFolderListItem folder)
        {
            _delegate?.OnFolderChosen(folder);
            Finish();
        }

        private void UpdateToolbarUI(int state)
        {
            // Both layout rules are added to these params, but they are never attached to a view
            // in this method.
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            string title = string.Empty;
            string subTitle = string.Empty;

            bool isCreatingFolder = (state == STATE_CREATE);

            switch (state)
            {
                case STATE_DEFAULT:
                    _messageFolderFragment.View.ImportantForAccessibility = ImportantForAccessibility.Yes; //set ImportantForAccessibility -> YES To announce the message when the user opens the folder(ITD-4374)
                    SetStatusBarColorInEditOrCreateMode(false);
                    _toolbar.SetBackgroundResource(Resource.Color.primary_color);
                    layoutParams.AddRule(LayoutRules.CenterInParent);
                    title = "MESSAGE_TOOLBAR_FOLDERS".Translate();
                    subTitle = "FOLDERS_EDIT_BUTTON".Translate();
                    _tvTitleToolbar.SetTextColor(Color.White);
                    _btEditToolbar.SetCompoundDrawablesWithIntrinsicBounds(Resource.Mipmap.editMessageFolder, 0, 0, 0);
                    _btEditToolbar.Gravity = GravityFlags.CenterVertical;
                    _btEditToolbar.SetBackgroundResource(Color.Transparent);
                    _btEditToolbar.SetTextColor(Color.White);
                    _btEditToolbar.SetAllCaps(false);
                    break;

                case STATE_CREATE:
                case STATE_EDIT:
                    SetStatusBarColorInEditOrCreateMode(true);
                    _toolbar.SetBackgroundResource(Resource.Color.color_white);
                    layoutParams.AddRule(LayoutRules.CenterVertical);
                    layoutParams.AddRule(LayoutRules.AlignParentLeft);
                    // Create mode takes its texts from CreateFolderPageViewModel constants. Edit
                    // mode uses translated keys, so the button reads as cancel.
                    title = isCreatingFolder ? CreateFolderPageViewModel.CREATE_FOLDER_TITLE : "EDIT_FOLDER_TITLE".Translate();
                    subTitle = isCreatingFolder ? CreateFolderPageViewModel.CREATE_FOLDER_CREATE_BUTTON : "EDIT_FOLDER_CANCEL_BUTTON".Translate();
                    _tvTitleToolbar.SetTextColor(new Color(Resources.GetColor(Resource.Color.primary_color, Theme)));
                    _btEditToolbar.Gravity = GravityFlags.Center;
                    _btEditToolbar.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
                    _btEditToolbar.SetBackgroundResource(Color.Transparent);
                    _btEditToolbar.SetTextColor(new Color(Resources.GetColor(Resource.Color.primary_color_ultralight, Theme)));
                    _btEditToolbar.SetAllCaps(true);
                    break;
            }
            _tvTitleToolbar.Text = title;
            _btEditToolbar.Text = subTitle;

            //Voice Over
            _btEditToolbar.ContentDescription = subTitle;
        }
        /// <summary>
        /// Status bar colouring needs API 21 or later. Older devices keep their default. With the
        /// light status bar flag set, the system draws dark icons, which suits the white bar used
        /// in edit or create mode.
        /// </summary>
        private void ChangeStatusBarColor(Color color, bool isStatusBarBackgroundDark)
        {
            if((int)Build.VERSION.SdkInt < 21) return;
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            int titleColor = (int)Resources.GetColor((int)color, Theme);
            Window.SetStatusBarColor(new Color(titleColor));
            Window.DecorView.SystemUiFlags = isStatusBarBackgroundDark ? SystemUiFlags.LightStatusBar : SystemUiFlags.Visible;
        }

        private void SetStatusBarColorInEditOrCreateMode(bool isInEditOrCreateMode)
        {
            ChangeStatusBarColor(isInEditOrCreateMode ? new Color(Resource.Color.color_white) : new Color(Resource.Color.primary_color), isInEditOrCreateMode); 
        }
    }
}
