using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Enums;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.CloudStorageIntegration;
using TellaRa.ViewModels.CloudStorageIntegration.GoogleDrive;
using TellaRa.ViewModels.CloudStorageIntegration.OneDrive;

namespace TellaRa.Droid.Activities.Document.CloudIntegration
{
    /// <summary>
    /// Signs in at one cloud drive (its provider's authenticator info, through the web
    /// authenticator as the app's own sign-in), then browses the drive's folders through
    /// CloudStorageIntegrationViewModel and hands the chosen file on: downloaded
    /// (fileDownloadedHandler) or as the cloud file itself (fileSelectionHandler). A refused
    /// sign-in shows the sign-in's failure message and the screen stays.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported = false)]
    public class CloudIntegrationActivity : AppCompatActivity
    {
        /// <summary>
        /// Static like FilePickerActivity's: set by NewIntent right before the activity starts.
        /// </summary>
        private static bool _async;
        private static bool _saveDownloadedFilesToLocal;
        private static CloudStorageService _cloudStorageService;
        private static Action<FileConnectionResult> _fileDownloadedHandler;
        private static Action<CloudFileViewModel> _fileSelectionHandler;

        private CloudStorageIntegrationViewModel _viewModel;
        private LinearLayout _list;

        /// <summary>
        /// async: the screen closes as soon as a file is chosen and the download finishes behind
        /// it; otherwise it stays open until the download is done.
        /// </summary>
        public static Intent NewIntent(Context context, bool async, bool saveDownloadedFilesToLocal, CloudStorageService cloudStorageService,
            Action<FileConnectionResult> fileDownloadedHandler, Action<CloudFileViewModel> fileSelectionHandler)
        {
            _async = async;
            _saveDownloadedFilesToLocal = saveDownloadedFilesToLocal;
            _cloudStorageService = cloudStorageService;
            _fileDownloadedHandler = fileDownloadedHandler;
            _fileSelectionHandler = fileSelectionHandler;
            return new Intent(context, typeof(CloudIntegrationActivity));
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _list = new LinearLayout(this) { Orientation = Orientation.Vertical };
            var scrollView = new ScrollView(this);
            scrollView.AddView(_list);
            SetContentView(scrollView);

            _viewModel = new CloudStorageIntegrationViewModel(_cloudStorageService) { EnableDownloadFile = _saveDownloadedFilesToLocal };
            var info = _cloudStorageService == CloudStorageService.GoogleDrive
                ? GoogleDriveViewModel.GetAuthenticatorInfo(Platform.Android)
                : OneDriveViewModel.GetAuthenticatorInfo(Platform.Android);
            var account = await HttpClientManager.Instance.AuthenticationManager.SignInAtCloudStorageAsync(info);
            if (!_viewModel.OnAuthCompleted(this, account))
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                    "MOBILE_LOGIN_ERROR_LOGIN_FAILED_TITLE".Translate().ToUpper(), "MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR".Translate(),
                    "MOBILE_LOGIN_ERROR_LOGIN_FAILED_OK".Translate().ToUpper());
                return;
            }
            await ShowFolder(null);
        }

        private async Task ShowFolder(CloudFolderViewModel folder)
        {
            CloudFolderViewModel loaded;
            try
            {
                loaded = await _viewModel.LoadFolder(folder);
            }
            catch (Exception)
            {
                // No answer from the drive: there is nothing to list.
                Finish();
                return;
            }
            Bind(loaded);
        }

        private void Bind(CloudFolderViewModel folder)
        {
            _list.RemoveAllViews();
            Title = folder.FolderName;
            foreach (var subFolder in folder.Folders)
            {
                var row = new TextView(this) { Text = subFolder.FolderName };
                row.Click += async (s, e) => await ShowFolder(subFolder);
                _list.AddView(row);
            }
            foreach (var file in folder.Files)
            {
                var row = new TextView(this) { Text = file.FileName };
                row.Click += async (s, e) => await OnFileChosen(file);
                _list.AddView(row);
            }
        }

        private async Task OnFileChosen(CloudFileViewModel file)
        {
            if (!_saveDownloadedFilesToLocal)
            {
                _fileSelectionHandler?.Invoke(file);
                Finish();
                return;
            }
            // Taken before the screen closes: OnDestroy lets go of the handler.
            var fileDownloadedHandler = _fileDownloadedHandler;
            if (_async)
            {
                Finish();
            }
            var result = await _viewModel.ImportFileFromProvider(file);
            fileDownloadedHandler?.Invoke(result);
            if (!_async)
            {
                Finish();
            }
        }

        public override void OnBackPressed()
        {
            var parent = _viewModel?.GoBackInFolders();
            if (parent == null)
            {
                base.OnBackPressed();
            }
            else
            {
                Bind(parent);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fileDownloadedHandler = null;
            _fileSelectionHandler = null;
        }
    }
}
