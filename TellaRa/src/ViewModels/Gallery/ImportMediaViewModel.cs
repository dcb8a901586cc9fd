/*
 * Backs a screen for adding media to a gallery album and editing it there, holding locally picked
 * and already uploaded items together in MediaViewModelList. OwnedMediaList narrows that list by
 * the album's edit rights, and the upload, attachment, selection and action properties are all
 * recomputed from it on every read rather than cached. Album must be assigned before most members
 * are used, because they read its rights and creator. The Album setter rebuilds the select-many
 * action list. SendRequest uploads the local files and then notifies gallery listeners and drops
 * the cached media response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews;
using AulaToast = TellaRa.CustomViews.AulaToast;
using TellaRa.Enums;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Enums.Gallery;
using TellaRa.Exceptions.API;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.Utils.Gallery;
namespace TellaRa.ViewModels.Gallery
{
    public class ImportMediaViewModel : BaseViewModel, IEditFormWithFileViewModel<IMediaFileViewModel>, IViewModelWithFile
    {
        /// <summary>
        /// Every list property below is derived from this one, so replacing or mutating it changes
        /// them all on their next read.
        /// </summary>
        public List<AulaEditionMediaFileViewModel> MediaViewModelList { get; set; } = new List<AulaEditionMediaFileViewModel>();
        public bool ShowSaveButton { get; set; } = true;
        private AlbumViewModel _album;


        public ImportMediaViewModel()
        {
            SetupSelectManyActions();
        }
        
        //Used when add media to existing album
        public bool IsOnlyImportingNewMedias { get; set; }


        /// <summary>
        /// Chooses which items the current user may work with. When the user cannot edit the album,
        /// or created it, only local files and items that belong to the user are kept. Otherwise,
        /// local files and any remote item are kept. Album is dereferenced without a null check.
        /// </summary>
        [JsonIgnore]
        public List<AulaEditionMediaFileViewModel> OwnedMediaList
        {
            get
            {
                return (!Album.CurrentUserCanEdit ||
                        AlbumViewModelHelper.IsCreator(Album))
                    ? MediaViewModelList.Where(x =>
                        AulaEditionMediaFileViewModelHelper.HasPhysicalFileViewModel(x) ||
                        AulaEditionMediaFileViewModelHelper.BelongsToCurrentUser(x)).ToList()
                    : MediaViewModelList.Where(x =>
                            AulaEditionMediaFileViewModelHelper.HasPhysicalFileViewModel(x) ||
                            AulaEditionMediaFileViewModelHelper.HasRemoteFileViewModel(x))
                        .ToList();
            }
        }

        
        /// <summary>
        /// The local files to upload, taken from owned items that have a physical file view model.
        /// </summary>
        [JsonIgnore]
        public List<IMediaFileViewModel> UploadFiles => OwnedMediaList.Where(x => AulaEditionMediaFileViewModelHelper.HasPhysicalFileViewModel(x)).Select(x=>x.PhysicalFileViewModel).ToList();
        
        /// <summary>
        /// Owned items that already exist remotely, cast to AulaFileResultViewModel; the cast
        /// throws if a remote view model is of another type.
        /// </summary>
        [JsonIgnore]
        public List<AulaFileResultViewModel> Attachments =>
            OwnedMediaList.Where(x => AulaEditionMediaFileViewModelHelper.HasRemoteFileViewModel(x)).Select(x=>x.RemoteFileViewModel).Cast<AulaFileResultViewModel>().ToList();
        
        /// <summary>
        /// Uses the user's institution profile whose institution code matches the album creator's.
        /// If none matches, it falls back to the user's main institution profile.
        /// </summary>
        [JsonIgnore]
        public long AttachmentInstProfileId => ProfileManager.Instance.Profile.Institutions.FirstOrDefault(x =>
                                                    x.InstitutionCode == Album.Creator.InstitutionCode)?.InstitutionProfileId ??
                                               ProfileManager.Instance.Profile.InstitutionProfile.InstitutionProfileId;

        #region Section handling

        [JsonIgnore]
        public List<AulaEditionMediaFileViewModel> UploadList => OwnedMediaList.Where(x=> AulaEditionMediaFileViewModelHelper.HasPhysicalFileViewModel(x)).ToList();

        /// <summary>
        /// Uses the same rights test as OwnedMediaList. With limited rights it lists the user's own
        /// items; with wider rights it lists every owned remote item.
        /// </summary>
        [JsonIgnore]
        public List<AulaEditionMediaFileViewModel> DownloadedList => (!Album.CurrentUserCanEdit || AlbumViewModelHelper.IsCreator(Album))
            ? OwnedMediaList.Where(x => AulaEditionMediaFileViewModelHelper.BelongsToCurrentUser(x)).ToList()
            : OwnedMediaList.Where(x=> AulaEditionMediaFileViewModelHelper.HasRemoteFileViewModel(x)).ToList();

        /// <summary>
        /// Reads selection state from the full list, not only owned items, so items selected
        /// outside OwnedMediaList are counted too.
        /// </summary>
        [JsonIgnore]
        public List<AulaEditionMediaFileViewModel> SelectedList => MediaViewModelList.Where(x => x.IsSelected).ToList();
        #endregion


        /// <summary>
        /// True when at least one item is filtered out of OwnedMediaList, i.e. the user sees fewer
        /// items than exist.
        /// </summary>
        [JsonIgnore]
        public bool NoOwnedMedia => OwnedMediaList.Count != MediaViewModelList.Count;
             
        #region Pagination
        public int Page
        {
            get => _page;
            set => SetPage(value);
        }

        /// <summary>
        /// Converts a page number into a window of 12 items, e.g. page 2 gives Index 24 and Limit
        /// 12. Until Page is set, Index and Limit stay 0.
        /// </summary>
        void SetPage(int page)
        {
            _page = page;
            Index = page * 12;
            Limit = 12;
        }

        public int Limit { get; private set; }
        public int Index { get; private set; }
        #endregion

        private static readonly GalleryServiceManager _serviceManager = new GalleryServiceManager();

        public AlbumViewModel Album
        {
            get
            {
                return _album;
            }
            // Rebuilds the select-many actions because RotateRight depends on IsEditingAlbum,
            // which depends on the album. IsOnlyImportingNewMedias is read at this moment, so
            // changing it later does not rebuild the list.
            set
            {
                _album = value; 
                SetupSelectManyActions();
            }
        }

        public bool IsEditingAlbum
        {
            // An album without an Id, or no album, counts as not being edited. This is how the
            // constructor's call to SetupSelectManyActions ends up including RotateRight.
            get { 
                if (Album?.Id is null)
                {
                    return false;
                }
                
                return Album.AllowToEditMetadata;
            }
        }

        public static AulaFilePickerEnum AvailablePickerOptions
        {
            // Starts from the four local picker sources and adds a cloud source for each provider
            // the permission manager allows for the gallery. The result is a combined flags value.
            get
            {
                var availablePicker = AulaFilePickerEnum.MediaLibrary | AulaFilePickerEnum.PhotoCamera |
                                      AulaFilePickerEnum.VideoCamera | AulaFilePickerEnum.FilesForMedia;

                List<CloudStorageService>
                    storageProviders = PermissionManager.Instance.AllowedToUseCloudStorageProvidersForGallery();

                if (storageProviders.Contains(CloudStorageService.GoogleDrive))
                {
                    availablePicker |= AulaFilePickerEnum.DownloadMediaGoogleDrive;
                }

                if (storageProviders.Contains(CloudStorageService.OneDrive))
                {
                    availablePicker |= AulaFilePickerEnum.DownloadMediaOneDrive;
                }

                return availablePicker;
            }
        }

        public new bool ShouldLoadMore { get; set; }
        public int _page { get; private set; }
        public bool SelectedAll { get; set; }

        private bool _isSelectManyMode;
        public bool IsSelectManyMode
        {
            get => _isSelectManyMode;
            // Leaving select-many mode clears every item's selection and the SelectedAll flag.
            set
            {
                _isSelectManyMode = value;

                if (!_isSelectManyMode)
                {
                    DeselectAll();
                }
            }
        }

        public string SelectManyString
        {
            // Outside select-many mode this is just the label; inside, the count is appended, e.g.
            // the label followed by "(3 " and the chosen text and ")".
            get
            {
                if (!IsSelectManyMode)
                {
                    return "ACCESS_SELECT_MANY".Translate();
                }

                return $"{"ACCESS_SELECT_MANY".Translate()} ({SelectedList.Count} {"ACCESS_CHOSEN".Translate()})";
            }
        }

        public bool IsOnlyImagesInSelectedFiles
        {
            // Returns true when at least one selected item is not an image, and false for an empty
            // selection.
            get
            {
                if (SelectedList.Count > 0)
                {
                    return SelectedList.Any(x => x.MediaTypeEnum != Models.Common.Api.Files.Enums.MediaTypeEnum.Image);
                }

                return false;
            }
        }

        /// <summary>
        /// Builds the actions in display order: AddTags, then RotateRight when not editing an
        /// existing album or when only importing new media, then EditInfo and Delete. Each action
        /// gets its own Observable, which starts unset until UpdateEnableStateOfSelectManyActions
        /// runs.
        /// </summary>
        private void SetupSelectManyActions()
        {
            var selectedManyActions = new List<MediaActionOptionViewModel>()
            {
                new MediaActionOptionViewModel()
                {
                    Option = MediaSelectManyAction.AddTags,
                    Enabled = new Observable<bool>()
                },
            };

            if (!IsEditingAlbum || IsOnlyImportingNewMedias)
            {
                selectedManyActions.Add(
                    new MediaActionOptionViewModel()
                    {
                        Option = MediaSelectManyAction.RotateRight,
                        Enabled = new Observable<bool>()
                    });
            }

            selectedManyActions.AddRange(new[]
            {
                new MediaActionOptionViewModel()
                {
                    Option = MediaSelectManyAction.EditInfo,
                    Enabled = new Observable<bool>()
                },
                new MediaActionOptionViewModel()
                {
                    Option = MediaSelectManyAction.Delete,
                    Enabled = new Observable<bool>()
                }
            });
            
            _selectedManyActions = selectedManyActions;
        }

        private List<MediaActionOptionViewModel> _selectedManyActions { get; set; }

        public List<MediaActionOptionViewModel> SelectedManyActions
        {
            // Each read refreshes the enabled flags from the current selection before returning
            // the same list instance.
            get
            {
                UpdateEnableStateOfSelectManyActions();
                return _selectedManyActions;
            }
        }
        
        /// <summary>
        /// Writes Enabled only when it differs from the computed value, so unchanged actions keep
        /// their state untouched.
        /// </summary>
        public void UpdateEnableStateOfSelectManyActions()
        {
            _selectedManyActions.ForEach(viewModel =>
            {
                var isEnabled = this.IsSelectManyActionEnable(viewModel.Option);
                if (viewModel.Enabled.Value != isEnabled)
                {
                    viewModel.Enabled.Value = isEnabled;
                }
            });
        }
        
        /// <summary>
        /// Maps each action to its permission property. An option without a case throws
        /// SwitchExpressionException, so new actions must be added here.
        /// </summary>
        private bool IsSelectManyActionEnable(MediaSelectManyAction option)
        {
            var isEnable = option switch
            {
                MediaSelectManyAction.AddTags => this.IsAbleToAddTagsToSelectedMedias,
                MediaSelectManyAction.Delete => this.IsAbleToDeleteSelectedMedias,
                MediaSelectManyAction.RotateRight => this.IsAbleToRotateSelectedMedias,
                MediaSelectManyAction.EditInfo => this.IsAbleToEditInfoOnSelectedMedias,
                _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(option),
            };

            return isEnable;
        }

        private bool IsAbleToEditInfoOnSelectedMedias
        {
            // The count check matters because All on an empty list is true; without it, an empty
            // selection would enable the action. Local files always pass. Remote items pass only
            // when their metadata is editable, and an item with neither view model would throw on
            // RemoteFileViewModel.
            get
            {
                if (SelectedList.Count > 0)
                {
                    return SelectedList.All(x => x.PhysicalFileViewModel != null || x.RemoteFileViewModel.CurrentUserCanEditMetaData);
                }
                
                return false;
            }
        }

        private bool IsAbleToAddTagsToSelectedMedias
        {
            get
            {
                if (SelectedList.Count > 0)
                {
                    // Same rule as EditInfo but using the remote item's tag permission.
                    return SelectedList.All(x => x.PhysicalFileViewModel != null || x.RemoteFileViewModel.CurrentUserCanEditTags);
                }
                
                return false;
            }
        }
        
        private bool IsAbleToDeleteSelectedMedias
        {
            get
            {
                if (SelectedList.Count > 0)
                {
                    // Same rule again, using the remote item's delete permission; local files can
                    // always be removed.
                    return SelectedList.All(x => x.PhysicalFileViewModel != null || x.RemoteFileViewModel.CurrentUserCanDelete);
                }
                
                return false;
            }
        }
        
        public bool IsAbleToRotateSelectedMedias
        {
            get
            {
                // Unlike the other checks, this relies only on each item's CanRotate, with no
                // local or remote distinction.
                if (SelectedList.Count > 0)
                {
                    return SelectedList.All(x => x.CanRotate);
                }

                return false;
            }
        }

        public ConfirmBoxTexts GetConfirmBoxTextForEditInfoMedias()
        {
            return new ConfirmBoxTexts
            {
                Title = MediaSelectManyAction.EditInfo.ToFriendlyString().ToUpper(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = "BUTTON_SAVE".Translate().ToUpper(),
                ShowTextFields = true,
                FirstTextFieldLabel = "GALLERY_ALBUM_TITLE".Translate().ToUpper(),
                SecondTextFieldLabel = "GALLERY_ALBUM_DESCRIPTION".Translate().ToUpper(),
                GetTextFieldsValueHandler = (title, description) =>
                {
                    // SelectedList is evaluated when the dialog returns its values, not when the
                    // texts are built. The same title and description overwrite every item
                    // selected at that time.
                    this.SelectedList
                        .ForEach(media =>
                        {
                            media.Title = title;
                            media.Description = description;
                        });
                }
            };
        }
        #region Strings

        public static string TextSaveButton => "GALLERY_SAVE".Translate().ToUpper();
        public static string TextNext => "GALLERY_NEXT".Translate().ToUpper();
        public static string TextAddNewMedia => "GALLERY_ADD_MEDIA".Translate().ToUpper();
        public static string TextAddMoreMedias => "GALLERY_ADD_MORE_MEDIAS".Translate();
        public static string TextImageTooLarge => "GALLERY_IMAGE_EXCEED_SIZE_WARNING".Translate();
        public static string TextNoOwnedMedia => "GALLERY_WARNING_ONLY_SEE_OWNED_MEDIA".Translate();
        /// <summary>
        /// Uses the singular key only for exactly one item, so 0 and 5 both use the plural form.
        /// </summary>
        public string TotalSelectedImagesText => $"{SelectedList.Count} {(SelectedList.Count == 1 ? "GALLERY_MEDIA_CHOSEN_SINGULAR".Translate() : "GALLERY_MEDIA_CHOSEN".Translate())}";
        public string SelectAllImagesMediaText(int total) => $"{total} {(total == 1 ? "GALLERY_MEDIA_CHOSEN_SINGULAR".Translate() : "GALLERY_MEDIA_CHOSEN".Translate())}";
        public static string TextTagMedia => "GALLERY_TAG_MEDIA".Translate();
        public static string AddTagsText => "ACCESS_ADD_TAGS".Translate();
        public static string TextChooseAll => "GALLERY_PICK_ALL".Translate();
        public static string TextDeselectAll => "GALLERY_DESELECT_ALL".Translate();
        public static string TextMediaChosen => "GALLERY_MEDIA_CHOSEN".Translate();
        public static string TextDeleteMediaConfirmMessage => "GALLERY_WARNING_DELETE_MEDIA".Translate();
        public static string TextWarningTitle => "WARNING_MODAL".Translate();
        public static string AlbumWasUpdatedText => "ALBUM_WAS_UPDATED_TEXT".Translate();
        public static string OnlyImagesCanBeRotatedText => "ONLY_IMAGES_CAN_BE_ROTATED_INFO_TEXT".Translate();

        #endregion

        #region Methods

        public async Task<bool> SendRequest(IProcessingDelegate processingDelegate, bool shouldShowSuccessToast = false)
        {
            // Sends the local files through Utils.UploadFilesV2. A PushAttachmentException or a
            // null result yields false with no notification or cache change. The delegate is cast
            // explicitly, so a delegate not implementing IUploadingFileProcessingDelegate throws
            // InvalidCastException.
            long[] createdAlbumIds;

            try
            {
                createdAlbumIds = await this.Utils.UploadFilesV2(this, Album.Id, (IUploadingFileProcessingDelegate)processingDelegate);
            }
            catch (PushAttachmentException)
            {
                return false;
            }

            if (createdAlbumIds == null)
            {
                return false;
            }

            // The toast appears only when requested and at least one id came back. An empty array
            // still counts as success below.
            if (shouldShowSuccessToast && createdAlbumIds.Length > 0)
            {
                CommonServiceLocator.ServiceLocator.Current.GetInstance<Services.CrossPlatform.ICrossPlatformDialogService>().ShowToast(AlbumWasUpdatedText, AulaToast.AulaToastType.Success, true);
            }

            // Listeners are told about an update with the returned ids, and the cached GET_MEDIA
            // response for this album is removed so the next fetch reloads it.
            GalleryMessagingCenter.NotifyGalleryListChanged(this, new GalleryMessagingCenter.GalleryCreateChangeArguments(GalleryMessagingCenter.GalleryChangeType.Update, createdAlbumIds));
            Services.WebUtils.RequestCachingService.DeleteCachedResponse(Configuration.Urls.GET_MEDIA, Album.Id);
            return true;
        }

        #region Delete

        public async Task<bool> DeleteMedia(long[] mediaIds)
        {
            // The album id may be null when no album is set; it is passed on as is to the service
            // manager.
            return await _serviceManager.DeleteMediaAndClearRelevantCache(new DeleteMediaParameters()
            {
                MediaIds = mediaIds
            }, _album?.Id);
        }
        #endregion Delete

        public ConfirmBoxTexts GetPermissionText()
        {
            return new ConfirmBoxTexts
            {
                Description = "GALLERY_BLOCKED_COMMUNICATION_WARNING2".Translate()
            };
        }

        /// <summary>
        /// Positions are resolved against UploadList, so they refer to the upload subset rather
        /// than the full media list.
        /// </summary>
        public List<int> GetIndexesOfUploadFiles(List<AulaEditionMediaFileViewModel> files)
        {
            return this.Utils.GetListIndexesFromOriginalList(UploadList, files);
        }

        /// <summary>
        /// Resolved against DownloadedList, which depends on the same rights test as
        /// OwnedMediaList.
        /// </summary>
        public List<int> GetIndexesOfAttachedFiles(List<AulaEditionMediaFileViewModel> files)
        {
            return this.Utils.GetListIndexesFromOriginalList(DownloadedList, files);
        }

        async Task<MediaListViewModel> GetMediasInAlbum()
        {
            // Takes Limit and Index from the current Page, and statistics are not requested.
            var parameters = new Models.Gallery.GalleryParameters.GetMediaInAlbumFilter(withStatistics: false)
            {
                AlbumId = Album.Id,
                Limit = Limit,
                Index = Index,
            };

            return await _serviceManager.GetMediasInAlbumCachedFor15Minutes(parameters, true);
        }


        public async Task<List<AulaEditionMediaFileViewModel>> GetMedias()
        {
            // The fetched model is filtered for unviewable media before conversion. A missing
            // model or media list gives an empty list, and null entries are skipped.
            var model = await GetMediasInAlbum();
            GalleryFilterUtils.FilterUnviewableMediasAndUpdateMediaCount(model);

            return model?.MediaList?.Where(media =>media != null).Select(media =>new AulaEditionMediaFileViewModel(media)).ToList() ?? new List<AulaEditionMediaFileViewModel>();

        }

        public void SelectAll()
        {
            // Works as a toggle: the first call selects every owned item and the next call
            // deselects them. Items outside OwnedMediaList are left unchanged either way.
            SelectedAll = !SelectedAll;

            foreach (var item in MediaViewModelList.Where(item =>OwnedMediaList.Contains(item)))
            {
                item.IsSelected = SelectedAll;
            }
        }

        public void DeselectAll()
        {
            SelectedAll = false;

            foreach (var item in MediaViewModelList)
            {
                item.IsSelected = false;
            }
        }

        public void SetItem(AulaEditionMediaFileViewModel itemAtindex)
        {
            // Replaces every element equal to the argument, not just the first, keeping its
            // position in the list.
            for (var i = 0; i < MediaViewModelList.Count; i++)
            {
                if (MediaViewModelList[i].Equals(itemAtindex))
                {
                    MediaViewModelList[i] = itemAtindex;
                }
            }
        }

        #endregion Methods

        public async Task<bool> ShouldGoBack()
        {
            // Leaving is allowed at once when nothing is waiting to upload. Otherwise the confirm
            // dialog is shown and its answer is returned.
            return (UploadFiles.Any() == false) ||
                   await CommonServiceLocator.ServiceLocator.Current.GetInstance<Services.CrossPlatform.ICrossPlatformDialogService>()
                        .Show(new ConfirmBoxTexts
                        {
                            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                            Description = "GALLERY_WARNING_CANCEL_UPLOAD_PICTURES".Translate()
                        });
        }

        public static ConfirmBoxTexts NoMediaInAlbumConfirmBoxTexts => new ConfirmBoxTexts
        {
            Description = "GALLERY_WARNING_NO_MEDIA_IN_ALBUM".Translate(),
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };

        public ConfirmBoxTexts CheckIfMediaHasAny()
        {
            // Returns the confirm texts only when the list is empty; null means there is nothing
            // to confirm.
            if (MediaViewModelList.Any() == false)
            {
                return NoMediaInAlbumConfirmBoxTexts;
            }
            
            return null;
        }

        public static async Task<bool> ShouldDeleteMedia()
        {
            // Shows the delete warning and returns the user's answer; it reads no instance state,
            // so it can be called before an album is set.
            return await CommonServiceLocator.ServiceLocator.Current.GetInstance<Services.CrossPlatform.ICrossPlatformDialogService>().Show(
                new ConfirmBoxTexts
                {
                    OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle.ToUpper(),
                    Title = TextWarningTitle,
                    Description = TextDeleteMediaConfirmMessage,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                });
        }
    }
}
