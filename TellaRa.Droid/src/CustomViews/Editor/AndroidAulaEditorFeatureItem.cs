/*
 * A clickable button for one editor feature: it inflates an icon into itself and shows the
 * feature's drawable. SetData stores the feature so owners can read it back and shows its icon.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using I18NPortable;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class AndroidAulaEditorFeatureItem : RelativeLayout
    {
        public ImageView ImageViewIcon;

        public IAndroidAulaEditorFeature Feature { get; private set; }

        public View View { get; set; }

        public AndroidAulaEditorFeatureItem(Context context) : base(context)
        {
            Init();
        }

        private void Init()
        {
            var view = (RelativeLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService))
                .Inflate(Resource.Layout.android_aula_editor_feature_item_layout, this, true);
            ImageViewIcon = view.FindViewById<ImageView>(Resource.Id.imageViewIcon);
            // Every item gets the same translated attachments label, whatever its feature.
            ImageViewIcon.ContentDescription = "ACCESS_ATTACHMENTS_BTN".Translate();
            // With attach set to true, Inflate returns this item, so View refers to the item
            // itself.
            View = view;
        }

        public void SetData(IAndroidAulaEditorFeature feature)
        {
            Feature = feature;
            ImageViewIcon.SetImageResource(feature.DrawableId);
        }
    }
}
