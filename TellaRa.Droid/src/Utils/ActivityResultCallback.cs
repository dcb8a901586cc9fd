/*
 * Bridges an AndroidX activity result callback to a settable .NET delegate; results are dropped
 * when no handler is set.
 */
using Android.Net;
using AndroidX.Activity.Result;
using System;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Utils;

public class ActivityResultCallback : Object, IActivityResultCallback
{
  public Action<Object>? ResultHandler { get; set; }
  void IActivityResultCallback.OnActivityResult(Object? result)
  {
    ResultHandler?.Invoke(result);
  }
}
