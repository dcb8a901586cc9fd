/*
 * Drives the tag-editing page for either one media item or a batch. The constructor used decides
 * which of Media or Medias is set; the other stays null. For one item, Tags starts as a copy of
 * its tags and replaces them on save. For a batch, Tags starts empty and its entries are added to
 * each item. UpdateTags sends the changed media through the file service, raises change
 * notifications on success and rolls the tag lists back on failure.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.Models.Gallery;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;

namespace TellaRa.ViewModels.Gallery.Tagging
{
    public class MediaTaggingPageViewModel
    {
        /// <summary>
        /// Invoked after every successful save, following the matching change event.
        /// </summary>
        public Action ReloadThreadOnTagChanged;

        public List<ProfileRecipientViewModel> Tags { get; set; }

        public AulaMediaResultViewModel Media { get; private set; }
        public AulaMediaResultViewModel[] Medias { get; private set; }

        public object TitleIcon { get; set; }
        public MediaCreatorModel Creator { get; set; }

        public AlbumViewModel Album { get; set; }

        public static string PageTitle => "GALLERY_ALBUM_TAGS".Translate().ToUpper();
        public static string SaveButtonText => "BUTTON_SAVE".Translate();
        public static string SearchFieldText => "GALLERY_ALBUM_TAGS_SEARCH_FIELD".Translate();
        public static string AccessSearchForUserLabel => "GALLERY_SEARCH_PEOPLE".Translate();

        private readonly TaggingViewModelUtils _taggingVmUtils = new TaggingViewModelUtils();

        /// <summary>
        /// Read from the current profile on each access, so a change to the block takes effect
        /// without rebuilding the view model.
        /// </summary>
        private bool IsCommunicationBlocked => ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;
        public bool AllowToEditTagging
        {
            get
            {
                // Example: a single editable Media with no block gives true. In batch mode Media
                // is null, so every item in Medias must allow tag editing and the block must be
                // off; an empty Medias passes All. A blocked profile always gets false.
                if ((Media is null || !Media.AllowToEditTagging) || IsCommunicationBlocked)
                {
                    if (Medias is not null && Medias.All(media => media.AllowToEditTagging))
                        return !IsCommunicationBlocked;

                    return false;
                }

                return true;
            }

        }

        public MediaTaggingPageViewModel(AulaMediaResultViewModel media, AlbumViewModel album)
        {
            Media = media;
            Medias = null;
            // A new list, so page edits don't reach Media.Tags until UpdateTags assigns it. The
            // recipient objects inside it are still shared.
            Tags = media.Tags.ToList();

            var creator = Media?.Creator;

            if (creator != null)
            {
                Creator = new MediaCreatorModel
                {
                    Id = creator.InstProfileId,
                    InstitutionCode = creator.InstitutionCode,
                    InstitutionName = creator.InstitutionName,
                    Metadata = creator.Metadata,
                    Name = creator.Name,
                    ShortName = creator.ShortName,
                    ProfileId = creator.ProfileId,
                    Role = creator.Role
                };
            }

            InitCommon(album);
        }

        public MediaTaggingPageViewModel(AulaMediaResultViewModel[] medias, AlbumViewModel album)
        {
            Media = null;
            Medias = medias;
            Tags = new List<ProfileRecipientViewModel>();

            // The first item that has a creator supplies the batch creator, which later scopes
            // recipient search.
            var creator = Medias?.FirstOrDefault(x => x.Creator is not null)?.Creator;

            if (creator != null)
            {
                Creator = new MediaCreatorModel
                {
                    Id = creator.InstProfileId,
                    InstitutionCode = creator.InstitutionCode,
                    InstitutionName = creator.InstitutionName,
                    Metadata = creator.Metadata,
                    Name = creator.Name,
                    ShortName = creator.ShortName,
                    ProfileId = creator.ProfileId,
                    Role = creator.Role
                };
            }

            InitCommon(album);
        }

        /// <summary>
        /// Must run after Media or Medias is set, because AllowToEditTagging reads them. In batch
        /// mode Tags is still empty, so nothing changes.
        /// </summary>
        private void InitCommon(AlbumViewModel album)
        {
            Album = album;
            UpdateTagsRemovable();
        }

        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientViewModelForTagSelectionPage()
        {
            return SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(
                GetRecipientData,
                new SearchRecipientCellDataConfig(SearchRecipientTypeEnum.AllInDefault, false, false),
                false);
        }

        public List<ProfileRecipientViewModel> GetRecipientsForTagging(IEnumerable<IControlWithText> selectedData)
        {
            return _taggingVmUtils.GetRecipientsForTagging(selectedData);
        }

        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // The album creator's institution takes precedence over the media creator's. The
            // docType argument is not passed on; null is sent instead.
            return await _taggingVmUtils.GetTaggingDataSource(
                text,
                Album?.Creator?.InstitutionCode ?? Creator?.InstitutionCode,
                ctoken,
                null,
                SearchRecipientParameters.GroupSearchScopeEnum.Institutional);
        }

        public async Task<bool> UpdateTags()
        {
            var fileService = new TellaRa.ServiceManagers.FileServiceManager();
            // Both are references, not copies. In batch mode previousTags is null and only
            // tagsToRevert is used.
            var tagsToRevert = Tags;
            var previousTags = Media?.Tags;

            if (Media != null)
            {
                Media.Tags = Tags;
            }
            else
            {
                // Each item keeps its own tags and gains the page's tags. Distinct collapses
                // entries by ProfileRecipientViewModel's equality.
                Medias.ForEach(media =>
                    media.Tags = media.Tags.Concat(Tags).Distinct().ToList());
            }

            // A single request carries either the one item or the whole batch.
            var response = await fileService.UpdateAttachments(Media is not null ? new[] { Media } : Medias);

            if (response.Success)
            {
                if (Media is not null)
                {
                    OnTagChanged?.Invoke(Media);
                }
                else
                {
                    OnTagArrayChanged?.Invoke(Medias);
                    // Only the batch path also broadcasts the changed media ids to gallery
                    // listeners.
                    GalleryMessagingCenter.NotifyGalleryListChanged(this, new GalleryMessagingCenter.GalleryTagChangeMultipleMediasArguments(Medias.Select(x=>x.Id).ToArray()));
                }

                ReloadThreadOnTagChanged?.Invoke();
            }
            else
            {
                if (Media is not null)
                {
                    // Rollback restores the list the media had before this update.
                    Media.Tags = previousTags;
                }
                else
                {
                    // Rollback strips every entry of Tags from each item's list.
                    Medias.ForEach(media =>
                        media.Tags = media.Tags.Except(tagsToRevert).ToList());
                }
            }

            return response.Success;
        }

        /// <summary>
        /// Allow view richts to change tag list
        /// </summary>
        public void UpdateTagsRemovable()
        {
            // Without edit rights every tag is locked. With them, only tags that carry a ProfileId
            // are unlocked.
            if (!AllowToEditTagging)
            {
                foreach (var rec in Tags)
                    rec.Removable = false;
            }
            else
            {
                foreach (var rec in Tags.Where(x => x.ProfileId != null))
                    rec.Removable = true;
            }
        }

        /// <summary>
        /// Raised after a successful save: OnTagChanged in single mode, OnTagArrayChanged in batch
        /// mode.
        /// </summary>
        public event Action<AulaMediaResultViewModel> OnTagChanged;
        public event Action<AulaMediaResultViewModel[]> OnTagArrayChanged;
        public event Action OnConsentCheckFail;
    }
}
