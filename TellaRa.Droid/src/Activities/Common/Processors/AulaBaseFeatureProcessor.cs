/*
 * Base for pluggable behaviours attached to an activity, fragment or list fragment. Each instance
 * stores only the host given to its constructor, exposes lifecycle hooks that do nothing by
 * default, and lets subclasses report through IsResponsible whether their host supports the
 * feature.
 */
using Activity = Android.App.Activity;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.Common.Processors
{
	public abstract class AulaBaseFeatureProcessor
	{
		protected readonly ListFragment ListFragment;
		protected readonly Fragment Fragment;
		protected readonly Activity Activity;

		public AulaBaseFeatureProcessor(Activity activity)
		{
			Activity = activity;
		}

		public AulaBaseFeatureProcessor(Fragment fragment)
		{
			Fragment = fragment;
		}

		public AulaBaseFeatureProcessor(ListFragment fragment)
		{
			ListFragment = fragment;
		}

		/// <summary>
		/// Returns the stored host, checking the list fragment first, then the fragment, then the
		/// activity; null if none was given.
		/// </summary>
		protected object Context
		{
			get
			{
				if (ListFragment != null)
				{
					return ListFragment;
				}

				if (Fragment != null)
				{
					return Fragment;
				}

				return Activity;
			}
		}

		public abstract bool IsResponsible();

		public virtual void OnCreate()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}
		
		public virtual void OnDestroy()
		{
		}
		
		public virtual void OnStart()
		{
		}

		public virtual void OnStop()
		{
		}
	}
}
