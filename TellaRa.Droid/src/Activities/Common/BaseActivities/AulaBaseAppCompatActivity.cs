/*
 * Runs a shared set of feature processors at each lifecycle step of the app's base activities and
 * fragments. Each host builds a BaseProcessors list, in OnCreate for activities and in the
 * constructor for fragments. Each callback passes a lambda to ExecuteProperFeatureProcessor, which
 * marks the session active and runs the lambda on each processor that reports itself responsible.
 * When DeviceUtils reports the app state as destroyed, the activities send the user to
 * LoginActivity instead of building processors. Fragments route resume and pause through
 * main-module methods that recurse into child AulaBaseFragment instances. The generic activity
 * hands a value to the activity it starts through a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Activities.Common.Processors;
using TellaRa.Droid.Activities.Login;
using TellaRa.Droid.Utils;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;

namespace TellaRa.Droid.Activities.Common.BaseActivities
{
	/// <summary>
	/// Passes a T value to a newly started activity through a static field instead of intent
	/// extras. NewIntent stores the value, and the next OnCreate of an activity derived from this
	/// class with the same T takes it and clears it. Only one value is held per T, so if NewIntent
	/// is called twice before the first activity is created, the first value is overwritten.
	/// </summary>
	public class AulaBaseAppCompatActivity<T> : AulaBaseAppCompatActivity
	{
		/// <summary>
		/// Shared by every activity closed over the same T; holds the value only between NewIntent
		/// and the next OnCreate.
		/// </summary>
		private static T _staticData;

		protected T Data { get; set; }
		/// <summary>
		/// Returns an explicit intent for T2 and never serializes the value into it. T2 is only
		/// constrained to the non-generic base, so the value reaches it only if T2 derives from
		/// this class with the same T.
		/// </summary>
		public static Intent NewIntent<T2>(Context context, T reminderPageViewModel) where T2 : AulaBaseAppCompatActivity
		{
			Intent intent = new Intent(context, typeof(T2));
			_staticData = reminderPageViewModel;
			return intent;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The value is taken and then reset to default, so a later activity of this type, or
			// this one when recreated, receives default.
			Data = _staticData;
			_staticData = default;
		}
	}

	[Activity]
	public class AulaBaseAppCompatActivity : AppCompatActivity
	{
		/// <summary>
		/// Null until the first OnStop, which sets it to true; nothing here resets it.
		/// </summary>
		protected bool? AreYouStillAlive;

		/// <summary>
		/// Stays null when OnCreate exits early, which is why every later callback calls it through
		/// ?.
		/// </summary>
		BaseProcessors _processors;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// When the state is IsDestroyed, base.OnCreate must still run. It receives null so
			// nothing is restored from the saved bundle. NewTask | ClearTask then replaces the
			// whole task with the login screen, and Finish ends this activity.
			if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
			{
				base.OnCreate(null);
				Intent intent = new Intent(this, typeof(LoginActivity));
				intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
				StartActivity(intent);
				Finish();
				return;
			}

			base.OnCreate(savedInstanceState);

			_processors = new BaseProcessors(this);
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnCreate());
		}

        public DeviceUtils.AppState State(Bundle savedInstanceState)
		{
			return DeviceUtils.State(this, savedInstanceState);
		}

		protected override void OnResume()
		{
			base.OnResume();

			_processors?.ExecuteProperFeatureProcessor(processor => processor.OnResume());
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_processors?.ExecuteProperFeatureProcessor(processor => processor.OnDestroy());
		}

		protected override void OnStart()
		{
			base.OnStart();

			_processors?.ExecuteProperFeatureProcessor(processor => processor.OnStart());
		}

		protected override void OnPause()
		{
			// The soft keyboard is hidden before the base pause and the processors' pause step
			// run.
			ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();
			base.OnPause();

			_processors?.ExecuteProperFeatureProcessor(processor => processor.OnPause());
		}

		protected override void OnStop()
		{
			base.OnStop();

			_processors?.ExecuteProperFeatureProcessor(processor => processor.OnStop());

            AreYouStillAlive = true;
        }

        protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);

			// Writes a marker key into every saved bundle, so a recreated activity's
			// savedInstanceState passed to State always carries at least this entry.
			outState.PutInt("SavedInstance", 1);
		}
	}

	#region Fragment
	/// <summary>
	/// Processors are built in the constructor, so they exist before any callback runs. The create
	/// step runs from OnViewCreated and therefore repeats each time the view is rebuilt. Resume
	/// reaches the processors only through OnMainModuleResume, which OnResume calls in the group
	/// dashboard or when this fragment's module matches the front page setting.
	/// </summary>
	public class AulaBaseFragment : AndroidX.Fragment.App.Fragment
	{
		BaseProcessors _processors;

		public AulaBaseFragment()
		{
			_processors = new BaseProcessors(this);
		}

		/// <summary>
		/// Module key compared with MainActivity.ACTIVE_MODULE and the front page setting; null
		/// unless a subclass overrides it.
		/// </summary>
		protected virtual string MainModuleType { get; }

		protected bool IsCurrentlyVisible()
		{
			// True only when the active module equals this fragment's module and the fragment is
			// also visible.
			return MainModuleType == MainActivity.ACTIVE_MODULE && IsVisible;
		}

		private string GetFrontPageConfiguration()
		{
			// Reads the front page setting as a string; when nothing is stored, GetValueOrDefault
			// supplies the default before ToString.
			return ServiceLocator.Current.GetInstance<TellaRa.SQLiteData.Interfaces.ISQLiteAppSettingManager>().GetAppFrontPageConfiguration().GetValueOrDefault().ToString();
		}

		/// <summary>
		/// Runs the processors' resume step, then repeats the call on each child AulaBaseFragment.
		/// The child walk is skipped when the fragment is not added, because ChildFragmentManager
		/// cannot be used until the fragment is attached.
		/// </summary>
		public virtual void OnMainModuleResume()
		{
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnResume());

			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleResume();
			}
		}

		/// <summary>
		/// Runs no processor step of its own. It returns at once while the group dashboard is open;
		/// otherwise it only forwards the call to child fragments.
		/// </summary>
		public virtual void OnMainModulePause()
		{
			if (TellaRa.Services.Singleton.GroupManager.Instance.IsInGroupDashboard)
				return;

			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModulePause();
			}
		}

		/// <summary>
		/// Runs the processors' pause step and forwards to the children; OnMainModuleNavigatedIn is
		/// its counterpart and runs the resume step.
		/// </summary>
		public virtual void OnMainModuleNavigatedOut()
		{
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnPause());

			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleNavigatedOut();
			}
		}

		public virtual void OnMainModuleNavigatedIn()
		{
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnResume());

			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleNavigatedIn();
			}
		}

		public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnCreate());
		}

		public override void OnResume()
		{
			base.OnResume();

			// In the group dashboard, the front page check is skipped and resume always
			// propagates.
			if (TellaRa.Services.Singleton.GroupManager.Instance.IsInGroupDashboard)
			{
				OnMainModuleResume();
				return;
			}

			// Otherwise, resume runs only for the fragment whose MainModuleType matches the
			// configured front page; for any other fragment, OnResume runs no processor step.
			if (TellaRa.ViewModels.ViewModelUtils.CompareModuleWithFrontpageSetting(MainModuleType, GetFrontPageConfiguration()))
			{
				OnMainModuleResume();
			}
		}

		public virtual void OnModuleChange(string module)
		{ }

		public override void OnPause()
		{
			ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();
			base.OnPause();

			if (TellaRa.Services.Singleton.GroupManager.Instance.IsInGroupDashboard)
				OnMainModulePause();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnDestroy());
		}

		public override void OnStart()
		{
			base.OnStart();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnStart());
		}

		public override void OnStop()
		{
			base.OnStop();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnStop());
		}
	}

    /// <summary>
    /// Same create, state and stop handling as AulaBaseAppCompatActivity, on a FragmentActivity.
    /// OnPause is not overridden, so the keyboard is not hidden and processors get no pause step.
    /// </summary>
    [Activity(Label = "AulaBaseAppCompatFragmentActivity", Exported = false)]
    public class AulaBaseFragmentActivity : AndroidX.Fragment.App.FragmentActivity
    {
        protected bool? AreYouStillAlive;
        BaseProcessors _processors;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                base.OnCreate(null);
                Intent intent = new Intent(this, typeof(LoginActivity));
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(intent);
                Finish();
                return;
            }

            base.OnCreate(savedInstanceState);

            _processors = new BaseProcessors(this);
            _processors.ExecuteProperFeatureProcessor(processor => processor.OnCreate());
        }

        public DeviceUtils.AppState State(Bundle savedInstanceState)
        {
            return DeviceUtils.State(this, savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            _processors?.ExecuteProperFeatureProcessor(processor => processor.OnResume());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _processors?.ExecuteProperFeatureProcessor(processor => processor.OnDestroy());
        }

        protected override void OnStart()
        {
            base.OnStart();

            _processors?.ExecuteProperFeatureProcessor(processor => processor.OnStart());
        }

        protected override void OnStop()
        {
            base.OnStop();

            _processors?.ExecuteProperFeatureProcessor(processor => processor.OnStop());

            AreYouStillAlive = true;
        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutInt("SavedInstance", 1);
        }
    }
    /// <summary>
    /// List-fragment variant of AulaBaseFragment. Resume and pause key on
    /// GroupManager.ChoosingGroup being non-null rather than on IsInGroupDashboard. The processors'
    /// pause step runs inside OnMainModulePause. The navigation methods only forward to child
    /// fragments.
    /// </summary>
    public class AulaBaseListFragment : AndroidX.Fragment.App.ListFragment
	{
		BaseProcessors _processors;

		public AulaBaseListFragment()
		{
			_processors = new BaseProcessors(this);
		}

		protected virtual string MainModuleType { get; }

		protected bool IsCurrentlyVisible()
		{
			// Unlike AulaBaseFragment, this does not also require IsVisible.
			return MainModuleType == MainActivity.ACTIVE_MODULE;
		}

		private string GetFrontPageConfiguration()
		{
			return ServiceLocator.Current.GetInstance<TellaRa.SQLiteData.Interfaces.ISQLiteAppSettingManager>().GetAppFrontPageConfiguration().GetValueOrDefault().ToString();
		}

		public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnCreate());
		}

		public virtual void OnMainModuleResume()
		{
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnResume());
			if (!IsAdded)
				return;

			// Only AulaBaseFragment children are visited, so nested list fragments are not reached
			// by this walk.
			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleResume();
			}
		}

		public virtual void OnMainModulePause()
		{
			_processors.ExecuteProperFeatureProcessor(processor => processor.OnPause());

			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModulePause();
			}
		}

		public virtual void OnMainModuleNavigatedOut()
		{
			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleNavigatedOut();
			}
		}

		public virtual void OnMainModuleNavigatedIn()
		{
			if (!IsAdded)
				return;

			foreach (var item in this.ChildFragmentManager.Fragments.OfType<AulaBaseFragment>())
			{
				item.OnMainModuleNavigatedIn();
			}
		}

		public override void OnResume()
		{
			base.OnResume();

			if (TellaRa.Services.Singleton.GroupManager.Instance.ChoosingGroup != null)
			{
				OnMainModuleResume();
				return;
			}

			if (TellaRa.ViewModels.ViewModelUtils.CompareModuleWithFrontpageSetting(MainModuleType, GetFrontPageConfiguration()))
			{
				OnMainModuleResume();
			}
		}

		public override void OnPause()
		{
			base.OnPause();

			if (TellaRa.Services.Singleton.GroupManager.Instance.ChoosingGroup != null)
				OnMainModulePause();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnDestroy());
		}

		public override void OnStart()
		{
			base.OnStart();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnStart());
		}

		public override void OnStop()
		{
			base.OnStop();

			_processors.ExecuteProperFeatureProcessor(processor => processor.OnStop());
		}
	}
	#endregion Fragment

	#region Activity
	public abstract class AulaBaseAbstractPushNotificationNavigatorActivity : TellaRa.Droid.Activities.Menu.AbstractProfileBar, TellaRa.Droid.Activities.Common.Interfaces.IPushNotificationNavigatorActivity
	{
        public abstract global::Android.Views.View PageProgressBar { get; set; }

		public AndroidX.AppCompat.App.AppCompatActivity GetAppCompatActivity => this;
		/// <summary>
		/// StartLoading and StopLoading do nothing when the subclass has no progress bar assigned.
		/// </summary>
		public void StartLoading()
        {
			if (PageProgressBar != null)
				PageProgressBar.Visibility = global::Android.Views.ViewStates.Visible;
        }

		public void StopLoading()
        {
			if (PageProgressBar != null)
				PageProgressBar.Visibility = global::Android.Views.ViewStates.Gone;
		}

		protected override void OnResume()
		{
			base.OnResume();

			// Runs after the base resume on each resume, handing this activity to the push
			// notification navigation helper.
			TellaRa.Droid.Utils.NavigationDetailViewHelper.NavigateOnPushNotificationClicked(this);
		}
	}
    #endregion

    /// <summary>
    /// Holds a fixed processor list chosen by host type, in the order that dispatch follows.
    /// Activities and list fragments get the notification and resign-delegate-access processors;
    /// plain fragments also get settings redirection.
    /// </summary>
    public class BaseProcessors
	{
		public List<AulaBaseFeatureProcessor> Processors;

		public BaseProcessors(Activity activity)
		{
			Processors = new List<AulaBaseFeatureProcessor>() { new AulaNotificationHandler(activity), new AulaResignDelegateAccessProcessor(activity) };
		}

		public BaseProcessors(AndroidX.Fragment.App.Fragment fragment)
		{
			Processors = new List<AulaBaseFeatureProcessor>() { new AulaNotificationHandler(fragment), new AulaResignDelegateAccessProcessor(fragment), new AulaSettingsRedirectionHandlerProcessor(fragment) };
		}

		/// <summary>
		/// ListFragment derives from Fragment, so C# picks this more specific overload for list
		/// fragments, and they get no settings redirection processor.
		/// </summary>
		public BaseProcessors(AndroidX.Fragment.App.ListFragment fragment)
		{
			Processors = new List<AulaBaseFeatureProcessor>() { new AulaNotificationHandler(fragment), new AulaResignDelegateAccessProcessor(fragment) };
		}

		public void ExecuteProperFeatureProcessor(Action<AulaBaseFeatureProcessor> actionProcessor)
		{
			// Every dispatch, including stop and destroy, marks the session as last active, even
			// when no processor is responsible.
			TellaRa.Services.Singleton.SessionPromptManager.SetLastActive();

			foreach (AulaBaseFeatureProcessor processor in Processors)
			{
				// Responsibility is checked anew on every dispatch, not fixed when the list is
				// built.
				if (processor.IsResponsible())
					actionProcessor(processor);
			}
		}
	}
}
