/*
 * Turns Glide load results into two optional C# callbacks, each posted to the main thread. A
 * failure calls OnLoadingFail. On success the resource is cast to TResource and passed to
 * OnResourceReadyHandler.
 */
using System;
using Android.Graphics.Drawables;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.CustomViews.Gallery;

public class ResourceLoadingRequestListener<TResource> : Java.Lang.Object, IRequestListener
    where TResource : class
{
    public Action<TResource> OnResourceReadyHandler { get; set; }
    public Action OnLoadingFail { get; set; }

    public bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            OnLoadingFail?.Invoke();
        });
        // Returning false tells Glide the listener did not handle the target, so Glide still
        // updates it as usual.
        return false;
    }

    public bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, Bumptech.Glide.Load.DataSource dataSource, bool isFirstResource)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // The as cast passes null when the resource is not a TResource.
            OnResourceReadyHandler?.Invoke(resource as TResource);
        });
        return false;
    }
}
