/*
 * Offers the ways a user can attach media or files (own gallery, file picker, photo library,
 * camera, video capture, OneDrive and Google Drive) and sends whatever comes back to the caller
 * through two callbacks. The bit flags in _fileConfig decide which options exist, and
 * GetAulaFileActions turns them into actions. The constructor adds those actions to an action
 * sheet, and ShowAsBottomSheet rebuilds the list from the current flags each time it is shown.
 * Each chosen option starts a picker or cloud activity, and the results flow back through
 * OnFinished into OnFinishedPickingFiles, except that gallery picks go to
 * OnFinishedPickingAulaGallery.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using TellaRa.CustomViews.AulaFileActionSheet;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.Droid.Activities.Album;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.ViewModels;
using TellaRa.ViewModels.CloudStorageIntegration;
using TellaRa.ViewModels.Files;
using Java.IO;
using TellaRa.Droid.Activities.Document.CloudIntegration;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using CommonServiceLocator;
using File = System.IO.File;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.CustomViews.Attachment
{
   /// <summary>
   /// Every handler wraps its work in _stressClickHelper.Run. The local and file pickers start from
   /// the caller view's Context and fall back to _redirectContext. The cloud flows always use
   /// _redirectContext, which then has to be an Activity, or the cast throws.
   /// </summary>
   public class AndroidMediaPickerPlugin : IAulaAttachmentFeaturePlugin
   {
      #region AulaFilePickerConfig

      /// <summary>
      /// Flag set of AulaFilePickerEnum values. GetAulaFileActions tests each flag, and
      /// FilterOutOptions clears flags.
      /// </summary>
      private AulaFilePickerEnum _fileConfig;
      private HandlingStressClickHelper _stressClickHelper = new();

      #endregion

      #region IAulaAttachmentFeaturePlugin implementations

      public AndroidAulaActionSheet AndroidAulaActionSheet { get; private set; }

      /// <summary>
      /// Receives every non-gallery result as an array together with the option that produced it.
      /// It is only called when a handler is attached.
      /// </summary>
      public Action<IMetaDataFileViewModel[], AulaFilePickerEnum> OnFinishedPickingFiles;
      /// <summary>
      /// Called only by the gallery picker flow, with the single chosen media item instead of an
      /// array.
      /// </summary>
      public Action<AulaEditionMediaFileViewModel>? OnFinishedPickingAulaGallery;

      /// <summary>
      /// Passed on to the photo library and file pickers; camera and video capture always pass true
      /// instead.
      /// </summary>
      private bool _allowMultiple;
      private readonly Context? _redirectContext;
      public View CallerView { get; set; }

      private string PreSelectedInstitutionCodeForFilter { get; set; }

      /// <summary>
      /// Shows the sheet built in the constructor, so options removed later with SetFileConfig or
      /// FilterOutOptions still appear here, unlike in ShowAsBottomSheet.
      /// </summary>
      public void Show()
      {
         AndroidAulaActionSheet.ShowActionSheet();
      }

      public void ShowAsBottomSheet()
      {
         // Rebuilt on every call from the current _fileConfig, so flags changed since construction
         // take effect here.
         List<StaticOptionItem<AulaFilePickerEnum>> options = GetAulaFileActions()
            .Select(x => new StaticOptionItem<AulaFilePickerEnum>(x.AulaMediaPicker, x.Title)).ToList();

         ServiceLocator.Current.GetInstance<ICrossPlatformOptionListBottomSheetService>()
            .ShowStaticOptions(CallerView, null, string.Empty, options, OnOptionSelected);
      }

      /// <summary>
      /// Chooses the handler from the option's enum value. Both file picker values share one
      /// handler, which tells them apart. A value with no case does nothing.
      /// </summary>
      private void OnOptionSelected(object sourceItem, AulaFilePickerEnum option)
      {
         switch (option)
         {
            case AulaFilePickerEnum.GallerySelect:
               HandleForSelectGallery(option);
               break;

            case AulaFilePickerEnum.FilesPicker:
            case AulaFilePickerEnum.FilesPickerWithFileProvider:
               HandleActionForFilesPicker(option);
               break;

            case AulaFilePickerEnum.PhotoStorage:
               HandleActionForPhotoLibrary(option);
               break;

            case AulaFilePickerEnum.PhotoCamera:
               HandleActionForPhotoCamera(option);
               break;

            case AulaFilePickerEnum.VideoCameraCapture:
               HandleActionForVideoCameraAsync(option);
               break;

            case AulaFilePickerEnum.CloudFileOneDrive:
               HandleActionForOneDrive(option);
               break;

            case AulaFilePickerEnum.CloudFileOneDriveIntegrationDownload:
               HandleActionForDownloadOneDrive(option);
               break;

            case AulaFilePickerEnum.CloudFileOneDriveIntegrationAttach:
               HandleActionForAttachOneDrive(option);
               break;

            case AulaFilePickerEnum.DownloadMediaGoogleDrive:
               HandleActionForDownloadGoogleDrive(option);
               break;
         }
      }

      /// <summary>
      /// Sets the view on the plugin and on the sheet. The sheet received a null CallerView in the
      /// constructor, so this call is what gives it a view.
      /// </summary>
      public void SetCallerView(View view)
      {
         CallerView = view;
         AndroidAulaActionSheet.CallerView = view;
      }

      #endregion


      /// <summary>
      /// The order matters: the actions are built from the _fileConfig value assigned on the line
      /// before. Cleanup runs on every construction and deletes temporary files not named in
      /// pathsOfExceptionFile.
      /// </summary>
      public AndroidMediaPickerPlugin(AulaFilePickerEnum aulaFilePickerConfig, Context redirectContext,
         bool allowMultiple = false, string[]? pathsOfExceptionFile = null, string preSelectedInstitutionCodeForFilter = "")
      {
         _fileConfig = aulaFilePickerConfig;
         AndroidAulaActionSheet = new AndroidAulaActionSheet() { CallerView = CallerView };
         _redirectContext = redirectContext;
         var actions = GetAulaFileActions();
         AndroidAulaActionSheet.AddActions(actions);
         CleanUpPreviousTmpDirectory(pathsOfExceptionFile);

         _allowMultiple = allowMultiple;
         PreSelectedInstitutionCodeForFilter = preSelectedInstitutionCodeForFilter;
      }

      /// <summary>
      /// Only later GetAulaFileActions calls, such as ShowAsBottomSheet, see the new value; the
      /// sheet's existing actions stay as they were.
      /// </summary>
      public void SetFileConfig(AulaFilePickerEnum aulaFilePicker)
      {
         _fileConfig = aulaFilePicker;
      }

      /// <summary>
      /// Should be call in every choose-image flow.
      /// <br/> Because the caching will be in disk, not keep for a long time like in the memory.
      /// <br/> There can be a case that user will do capture image, which is stored in tmp folder
      /// <br/> And he didn't choose any pickup image,
      /// <br/> That temporary tmp folder should be cleanup as there is no usage.
      /// </summary>
      private void CleanUpPreviousTmpDirectory(string[]? pathsOfExceptionFile)
      {
         // Collects every file in both temp folders. Directory.GetFiles throws if either folder
         // does not exist.
         IEnumerable<string> filesPath = new List<string>();
         var tmpPictureFolder =
            FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempPictureFolder, null);
         filesPath = filesPath.Concat(Directory.GetFiles(tmpPictureFolder));
         var tmpCloudPictureFolder =
            FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCloudPictureFolder, null);
         filesPath = filesPath.Concat(Directory.GetFiles(tmpCloudPictureFolder));

         // Except compares exact strings and removes duplicates, so an exception path must match
         // the form Directory.GetFiles returns. For example, with the files a.jpg and b.jpg and
         // the exception [a.jpg], only b.jpg is deleted. With a null list, every file is deleted.
         IEnumerable<string> filesPathToDelete = pathsOfExceptionFile != null? filesPath.Except(pathsOfExceptionFile): filesPath;
         filesPathToDelete.ForEach(File.Delete);
      }

      private void HandleActionForPhotoLibrary(AulaFilePickerEnum mediaPickerEnum)
      {
         _stressClickHelper.Run(() =>
         {
            var context = CallerView?.Context ?? _redirectContext;
            if (context is not null)
            {
               // Starts the media picker with GallerySelect rather than the PhotoStorage value
               // passed in, and with the caller's allowMultiple setting.
               context.StartActivity(MediaPickerActivity.NewIntent(context, AulaFilePickerEnum.GallerySelect, OnFinished,
                  allowMultiple: _allowMultiple));
            }
         });
      }

      private void HandleActionForPhotoCamera(AulaFilePickerEnum mediaPickerEnum)
      {
         _stressClickHelper.Run(() =>
         {
            var context = CallerView?.Context ?? _redirectContext;
            if (context is not null)
            {
               // Capture always allows multiple items, whatever _allowMultiple holds.
               context.StartActivity(MediaPickerActivity.NewIntent(context, mediaPickerEnum, OnFinished,
                  allowMultiple: true));
            }
         });
      }

      private void HandleActionForVideoCameraAsync(AulaFilePickerEnum mediaPickerEnum)
      {
         _stressClickHelper.Run(() =>
         {
            var context = CallerView?.Context ?? _redirectContext;
            if (context is not null)
            {
               context.StartActivity(MediaPickerActivity.NewIntent(context, mediaPickerEnum, OnFinished,
                  allowMultiple: true));
            }
         });
      }

      /// <summary>
      /// Turns the list into an array. A null list reaches the callback as a null array.
      /// </summary>
      void OnFinished(AulaFilePickerEnum mediaPickerEnum, List<IMetaDataFileViewModel> pickedMedias)
      {
         OnFinishedPickingFiles?.Invoke(pickedMedias?.ToArray(), mediaPickerEnum);
      }

      private void HandleActionForFilesPicker(AulaFilePickerEnum mediaPickerEnum)
      {
         _stressClickHelper.Run(() =>
         {
            var context = CallerView?.Context ?? _redirectContext;
            // FilesPicker opens the picker with no type limit. FilesPickerWithFileProvider limits
            // it to images, audio and MP4 video.
            if (mediaPickerEnum == AulaFilePickerEnum.FilesPicker)
            {
               if (context is not null)
               {
                  context.StartActivity(FilePickerActivity.NewIntent(context, OnFilePickerPicked,
                     allowMultiple: _allowMultiple));
               }
            }
            else
            {
               if (context is not null)
               {
                  context.StartActivity(FilePickerActivity.NewIntent(context, OnFilePickerPicked,
                     new[] { "image/*", "audio/*", "video/mp4" },
                     allowMultiple: _allowMultiple));
               }
            }
         });
      }

      /// <summary>
      /// Both picker variants report their results as FilesPicker, whichever option started them.
      /// </summary>
      void OnFilePickerPicked(List<AndroidFileModel> androidFileModels)
      {
         OnFinished(AulaFilePickerEnum.FilesPicker, androidFileModels.Cast<IMetaDataFileViewModel>().ToList());
      }

      /// <summary>
      /// Unlike the other cloud flows, this one asks for confirmation first and then runs the
      /// helper. Being async void, any exception from the dialog is not seen by the caller.
      /// </summary>
      private async void HandleActionForOneDrive(AulaFilePickerEnum mediaPickerEnum)
      {
         await DialogUtils.ConfirmCloudAction(() =>
         {
            _stressClickHelper.Run(() =>
            {
               // Sets saveDownloadedFilesToLocal to false and passes only a selection handler, so
               // the chosen cloud file comes back as a link through OneDriveAttachmentLinkHandler
               // instead of as a downloaded file.
               Intent intent = CloudIntegrationActivity.NewIntent(_redirectContext, async: false, saveDownloadedFilesToLocal: false, cloudStorageService: CloudStorageService.OneDrive, fileDownloadedHandler: null, fileSelectionHandler: OneDriveAttachmentLinkHandler);
               var activity = (Activity)_redirectContext;
               activity.StartActivity(intent);
            });
         });
      }
      private void HandleActionForDownloadOneDrive(AulaFilePickerEnum obj)
      {
         _stressClickHelper.Run(async () =>
         {
            await DialogUtils.ConfirmCloudAction(() =>
            {
               // Downloads to local storage in async mode and hands the saved file to
               // OneDriveGalleryFileHandler.
               Intent intent = CloudIntegrationActivity.NewIntent(_redirectContext, async: true, saveDownloadedFilesToLocal: true, cloudStorageService: CloudStorageService.OneDrive, fileDownloadedHandler: OneDriveGalleryFileHandler, fileSelectionHandler: null);
               var activity = (Activity)_redirectContext;
               activity.StartActivity(intent);
            });
         });
      }

      /// <summary>
      /// The gallery's import from Google Drive: the confirmation asks about OneDrive, so the
      /// drive's screen opens at once; the downloaded picture is handed on as OneDrive's is.
      /// </summary>
      private void HandleActionForDownloadGoogleDrive(AulaFilePickerEnum obj)
      {
         _stressClickHelper.Run(() =>
         {
            Intent intent = CloudIntegrationActivity.NewIntent(_redirectContext, async: true, saveDownloadedFilesToLocal: true, cloudStorageService: CloudStorageService.GoogleDrive, fileDownloadedHandler: OneDriveGalleryFileHandler, fileSelectionHandler: null);
            ((Activity)_redirectContext).StartActivity(intent);
         });
      }

      private void HandleActionForAttachOneDrive(AulaFilePickerEnum obj)
      {
         _stressClickHelper.Run(async () =>
         {
            await DialogUtils.ConfirmCloudAction(() =>
            {
               // Saves locally but in non-async mode, and the result goes to
               // OneDriveAttachFileHandler, which builds a generic file model instead of a media
               // model.
               Intent intent = CloudIntegrationActivity.NewIntent(_redirectContext, async: false, saveDownloadedFilesToLocal: true, cloudStorageService: CloudStorageService.OneDrive, fileDownloadedHandler: OneDriveAttachFileHandler, fileSelectionHandler: null);
               var activity = (Activity)_redirectContext;
               activity.StartActivity(intent);
            });

         });
      }

      private void HandleForSelectGallery(AulaFilePickerEnum aulaFilePickerEnum)
      {
         _stressClickHelper.Run(() =>
         {
            var context = CallerView?.Context ?? _redirectContext;
            // The result goes to OnGalleryPicked. The picker is preset with
            // PreSelectedInstitutionCodeForFilter, which is an empty string unless the constructor
            // was given a code.
            context?.StartActivity(GalleryPickerActivity.NewIntent(context, OnGalleryPicked, PreSelectedInstitutionCodeForFilter));
         });
      }

      private void OnGalleryPicked(AulaEditionMediaFileViewModel aulaMediaFileViewModel)
      {
         OnFinishedPickingAulaGallery?.Invoke(aulaMediaFileViewModel);
      }


      private void OneDriveAttachmentLinkHandler(CloudFileViewModel file)
      {
         _stressClickHelper.Run(() =>
         {
            var files = new List<IMetaDataFileViewModel>();
            // Wraps the cloud file as a link model tagged with the service's enum name,
            // "OneDrive", and reports it as CloudFileOneDrive.
            var linkFile = new AulaEditionLinkFileModel(file, CloudStorageService.OneDrive.ToString());
            files.Add(linkFile);
         
            OnFinished(AulaFilePickerEnum.CloudFileOneDrive, files);
         });
      }

      public void OneDriveGalleryFileHandler(FileConnectionResult file)
      {
         _stressClickHelper.Run(() =>
         {
            // Used for both OneDrive and Google Drive downloads. A null result still produces a
            // one-item list whose item is null, so the callback receives an array of length one.
            var androidFileModel = file == null? null: AndroidMediaFileModel.Create(Uri.FromFile(new Java.IO.File(file.FilePath)), _redirectContext);
            OnFinished(AulaFilePickerEnum.CloudFileOneDrive, new List<IMetaDataFileViewModel>{androidFileModel});
         });
      }

      public void OneDriveAttachFileHandler(FileConnectionResult file)
      {
         _stressClickHelper.Run(() =>
         {
            // The result of SelectFileModel is cast to IMetaDataFileViewModel, so a value of
            // another type makes the cast throw.
            OnFinished(AulaFilePickerEnum.CloudFileOneDrive, new List<IMetaDataFileViewModel>{(IMetaDataFileViewModel)AndroidFileModel.SelectFileModel(file: file, context: _redirectContext)});
         });
      }

      /// <summary>
      /// Builds one action for each flag set in _fileConfig, in a fixed order: gallery, files,
      /// provider files, photo library, camera, video, then the three OneDrive options and Google
      /// Drive's.
      /// </summary>
      public List<AulaFileAction> GetAulaFileActions()
      {
         var actions = new List<AulaFileAction>();
         // Flags are tested with a bitwise AND, so a combined config such as GallerySelect |
         // PhotoCamera yields two actions: gallery first, then camera. Each title comes from
         // MediaTypeDictionary, or the type's default value when the option has no entry.
         if ((_fileConfig & AulaFilePickerEnum.GallerySelect) > 0)
         {
            AulaFileAction actionGallerySelect = new(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.GallerySelect),
               HandleForSelectGallery, AulaFilePickerEnum.GallerySelect);
            actions.Add(actionGallerySelect);
         }

            if ((_fileConfig & AulaFilePickerEnum.FilesPicker) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(AulaFilePickerEnum.FilesPicker),
               HandleActionForFilesPicker, AulaFilePickerEnum.FilesPicker);
            actions.Add(action);
         }
         if ((_fileConfig & AulaFilePickerEnum.FilesPickerWithFileProvider) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.FilesPickerWithFileProvider),
               HandleActionForFilesPicker, AulaFilePickerEnum.FilesPickerWithFileProvider);
            actions.Add(action);
         }

         if ((_fileConfig & AulaFilePickerEnum.PhotoStorage) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(AulaFilePickerEnum.PhotoStorage),
               HandleActionForPhotoLibrary, AulaFilePickerEnum.PhotoStorage);
            actions.Add(action);
         }

         if ((_fileConfig & AulaFilePickerEnum.PhotoCamera) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(AulaFilePickerEnum.PhotoCamera),
               HandleActionForPhotoCamera, AulaFilePickerEnum.PhotoCamera);
            actions.Add(action);
         }

         if ((_fileConfig & AulaFilePickerEnum.VideoCameraCapture) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.VideoCameraCapture),
               HandleActionForVideoCameraAsync, AulaFilePickerEnum.VideoCameraCapture);
            actions.Add(action);
         }

         if ((_fileConfig & AulaFilePickerEnum.CloudFileOneDrive) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.CloudFileOneDrive), HandleActionForOneDrive,
               AulaFilePickerEnum.CloudFileOneDrive);
            actions.Add(action);
         }
         if ((_fileConfig & AulaFilePickerEnum.CloudFileOneDriveIntegrationDownload) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.CloudFileOneDriveIntegrationDownload),
               HandleActionForDownloadOneDrive,
               AulaFilePickerEnum.CloudFileOneDriveIntegrationDownload);
            actions.Add(action);
         }
         if ((_fileConfig & AulaFilePickerEnum.CloudFileOneDriveIntegrationAttach) > 0)
         {
            AulaFileAction action = new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(
                  AulaFilePickerEnum.CloudFileOneDriveIntegrationAttach), HandleActionForAttachOneDrive,
               AulaFilePickerEnum.CloudFileOneDriveIntegrationAttach);
            actions.Add(action);
         }
         if ((_fileConfig & AulaFilePickerEnum.DownloadMediaGoogleDrive) > 0)
         {
            actions.Add(new AulaFileAction(
               AulaFilePickerEnumHelpers.MediaTypeDictionary.GetValueOrDefault(AulaFilePickerEnum.DownloadMediaGoogleDrive),
               HandleActionForDownloadGoogleDrive, AulaFilePickerEnum.DownloadMediaGoogleDrive));
         }
         return actions;
      }

      /// <summary>
      /// Clears each given flag. For example, with a config of GallerySelect | FilesPicker,
      /// FilterOutOptions(FilesPicker) leaves only GallerySelect. A null array is skipped, and the
      /// already built sheet is not changed.
      /// </summary>
      public void FilterOutOptions(params AulaFilePickerEnum[] options)
      {
         options?.ForEach(option => _fileConfig &= ~option);
      }
   }
}
