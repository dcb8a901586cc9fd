/*
 * Defines one member that redirects according to a front page setting configuration value.
 */
using Android.Content;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Enums.App;

namespace TellaRa.Droid.Activities.Common.Features
{
    public interface IAulaSettingsRedirectionHandler
    {
        public void RedirectByAppSetting(FrontPageSettingConfigurationEnum config);
    }
}
