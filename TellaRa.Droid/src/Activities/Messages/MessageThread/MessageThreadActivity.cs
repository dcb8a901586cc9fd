/*
 * Shows one message thread. NewIntent puts the thread's view model in a static field. OnCreate
 * moves it into the instance, reads the primary-thread flag from the intent, and places a
 * MessageThreadFragment in the layout. Back presses go to OnBackButtonPressed, which lets the
 * fragment handle message editing and draft warnings before the activity closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Droid.Activities.Messages.MessageThread
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout,
        WindowSoftInputMode =SoftInput.AdjustResize, Exported = false)]
    public class MessageThreadActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Hands the view model from NewIntent to the next OnCreate, because it is not stored in
        /// the intent extras.
        /// </summary>
        private static ThreadSubscriptionInfoViewModel ThreadSubscriptionInfoViewModelStatic;
        private ThreadSubscriptionInfoViewModel _threadSubscriptionInfoViewModel;

        private MessageThreadFragment _messageThreadFragment;

        private AndroidKeyboardEventHelper _keyboardHelper;
        private BackButtonPressedHandler _backHandler;

        private Toolbar _toolbar;

        public bool IsPrimaryThread { get; set; }
        
        public static Intent NewIntent(Context activity, ThreadSubscriptionInfoViewModel threadSubscriptionInfo)
        {
            var intent = new Intent(activity, typeof(MessageThreadActivity));
            // Each call overwrites the value, so the activity created next picks up the most
            // recent one.
            ThreadSubscriptionInfoViewModelStatic = threadSubscriptionInfo;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the app state reports destroyed, setup stops here. The back handler and
            // fragment then stay null, and OnDestroy uses null-conditional calls for that reason.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }
            
            SetContentView(Resource.Layout.ActivityMessageThread);
            
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);
            
            _threadSubscriptionInfoViewModel = ThreadSubscriptionInfoViewModelStatic;
            // Cleared once it is taken, so a later instance cannot reuse a stale view model.
            ThreadSubscriptionInfoViewModelStatic = null;

            IsPrimaryThread = Intent.GetBooleanExtra("isPrimaryThread", false);
            
            LoadFragment();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            _keyboardHelper?.Unsubscribe();
            base.OnDestroy();
        }

        void LoadFragment()
        {
            _messageThreadFragment = MessageThreadFragment.NewInstance(_threadSubscriptionInfoViewModel);

            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.messageThreadFragment, _messageThreadFragment)
                .Commit();

            // This is set after Commit, which only schedules the transaction, so the flag is set
            // before the fragment is attached.
            _messageThreadFragment.IsPrimaryThread = IsPrimaryThread;
        }

        public async void OnBackButtonPressed()
        {
            // While a message is being edited, back leaves editing mode instead of the screen. If
            // there are changes, it first asks whether to discard them.
            if (_messageThreadFragment.MessageListViewModel.IsEditingMessage)
            {
                if (_messageThreadFragment.HasMessageBeenEdited())
                {
                    var canEditTheMessage = await _messageThreadFragment.MessageListViewModel.ShowIfCancelEditingMessageWillNotBeSavedWarning();
                    if (!canEditTheMessage)
                    {
                        return;
                    }
                }

                _messageThreadFragment.EndEditingMessage();
                return;
            }
            else if (!await _messageThreadFragment.ShowSavingDraftWarning())
            {
                return;
            }

            // Removing the callback first means the replayed back press reaches the default
            // handling and does not come back into this method.
            _backHandler?.Remove();
          
            OnBackPressedDispatcher.OnBackPressed();
        }
    }
}
