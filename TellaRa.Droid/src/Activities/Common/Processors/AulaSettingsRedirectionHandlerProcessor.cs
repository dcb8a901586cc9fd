/*
 * On the first resume of a host implementing IAulaSettingsRedirectionHandler, reads the stored
 * front-page setting and asks the host to redirect to it; later resumes do nothing. The setting
 * comes from the ISQLiteAppSettingManager resolved through the service locator.
 */
using Activity = Android.App.Activity;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Enums.App;
using TellaRa.SQLiteData.Interfaces;

namespace TellaRa.Droid.Activities.Common.Processors
{
	public class AulaSettingsRedirectionHandlerProcessor : AulaBaseFeatureProcessor
	{
		/// <summary>
		/// True until the first OnResume finishes; each new processor instance starts over.
		/// </summary>
		private bool _firstShowing = true;
		public AulaSettingsRedirectionHandlerProcessor(Activity activity) : base(activity)
		{
		}

		public AulaSettingsRedirectionHandlerProcessor(Fragment fragment) : base(fragment)
		{
		}

		public AulaSettingsRedirectionHandlerProcessor(ListFragment fragment) : base(fragment)
		{
		}

		public override bool IsResponsible()
		{
			if (Fragment != null)
			{
				return Fragment is IAulaSettingsRedirectionHandler;
			}

			if (Activity != null)
			{
				return Activity is IAulaSettingsRedirectionHandler;
			}

			return ListFragment is IAulaSettingsRedirectionHandler;
		}

		public override void OnResume()
		{
			// The cast runs on every resume, so it throws whenever the host lacks the interface,
			// even after the first showing.
			var controller = (IAulaSettingsRedirectionHandler)Context;

			if (_firstShowing)
			{
				FrontPageSettingConfigurationEnum? redirectionConfiguration = CommonServiceLocator.ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>().GetAppFrontPageConfiguration();
				// With no stored setting there is no redirect, yet the first showing is still used
				// up below.
				if (redirectionConfiguration.HasValue)
				{
					controller.RedirectByAppSetting(redirectionConfiguration.Value);
				}
			}

			if (_firstShowing)
			{
				_firstShowing = false;
			}
		}
	}
}
