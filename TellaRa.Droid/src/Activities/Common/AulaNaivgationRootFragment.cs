/*
 * Hosts a stack of child fragments in one container and keeps screen-reader focus on the topmost
 * one. Each push hides the current wrapper view from accessibility and records it on a stack; each
 * pop restores the most recent wrapper and pops one back-stack entry, so pushes and pops stay
 * paired. Subclasses supply the container id, the first fragment, the back-stack name and the
 * wrapper to hide.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.Common
{
    public abstract class AulaNaivgationRootFragment : Fragment
	{
		/// <summary>
		/// One entry per pushed fragment, the wrapper that was hidden when it was pushed.
		/// CanPopFragment restores entries in reverse push order.
		/// </summary>
		private Stack<ViewGroup> _disabledWrapperViewQueue;

		public AulaNaivgationRootFragment()
		{
			_disabledWrapperViewQueue = new Stack<ViewGroup>();
		}

		/// <summary>
		/// Starts with the given wrapper already hidden and on the stack, so the first
		/// CanPopFragment re-enables it. The wrapper is dereferenced here, so null throws.
		/// </summary>
		public AulaNaivgationRootFragment(ViewGroup currentWrapperViewForDisabling)
		{
            _disabledWrapperViewQueue = new Stack<ViewGroup>();
            currentWrapperViewForDisabling.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _disabledWrapperViewQueue.Push(currentWrapperViewForDisabling);
        }

		public abstract int RootViewId { get; }

		public abstract Fragment FirstFragment { get; }

		public abstract string NavigationCode { get; }

		public abstract ViewGroup ViewWrapper { get; }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// FirstFragment replaces the container content in a transaction that goes on the back
			// stack without a name.
			if (FirstFragment != null)
			{
				FragmentManager.BeginTransaction().Replace(RootViewId, FirstFragment)
				               .AddToBackStack(null)
				               .Commit();
			}
		}

		public void PushFragment(Fragment fragment)
		{
			if (ViewWrapper != null)
			{
                ViewWrapper.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
				_disabledWrapperViewQueue.Push(ViewWrapper);
			}
			else
			{
				// A placeholder is pushed so the stack count still matches the number of pushed
				// fragments when there is no wrapper to hide.
				_disabledWrapperViewQueue.Push(new RelativeLayout(Context));
			}

			FragmentManager.BeginTransaction()
			               .SetTransition(FragmentTransaction.TransitFragmentOpen)
			               .Add(RootViewId, fragment)
			               .AddToBackStack(NavigationCode)
			               .Commit();
		}
		
		/// <summary>
		/// Same as PushFragment, but hides the wrapper the caller passes instead of this root's own
		/// ViewWrapper.
		/// </summary>
		public void PushFragmentWithWrapper(Fragment fragment, ViewGroup currentWrapperViewForDisabling)
		{
			if (currentWrapperViewForDisabling != null)
			{
                currentWrapperViewForDisabling.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
                _disabledWrapperViewQueue.Push(currentWrapperViewForDisabling);
			}
			else
			{
				_disabledWrapperViewQueue.Push(new RelativeLayout(Context));
			}

			FragmentManager.BeginTransaction()
			               .SetTransition(FragmentTransaction.TransitFragmentOpen)
			               .Add(RootViewId, fragment)
			               .AddToBackStack(NavigationCode)
			               .Commit();
		}

		/// <summary>
		/// Returns false without touching the back stack when no wrapper is recorded; otherwise
		/// sets the latest wrapper back to accessible and pops one entry. The method contains no
		/// await, so its task is already complete on return.
		/// </summary>
		public virtual async Task<bool> CanPopFragment()
		{
			if (_disabledWrapperViewQueue.Count > 0)
			{
                _disabledWrapperViewQueue.Pop().ImportantForAccessibility = ImportantForAccessibility.Yes;
            }
			else
			{
				return false;
			}

			// PopBackStack is queued rather than run immediately, so the popped fragment is still
			// attached when this returns true.
			FragmentManager.PopBackStack();
            return true;
        }
	}
}
