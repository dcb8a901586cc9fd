using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Document.CloudIntegration;
using TellaRa.Droid.Activities.Document.CommonFiles;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils.Document;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Enums.Document;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Utils.Files;
using TellaRa.ViewModels.Document.Cloud;
using TellaRa.ViewModels.Document.Overview;

namespace TellaRa.Droid.Activities.Document;

/// <summary>
/// The documents module of the main page: the overview's items (secure documents when the user
/// may see them, common files, the cloud drives that the permissions allow) above the page of the
/// chosen item, the first item's page at first. A drive opens its own screen, which browses the
/// drive and downloads the chosen file. A user with sharing rights who has not stepped up the
/// login is warned first.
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
        var items = view.FindViewById<LinearLayout>(Resource.Id.documentOverviewItems);
        foreach (var item in _viewModel.DisplayItems)
        {
            var row = new TextView(Context) { Text = Title(item) };
            row.Click += (s, e) => OpenPage(item);
            items.AddView(row);
        }
        if (ChildFragmentManager.FindFragmentById(Resource.Id.fragment_container) == null)
        {
            OpenPage(_viewModel.DisplayItems[0]);
        }
        await _viewModel.InformAboutStepUpIsNeeded();
    }

    private static string Title(DocumentOverviewPageViewModel.DocumentOverviewDisplayItem item)
    {
        if (item.Type == DocumentGoogleViewModel.GoogleEnum) return DocumentGoogleViewModel.GoogleDriveTitleBtn;
        return item.Type == DocumentOneDriveViewModel.OneDriveEnum ? DocumentOneDriveViewModel.OneDriveTitleBtn : item.Text;
    }

    private void OpenPage(DocumentOverviewPageViewModel.DocumentOverviewDisplayItem item)
    {
        if (item.Type == DocumentOverviewPageTypeEnum.SecureDocument || item.Type == DocumentOverviewPageTypeEnum.CommonFiles)
        {
            ChildFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, item.Type == DocumentOverviewPageTypeEnum.SecureDocument ? new SecureDocumentOverviewFragment() : new CommonFilesOverviewFragment())
                .Commit();
            return;
        }
        var drive = item.Type == DocumentGoogleViewModel.GoogleEnum ? CloudStorageService.GoogleDrive : CloudStorageService.OneDrive;
        StartActivity(CloudIntegrationActivity.NewIntent(Context, async: false, saveDownloadedFilesToLocal: true, cloudStorageService: drive, fileDownloadedHandler: OpenDownloadedFile, fileSelectionHandler: null));
    }

    /// <summary>
    /// A file downloaded from a drive: a PDF leaves through the document viewers' chooser, any
    /// other file is saved in the Download folder under its downloaded name (after a GUID), as
    /// FileViewActivity saves an attachment. A failed download (null) gives nothing.
    /// </summary>
    private async void OpenDownloadedFile(FileConnectionResult file)
    {
        if (file == null) return;
        if (FileUtils.CheckIfFileExtensionIsPdf(file.FileName))
        {
            await DocumentHelper.OpenCorrespondingIntent(Context, FileProvider.GetUriForFile(Context, Context.PackageName, new Java.IO.File(file.FilePath)).ToString(), file.FileName);
            return;
        }
        var downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(FileViewActivity.GetDownloadPath()).Path;
        Directory.CreateDirectory(downloads);
        File.Copy(file.FilePath, Path.Combine(downloads, file.FileName));
    }
}
