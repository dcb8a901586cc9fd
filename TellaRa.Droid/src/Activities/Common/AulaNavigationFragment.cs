/*
 * Base for fragments shown inside an AulaNaivgationRootFragment: pushes and pops go through that
 * root, and each push hides this fragment's ViewWrapper from accessibility until the matching pop.
 */
using System.Threading.Tasks;
using Android.Views;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.Common
{
    public abstract class AulaNavigationFragment : Fragment
	{
		protected AulaNaivgationRootFragment RootFragment;

		public AulaNavigationFragment(AulaNaivgationRootFragment rootFragment)
		{
			RootFragment = rootFragment;
		}

		public abstract ViewGroup ViewWrapper { get; }

		public void PushFragment(Fragment fragment)
		{
			RootFragment.PushFragmentWithWrapper(fragment, ViewWrapper);
		}

		public virtual Task<bool> PopFragment()
		{
            return RootFragment.CanPopFragment();
		}
	}
}
