/*
 * Backs an edit form that applies one title, description and tag set to one or more media files.
 * Recipient search goes through a shared tagging helper and is scoped to one institution, taken
 * from an explicit code, the album creator or the first media creator. Save validates the view
 * model and, only on success, writes the form values into every item in DataList. With a single
 * item its tags are replaced; with several, the form's tags are merged into each item's own tags.
 * Edit rights come from the first item that has a remote file.
 */
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Gallery.Tagging;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static TellaRa.Models.Search.RequestModels.SearchRecipientParameters;

namespace TellaRa.ViewModels.Gallery
{
    public class TagMediaViewModel : IViewModelValidation
    {
        public List<ProfileRecipientViewModel> RecipientsTagged { get; set; } = new List<ProfileRecipientViewModel>();

        public List<AulaEditionMediaFileViewModel> DataList { get; set; } = new List<AulaEditionMediaFileViewModel>();

        public bool IsComingFromAttachments { get; set; }

        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        private readonly TaggingViewModelUtils _taggingUtils = new TaggingViewModelUtils();

        /// <summary>
        /// Only the first entry with a remote file decides. When no entry has one, or DataList is
        /// empty, editing is allowed.
        /// </summary>
        public bool CanEditMetadataOfMedia => DataList.Where(x => x.RemoteFileViewModel != null).Select(x => x.RemoteFileViewModel).FirstOrDefault()?.AllowToEditMetadata ?? true;
        public bool CanEditTagging => DataList.Where(x => x.RemoteFileViewModel != null).Select(x => x.RemoteFileViewModel).FirstOrDefault()?.CurrentUserCanEditTags ?? true;

        public string Title { get; set; }
        public string Description { get; set; }
        public AlbumViewModel Album { get; set; }
        public string ScopingInstitutionCode { get; set; }

        public static string TextDone => "ONBOARDING_LAST_STEP_DONE".Translate().ToUpper();
        public static string TextTagFollowing => "GALLERY_TAG_THE_FOLLOWING".Translate();
        public static string TextDescription => "GALLERY_ALBUM_DESCRIPTION".Translate().ToUpper();
        public static string TextWriteHere => "GALLERY_WRITE_HERE".Translate();
        public static string TextTag => "GALLERY_ALBUM_TAG".Translate().ToUpper();
        public static string TextTitle => "GALLERY_ALBUM_TITLE".Translate().ToUpper();
        public static string TextDetails => "GALLERY_DETAILS_HEADER".Translate().ToUpper();
        public static string TextTagPlaceholder => "GALLERY_SEARCH_PEOPLE".Translate();
        public static string TextWarningTitle => "WARNING_MODAL".Translate();
        public static string TextAccessTagEditField => "ACCESS_TAG_EDIT".Translate();

        private async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text, CancellationToken ctoken, SearchRecipientDocTypeEnum? docType = null)
        {
            var institutionCode = GetInstitutionCodeToScopeSearch();

            return await _taggingUtils.GetTaggingDataSource(
                text,
                institutionCode,
                ctoken,
                docType,
                GroupSearchScopeEnum.Institutional);
        }

        private string GetInstitutionCodeToScopeSearch()
        {
            // An explicitly set code wins; an empty string counts as unset.
            if (!string.IsNullOrEmpty(ScopingInstitutionCode))
                return ScopingInstitutionCode;

            var institutionCodeFromMedia = DataList.Select(x => x.RemoteFileViewModel).FirstOrDefault(y => y?.Creator is not null)?.Creator?.InstitutionCode;
            // The album creator's code takes precedence over the media creator's. The result is
            // null when neither exists.
            return Album?.Creator?.InstitutionCode ?? institutionCodeFromMedia;
        }

        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetTagSelectionPageViewModel()
        {
            // Wraps GetRecipientData as the page's data source, so each search re-reads the
            // current scoping values.
            return SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(new AutoCompleteControlSelectionPageViewModel.DataSourceDelegate(GetRecipientData), SearchRecipientTypeEnum.AllInDefault);
        }

        public List<ProfileRecipientViewModel> GetRecipientsForTagging(IEnumerable<IControlWithText> selectedData)
        {
            return _taggingUtils.GetRecipientsForTagging(selectedData);
        }

        public async Task<bool> Save()
        {
            // When validation fails nothing is written, and every item keeps its previous title,
            // description and tags.
            var result = await ValidatorManager.Validate(this);
            if (result.Success)
            {
                foreach (var taggableMedia in DataList)
                {
                    // Example: a single item tagged A and B, with RecipientsTagged holding only B,
                    // ends with just B, so removals take effect. With several items, an item
                    // tagged A gains B and keeps A. Duplicates are collapsed on the pair of
                    // ProfileId and InstitutionProfileId.
                    taggableMedia.RecipientsTaggedList = DataList.Count == 1
                            ? RecipientsTagged.OfType<ProfileRecipientViewModel>().ToList()
                            : taggableMedia.RecipientsTaggedList.Concat(RecipientsTagged.OfType<ProfileRecipientViewModel>()).DistinctByCustom(x => new { x.ProfileId, x.InstitutionProfileId }).ToList();

                    taggableMedia.Title = Title;
                    taggableMedia.Description = Description;
                }
            }

            return result.Success;
        }

        /// <summary>
        /// Allow view richts to change tag list
        /// </summary>
        public void UpdateTagsRemovable()
        {
            // Without edit rights every tag is locked. With them, only tags that carry a ProfileId
            // are unlocked; tags without one keep their current Removable value.
            if (!CanEditTagging)
            {
                foreach (var rec in RecipientsTagged)
                    rec.Removable = false;
            }
            else
            {
                foreach (var rec in RecipientsTagged.Where(x => x.ProfileId != null))
                    rec.Removable = true;
            }
        }

        public bool ShouldShowTitle { get; set; } = true;
        public bool ShouldShowDescription { get; set; } = true;
    }
}
