using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterDataFilteringEntry
{
    /// <summary>
    /// The personal reference data module's tab: the entry page where a profile or group and the
    /// master data to view are picked, driven by its page view model.
    /// </summary>
    public class ViewOtherMasterDataFilteringEntryFragment : Fragment
    {
        public ViewOtherMasterDataFilteringEntryPageViewModel ViewModel { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model picks the first permitted institution from the loaded profile.
            ViewModel = new ViewOtherMasterDataFilteringEntryPageViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FrameLayout(Context);
        }
    }
}
