using System.Linq;
using Android.OS;
using Android.Views;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview;
using TellaRa.Enums.Document;
using TellaRa.ViewModels.Document.Overview;

namespace TellaRa.Droid.Activities.Document;

/// <summary>
/// The documents module of the main page. It shows the secure documents overview when the
/// user may see secure documents, and first warns a user with sharing rights who has not
/// stepped up the login.
/// </summary>
public class DocumentFragment : AulaBaseFragment
{
    private readonly DocumentOverviewPageViewModel _viewModel = new DocumentOverviewPageViewModel();

    protected override string MainModuleType => "documents";

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        => inflater.Inflate(Resource.Layout.fragment_document, container, false);

    public override async void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        var showsSecureDocuments = _viewModel.DisplayItems.Any(item => item.Type == DocumentOverviewPageTypeEnum.SecureDocument);
        if (showsSecureDocuments && ChildFragmentManager.FindFragmentById(Resource.Id.fragment_container) == null)
        {
            ChildFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, new SecureDocumentOverviewFragment())
                .Commit();
        }
        await _viewModel.InformAboutStepUpIsNeeded();
    }
}
