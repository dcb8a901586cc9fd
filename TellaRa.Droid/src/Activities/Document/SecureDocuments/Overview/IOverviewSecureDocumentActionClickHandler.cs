/*
 * Callback for an action on a secure document item; the originating view defaults to null.
 */
using Android.Views;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview
{
    public delegate void OnSecureDocumentItemActionClicked(SecureDocumentSimpleViewModel document, OverviewSecureDocumentActionEnum action, View sender = null);

}
