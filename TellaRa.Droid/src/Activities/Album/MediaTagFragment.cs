/*
 * Acts as a root navigation fragment for the tag flow. As soon as its view exists, it pushes one
 * AlbumTagFragment starting at index 0 into its own root view and passes the finish callback on.
 * It offers no first fragment, navigation code or wrapper of its own.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common;
using TellaRa.ViewModels.Gallery;
using System;

namespace TellaRa.Droid.Activities.Album
{
    public class MediaTagFragment : AulaNaivgationRootFragment
    {
        TagMediaViewModel _tagMediaViewModel;
        Action _onTagFinished;
        public MediaTagFragment(TagMediaViewModel tagMediaViewModel, Action onTagFinished)
        {
            _tagMediaViewModel = tagMediaViewModel;
            _onTagFinished = onTagFinished;
        }

        public override int RootViewId => Resource.Id.tag_root_view;

        public override Fragment FirstFragment => null;

        public override string NavigationCode => null;

        public override ViewGroup ViewWrapper => null;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_media_tag, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The push happens after base.OnViewCreated, so the root view given by RootViewId
            // exists in the inflated layout. The last argument false marks this flow as not coming
            // from import.
            PushFragment(new AlbumTagFragment(this, _tagMediaViewModel, 0, _onTagFinished, false));
        }
    }
}
