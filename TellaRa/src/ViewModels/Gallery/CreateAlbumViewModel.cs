/*
 * Builds the create and edit screen for a gallery album and sends the album to the server. One
 * constructor starts a blank album, and the other loads an existing album and turns its shared
 * groups into recipient entries. CreateAlbum and UpdateAlbum first run the blocked-channel check
 * on the recipients and stop if it does not return true. They then send UnblockedRecipients, not
 * Recipients, as the album's shared groups. The recipient search and the service calls both read
 * Album.Institution, so Album must have an institution before they run.
 */
using System;
using System.Collections.Generic;
 using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.Institutions;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils.BlockedCommunication;
using I18NPortable;

namespace TellaRa.ViewModels.Gallery;

public class CreateAlbumViewModel : BaseViewModel, ICheckBlockCommuncationViewModel
{
    
    /// <summary>
    /// Static, so every instance of this view model uses the same service manager.
    /// </summary>
    private static readonly GalleryServiceManager _galleryServiceManager = new ();
    
    public CreateAlbumViewModel()
    {
        Album = new AlbumViewModel();
    }

    public CreateAlbumViewModel(AlbumViewModel albumViewModel)
    {
        Album = albumViewModel;
        // If Album is null, the null-conditional chain gives null, "is true" fails, and Recipients
        // starts as an empty list.
        Recipients = Album?.SharedGroups.Any() is true
            ? ISearchRecipientCellDataHelper.ConvertLinkedGroupIntoViewModel(Album?.SharedGroups)
            : new List<ISearchRecipientCellData>();

    }

    public AlbumViewModel Album { get; set; }
    public List<ISearchRecipientCellData> Recipients { get; set; } = new();
    public List<ISearchRecipientCellData> BCCRecipients { get; set; } = new();
    public static string PageCreateTitle => "GALLERY_CREATE_ALBUM".Translate().ToUpper();
    public static string PageUpdateTitle => "GALLERY_EDIT_ALBUM".Translate().ToUpper();
    public static string SaveButtonText => "GALLERY_SAVE".Translate().ToUpper();
    public static string TitleText => "GALLERY_ALBUM_TITLE".Translate().ToUpper();
    public static string TitlePlaceHolderText => "GALLERY_WRITE_HERE".Translate();
    public static string DescriptionText => "GALLERY_ALBUM_DESCRIPTION".Translate().ToUpper();
    public static string DescriptionPlaceHolderText => "GALLERY_WRITE_HERE".Translate();
    public static string ShareWithText => "GALLERY_SHARE_WITH".Translate().ToUpper();
    public static string ShareWithPlaceHolderText => "GALLERY_SEARCH_GROUP".Translate();
    public static string InstitutionTitleText =>  "GALLERY_ALBUM_INSTITUTION".Translate().ToUpper();
    public static string AddMediasText => "GALLERY_ADD_MEDIA".Translate();
    public static string AddTagsText => "ACCESS_ADD_TAGS".Translate();
    public static string EditAlbumInfoText => "EDIT_ALBUM_INFO_TEXT".Translate();
    
    public long SenderInstId => Album.Institution.InstitutionProfileId;
    public List<ISearchRecipientCellData> UnblockedRecipients { get; set; }
    public List<ISearchRecipientCellData> UnblockedBCCRecipients { get; set; }
    public List<ISearchRecipientCellData> AdditionalRecipients { get; set; }
    public List<ISearchRecipientCellData> UnblockedAdditionalRecipients { get ; set ; }
    
    public List<InstitutionViewModel> InstitutionProfilesThatCanHandleMedia => 
        Utils.GetInstitutionViewModelsForLoggedInUser()
            .Where(x => PermissionManager.Instance.CanHandleMedia(GroupManager.Instance.ChoosingGroup?.Id, x.InstitutionCode))
            .ToList();
    
    /// <summary>
    /// A saved album has an Id, so an Id picks the edit title and no Id picks the create title.
    /// </summary>
    public string PageTitle => Album.Id.HasValue ? PageUpdateTitle : PageCreateTitle;

    /// <summary>
    /// Gives false when Album is null.
    /// </summary>
    public bool AllowEdit => Album?.AllowToEditMetadata ?? false;

    public bool AllowToShare => !GroupManager.Instance.IsInGroupDashboard;
    /// <summary>
    /// True only when the album is saved and its metadata may be edited; a new album or a read-only
    /// saved album gives false.
    /// </summary>
    public bool IsEditingAlbum => Album?.Id.HasValue is true && AllowEdit;

    public void BindGroupInfo(Models.Groups.Group group)
    {
        // Adds the group as the only recipient when none exist yet, and marks it not removable.
        // Recipients that are already there, for example from an existing album, are kept as they
        // are.
        if (Recipients is null || !Recipients.Any())
        {
            var recipient = RecipientViewModel.CreateFrom(group);
            recipient.Removable = false;
            Recipients = new List<ISearchRecipientCellData>() { recipient };
        }
    }
    
    /// <summary>
    /// The result is nullable, and both callers treat null the same as false.
    /// </summary>
    async Task<bool?> CheckRecipientsForBlockedChannels()
    {
        return await new BlockedCommunicationHelper(new MessageServiceManager())
            .CheckGroupRecipientsForBlockedChannels(this);
    }

    public async Task<AlbumViewModel> CreateAlbum()
    {
        var checkBlockedChannelsResult = await CheckRecipientsForBlockedChannels();
        // GetValueOrDefault turns null into false, so a null or false check returns null and no
        // album is created.
        if (!checkBlockedChannelsResult.GetValueOrDefault()) return null;
        
        var createAlbumParameters = new CreateAlbumParameters
        {
            Title = Album.Title,
            SharedWithGroups = ISearchRecipientCellDataHelper.ConvertIntoLinkedGroupRequestModel(UnblockedRecipients).ToArray(),
            CreatorInstitutionProfileId = Album.Institution.InstitutionProfileId,
            Description = Album.Description,
        };
        // After the album is created, it is read back through the media-in-album call using the
        // new id. If that call gives no album, the local Album is kept and returned.
        var newAlbumId = await _galleryServiceManager.CreateAlbum(createAlbumParameters);
        var mediasInAlbum = await _galleryServiceManager.GetMediasInAlbum(new GetMediaInAlbumFilter(false){ AlbumId = newAlbumId});
        Album = mediasInAlbum?.Album ?? Album;
        return Album;
    }

    /// <summary>
    /// The search is multi-select over subgroups, including their descendant groups. It runs on
    /// first focus only for employees and is tied to the SHARE_MEDIA permission.
    /// </summary>
    public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientViewModel() => SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(SearchShareWithGroupsTask,
        config: new SearchRecipientCellDataConfig(SearchRecipientTypeEnum.SubGroup, showDescendantGroups:true ),
        isSingleSelection: false,
        allowCallOnInitialFocus: ProfileManager.Instance.IsEmployee(),[
            PermissionEnum.SHARE_MEDIA
        ]);
    
    public async Task<bool> UpdateAlbum()
    {
        var checkBlockedChannelsResult = await CheckRecipientsForBlockedChannels();
        // Returns false without calling the server when the blocked-channel check is null or
        // false.
        if (!checkBlockedChannelsResult.GetValueOrDefault()) return false ;
        
        var createAlbumParameters = new CreateAlbumParameters
        {
            Title = Album.Title,
            AlbumId = Album.Id,
            SharedWithGroups = ISearchRecipientCellDataHelper.ConvertIntoLinkedGroupRequestModel(UnblockedRecipients).ToArray(),
            CreatorInstitutionProfileId = Album.Creator.Id,
            Description = Album.Description,
        };
        return await _galleryServiceManager.UpdateAlbum(createAlbumParameters);
    }

    /// <summary>
    /// Searches in the gallery module within the album's institution. When the caller gives no
    /// document type, it looks for groups.
    /// </summary>
    async Task<IEnumerable<CustomViews.AutoComplete.Models.IAutoCompleteGroupData<Interfaces.IControlWithText>>>
        SearchShareWithGroupsTask(
            string text, CancellationToken ctoken, Models.Search.RequestModels.SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null) =>
        await RecipientViewModel.GetAutoCompleteGroupDatas(
            new Models.Search.RequestModels.SearchRecipientParameters(text, true)
            {
                FromModule = Models.Search.RequestModels.SearchRecipientParameters.SearchRecipientModuleEnum.Gallery,
                DocTypes = docType ?? Models.Search.RequestModels.SearchRecipientParameters.SearchRecipientDocTypeEnum.Group,
                InstCode = Album.Institution.InstitutionCode
            }, ctoken);
}
