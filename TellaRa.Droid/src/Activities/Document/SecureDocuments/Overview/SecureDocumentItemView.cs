/*
 * Defines a callback that reports which overview action was picked for a secure document; the
 * sender view is optional and defaults to null.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview
{
    public delegate void OnSecureDocumentItemACtionClicked(SecureDocumentSimpleViewModel document, OverviewSecureDocumentActionEnum action, View sender = null);
}
