/*
 * Sets the delegate access again each time a host implementing IResignDelegateAccess resumes. The
 * call goes through a HandlingStressClickHelper built with a two-second span, and
 * DelegateAccessManager.SetDelegate runs inside a lambda handed to the main thread.
 */
using System;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Activity = Android.App.Activity;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.LifeCycleInterceptor;
using TellaRa.Utils;
using TellaRa.Services.Singleton;

namespace TellaRa.Droid.Activities.Common.Processors
{
	public class AulaResignDelegateAccessProcessor : AulaBaseFeatureProcessor
	{
		private HandlingStressClickHelper _resetDelegateContextStressHelper;

		public AulaResignDelegateAccessProcessor(Fragment _fragment) : base(_fragment)
		{
			Init();
		}

		public AulaResignDelegateAccessProcessor(ListFragment _fragment) : base(_fragment)
		{
			Init();
		}

		public AulaResignDelegateAccessProcessor(Activity _activity) : base(_activity)
		{
			Init();
		}

		/// <summary>
		/// Called by every constructor, so the helper exists before any lifecycle hook runs.
		/// </summary>
		private void Init()
		{
			_resetDelegateContextStressHelper =
				new HandlingStressClickHelper(TimeSpan.FromSeconds(2));
		}

		/// <summary>
		/// Only the host that was set is tested, checked in the order fragment, activity, list
		/// fragment.
		/// </summary>
		public override bool IsResponsible()
		{
			if (Fragment != null)
			{
				return Fragment is IResignDelegateAccess;
			}

			if (Activity != null)
			{
				return Activity is IResignDelegateAccess;
			}

			return ListFragment is IResignDelegateAccess;
		}

		public override void OnResume()
		{
			_resetDelegateContextStressHelper.Run(ResetDelegate);
		}
		
		private void ResetDelegate()
		{
			// SetDelegate is awaited inside the lambda given to
			// ThreadingUtils.ExecuteOnMainThread.
			ThreadingUtils.ExecuteOnMainThread(async () => { await DelegateAccessManager.Instance.SetDelegate(); });
		}
	}
}
