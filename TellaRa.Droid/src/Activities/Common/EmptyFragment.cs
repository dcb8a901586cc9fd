/*
 * Shows only the NoCertificateToSend layout, inflated unattached so the fragment manager adds it
 * to the container.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;

namespace TellaRa.Droid.Activities.Common
{
	public class EmptyFragment : Fragment
	{	
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.NoCertificateToSend, container, false);
		}
	}
}
