/*
 * Sends the user to a chosen app page, starting the app first when it is not running. Each public
 * GoTo method wraps one MainActivity page call in a lambda and passes it to GoToPage, which
 * decides when to run it. It runs at once if MainActivity.Instance exists and its bottom bar has
 * data. It runs after the login-finished signal if the instance exists but is not ready yet. When
 * there is no instance and the context is an Activity, it starts LauncherActivity, waits for the
 * same signal and then runs. Any exception inside GoToPage is caught and discarded, so a failed
 * navigation just does nothing.
 */
using Android.App;
using Android.Content;
using TellaRa.Droid.Activities.Login;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Interfaces;
using System;

namespace TellaRa.Droid.CrossPlatformServices.AndroidEmailNotificationsHandler
{
    [Activity(NoHistory = true)]
    public class AndroidEmailNotificationsHandler : Activity, IEmailNotificationsHandler
    {
        /// <summary>
        /// Runs navigationAction at most once. Nothing happens when login waiting returns false, or
        /// when there is no instance and the context is not an Activity.
        /// </summary>
        private async System.Threading.Tasks.Task GoToPage<T>(Action navigationAction, T context)
        {
            try
            {
                if (MainActivity.Instance is not null)
                {
                    // Bottom bar data is the readiness test here: when it is present the main UI
                    // is built and the page can be switched without waiting.
                    if (MainActivity.Instance.HasBottomBarAnyData)
                    {
                        navigationAction?.Invoke();
                        return;
                    }

                    //Make the view wait until login has finished 
                    bool loginAndInitialRenderingFinished = await LoginFinishedMessagingCenter.IsLoginAndInitialRenderingFinishedAsync(this);

                    if (loginAndInitialRenderingFinished)
                    {
                        navigationAction?.Invoke();
                        return;
                    }
                }
                //We need to start the app to navigate
                else
                {
                    // Starting LauncherActivity needs an Activity. Any other context type,
                    // including null, leaves the method without navigating.
                    if (context is Activity activity)
                    {
                        var newIntent = new Intent(activity, typeof(LauncherActivity));
                        activity.StartActivity(newIntent);
                        bool loginAndInitialRenderingFinished = await LoginFinishedMessagingCenter.IsLoginAndInitialRenderingFinishedAsync(this);

                        // The instance is checked again because it was null before the launch. The
                        // lambdas also use ?. so a still-null instance would be a no-op.
                        if (loginAndInitialRenderingFinished && MainActivity.Instance is not null)
                        {
                            navigationAction?.Invoke();
                        }
                    }
                }


            }
            catch { }
        }

        /// <summary>
        /// Every public method is async void, so callers cannot await the navigation. Each one
        /// differs only in which MainActivity page method its lambda calls.
        /// </summary>
        public async void GoToPosts<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToOverviewPage(), context);
        }

        public async void GoToCalendar<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToCalendarPage(), context);
        }

        public async void GoToMessages<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToMessagesPage(), context);
        }

        public async void GoToComeGo<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToComeGoPage(), context);
        }

        public async void GoToGallery<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToGalleryPage(), context);
        }

        public async void GoToContacts<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToContactsPage(), context);
        }

        public async void GoToFiles<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToFilesPage(), context);
        }
        
        public async void GoToGroups<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToGroupsPage(), context);
        }
        
        public async void GoToPersonalData<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToPersonalDataPage(), context);
        }

        public async void GoToNotificationSettings<T>(T context)
        {
            await GoToPage(navigationAction: () => MainActivity.Instance?.GoToNotificationSettingsPage(), context);
        }
    }
}
