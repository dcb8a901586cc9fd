using Android.Views;

namespace TellaRa.Droid.CustomViews.Attachment
{
    /// <summary>
    /// An attachment source that the attachment feature shows from a caller view.
    /// </summary>
    public interface IAulaAttachmentFeaturePlugin
    {
        View CallerView { get; set; }

        void Show();
    }
}
