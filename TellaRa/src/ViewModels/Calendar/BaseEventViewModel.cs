/*
 * Backs a calendar event for display, filtering and permission checks, filled from either a
 * detailed or a simple event DTO through the shared InitCommon step.
 * GetRelatedEntityAndProcessCommonEvents builds the list of filter entities (resources,
 * institutions, children, profile recipients, groups) an event is shown under, first through
 * GetRelatedEntity and then through ProcessRelatedEntityForCommonEvents. Ownership and visibility
 * checks read the current user from the ProfileManager, DelegateAccessManager and GroupManager
 * singletons. Subclasses supply the date logic (WillAppearInDate, GetTimeslotsInDate) and
 * ExtraInfo, and two static helpers ask the user to confirm deleting or editing someone else's
 * event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Interfaces;
using TellaRa.Interfaces.Calendar;
using TellaRa.Mapper;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Common;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.common;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.Calendar;

namespace TellaRa.ViewModels.Calendar;

public abstract class BaseEventViewModel : BaseViewModel
{
    /// <summary>
    /// Each event view model creates its own instance, and subclasses reach it through this
    /// protected field.
    /// </summary>
    protected readonly CalendarOverviewDomainService CalendarOverviewDomainService = new();

    public BaseEventViewModel()
    {
    }

    /// <summary>
    /// Null collections on the DTO become empty lists, so later LINQ calls such as
    /// Attachments.Any() and Recipients.Select() can run without null checks.
    /// </summary>
    public BaseEventViewModel(EventDetailsDto ev)
    {
        InitCommon(ev);
        Recipients = ev.Invitees?.ToList() ?? new List<EventProfile>();
        CoCreators = ev.CoOrganizers?.ToList() ?? new List<EventProfile>();
        GroupHomeRecipients = ev.InvitedGroupHomeChildren?.ToList() ?? new List<InvitedGroupHome>();
        Attachments = ev.Attachments?.Select(f => AulaFileResultViewModel.Create(f)).ToList() ??
                      new List<AulaFileResultViewModel>();
        HasAnyFiles = Attachments.Any();
        Description = ev.Description?.Html;
        // -1 marks a missing creator; IsCreator compares institution profile ids against this
        // value.
        CreatorInstProfileId = ev.Creator?.InstitutionProfileId ?? -1;
        CreatorProfileId = ev.Creator?.ProfileId ?? -1;
        // The display name is built by a ProfileRecipientViewModel that gets only the creator's
        // name and metadata, with every other argument null or a neutral default.
        CreatorAulaName = new ProfileRecipientViewModel(null, ev.Creator?.Name, null, null,
            null, PortalRole.Other, null, null, null, null, UserRelationType.Others, null,
            false, null, null, null, ev.Creator?.Metadata).DisplayName;
        CreatorRole = ev.Creator?.Role;
    }

    /// <summary>
    /// The simple DTO carries no attachment list, so HasAnyFiles comes from its flag. Attachments,
    /// Recipients, CoCreators, GroupHomeRecipients, Description and CreatorRole stay at their
    /// defaults in this path.
    /// </summary>
    public BaseEventViewModel(EventSimpleDto ev)
    {
        InitCommon(ev);
        HasAnyFiles = ev.HasAttachments ?? false;
        CreatorAulaName = ev.CreatorAulaName;
        CreatorInstProfileId = ev.CreatorInstProfileId ?? -1;
        CreatorProfileId = ev.CreatorProfileId ?? -1;
    }

    private void InitCommon(EventBaseClass ev)
    {
        EventId = ev.Id;
        AddedToInstitutionCalendar = ev.AddedToInstitutionCalendar;
        HideInOwnCalendar = ev.HideInOwnCalendar;
        ResponseDeadline = ev.ResponseDeadline;
        IsDeadlineExceeded = ev.IsDeadlineExceeded;
        InstitutionCode = ev.InstitutionCode;
        // An empty or null type string becomes EventType.Other; any other value goes through the
        // AutoMapper string-to-enum mapping.
        Type = string.IsNullOrEmpty(ev.Type) ? EventType.Other : AutoMapperConfig.AulaMapper.Map<EventType>(ev.Type);
        InviteeGroups = ev.InviteeGroups?.ToList() ?? new List<EventGroupWithRolesDTO>();
        InvitedGroups = ev.InvitedGroups?.ToList() ?? new List<SimpleGroupDto>();
        BelongsToProfiles = ev.BelongsToProfiles?.ToList() ?? new List<long>();
        BelongsToResources = ev.BelongsToResources?.ToList() ?? new List<long>();
        Title = ev.Title;
        ResponseStatus = ev.ResponseStatus;
        DirectlyRelated = ev.DirectlyRelated;
        ResponseRequired = ev.ResponseRequired ?? false;
    }

    public List<EventBelongToViewModel> GetRelatedEntityAndProcessCommonEvents(
        CalendarFilterViewModel calendarFilterViewModel,
        TimeslotInDate timeslot)
    {
        // GetRelatedEntity runs first and adds resources and the institution. The common step then
        // appends children or institutions, profile recipients and groups to that same list. The
        // timeslot is only used by the overridable first step.
        var models = GetRelatedEntity(calendarFilterViewModel, timeslot);
        ProcessRelatedEntityForCommonEvents(ref models, calendarFilterViewModel);
        return models;
    }

    public virtual List<EventBelongToViewModel> GetRelatedEntity(CalendarFilterViewModel calendarFilterViewModel,
        TimeslotInDate timeslot)
    {
        var models = new List<EventBelongToViewModel>();
        // Resources from the filter are kept only when their id is in BelongsToResources;
        // IsBelongToResourceId is virtual, so subclasses can change the match.
        if (calendarFilterViewModel != null && calendarFilterViewModel.ResourceViewModels.Any())
        {
            var recipients = calendarFilterViewModel.ResourceViewModels.ToList()
                .Where(re =>
                    IsBelongToResourceId(re.Id)
                ).Select(re => new EventBelongToViewModel(re)).ToList();

            models.AddRange(recipients);
        }

        // An institution is added only when the event is on the institution calendar and the
        // filter is viewing the school with the event's InstitutionCode.
        if (AddedToInstitutionCalendar && calendarFilterViewModel != null && calendarFilterViewModel.ViewingSchools.Any(vs =>
                vs.InstitutionCode == InstitutionCode))
        {
            Institution i = calendarFilterViewModel.ViewingSchools
                .First(vs => vs.InstitutionCode == InstitutionCode);
            if (i != null)
            {
                models.Add(new EventBelongToViewModel(i));
            }
        }

        return models;
    }


    public List<AulaFileResultViewModel> Attachments { get; set; }

    /// <summary>
    /// Computed again on each read, so it always reflects the current Attachments list.
    /// </summary>
    public List<AulaFileResultViewModel> AttachmentsWithoutMediaFiles => FileUtils.StripMediaFiles(Attachments).ToList();
    
    /// <summary>
    /// Each read builds a new ObservableCollection, so a binding gets a fresh instance rather than
    /// a live view.
    /// </summary>
    public ObservableCollection<AulaMediaResultViewModel> AttachmentsWithOnlyMediaFiles =>
        new (FileUtils.GetMediaFiles(Attachments).ToList());
    
    public bool HasAnyFiles { get; }
    public List<EventGroupWithRolesDTO> InviteeGroups { get; set; }

    public List<SimpleGroupDto> InvitedGroups { get; set; }
    public EventType Type { get; set; }

    public long EventId { get; set; }

    public bool AddedToInstitutionCalendar { get; private set; }
    public bool HideInOwnCalendar { get; private set; }

    public DateTime? ResponseDeadline { get; private set; }

    public bool IsDeadlineExceeded { get; private set; }

    public long CreatorProfileId { get; set; }

    public long CreatorInstProfileId { get; set; }

    public string CreatorAulaName { get; set; }

    public string Description { get; set; }

    public string Title { get; set; }

    public string InstitutionCode { get; set; }

    public List<EventProfile> Recipients { get; set; }

    public List<EventProfile> CoCreators { get; set; }

    public List<InvitedGroupHome> GroupHomeRecipients { get; set; }

    public List<long> BelongsToProfiles { get; set; }

    public List<long> BelongsToResources { get; set; }

    public virtual bool ShouldStrikeThroughText => false;

    public bool Private { get; set; }

    public bool ShowFirstTimeBadgeNoAlert { get; set; }

    public ResponseType? ResponseStatus { get; set; }

    public bool ResponseRequired { get; set; }

    public bool DirectlyRelated { get; set; }
    public PortalRole? CreatorRole { get; }
    /// <summary>
    /// True when any of the logged-in user's institution profile ids passes
    /// BelongsToInstitutionProfileId, including its guardian-child rule.
    /// </summary>
    public bool BelongsToLoggedInUser => ProfileManager.Instance.GenerateInstProfileIds(false)
        .Any(institutionProfileId => BelongsToInstitutionProfileId(institutionProfileId));

    //  participants in events can see the state(accept/decline) of the event but cannot change in the dashboard.
    public virtual bool ShouldShowEventState
    {
        get
        {
            // The group dashboard check comes first and ignores creator, delegate and guardian
            // rules.
            if (GroupManager.Instance.IsInGroupDashboard)
            {
                // in group dashboard, only groups participants can do the partial update to response status to accepted or decline
                // so we shouldn't show response status=declined events in group dashboard.  
                return ResponseStatus.HasValue && ResponseStatus != ResponseType.Declined;
            }

            // Events with no response or a declined response never show a state outside the group
            // dashboard.
            if (ResponseStatus == null || ResponseStatus == ResponseType.Declined)
            {
                return false;
            }

            //if the selected profile is group or non-group work as a delegate, we check the delegated user have the access to the logged in/delegatee profile.
            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                // When acting as a delegate, the event state shows if the delegate is the creator
                // or the event belongs to the delegate's institution profile.
                return IsCreator || BelongsToProfiles.Contains(DelegateAccessManager.Instance.CurrentDelegate
                    .InstitutionProfileId);
            }

            //if the selected profile is non-group, we check logged in user profiles respectively.
            var loggedInIds = ProfileManager.Instance.GenerateInstProfileIds(false);
            // canRead is true when any logged-in institution profile id appears in
            // BelongsToProfiles.
            var canRead = loggedInIds.Any(BelongsToProfiles.Contains);

            if (IsCreator)
                return true;

            // Guardians also need DirectlyRelated. Example: a guardian with an accepted event
            // listing one of their own ids but DirectlyRelated false gets false unless they
            // created it.
            return ProfileManager.Instance.IsGuardian() ? canRead && DirectlyRelated : canRead;
        }
    }

    public virtual bool IsEventStateAccepted => ShouldShowEventState && ResponseStatus == ResponseType.Accepted;

    /// <summary>
    /// does event belong to specified institutionProfileId, by default it will use BelongsToProfiles.If parameter is provided, we will use that parameter
    /// </summary>
    public bool BelongsToInstitutionProfileId(long institutionProfileId, List<long> institutionProfileIds = null)
    {
        // Passing a list lets callers test against ids other than this event's BelongsToProfiles.
        if (institutionProfileIds == null)
            institutionProfileIds = BelongsToProfiles;

        //check if the institution profile id for the child exist.
        var exist = institutionProfileIds.Contains(institutionProfileId);

        //children of loggedin guardian.
        var myChildrenList = ProfileManager.Instance.ChildrenIdList;

        // Non-null when the queried id is one of the logged-in guardian's children.
        var isMyChild = ProfileManager.Instance.Profile.Children.FirstOrDefault(x =>
            x.InstProfileId == institutionProfileId);

        //if the profile does not exist among recipients and loggedin profile is guardian and profileid selected is a child.
        //ex: if guardian selected second profile, filters the event having recipient ids of either the logged in user(guardian) or children from selected profile.
        if (!exist && ProfileManager.Instance.IsGuardian() && isMyChild != null && !myChildrenList.Any(
                cid => institutionProfileIds.Contains(cid)))
        {
            // Example: a guardian has children 10 and 11 and the event lists only [5]. Querying 10
            // gives exist false, isMyChild found, and no child in the list, so the result is true.
            // If the list were [11], querying 10 would return false.
            return true;
        }

        return exist;
    }

    public bool IsBelongToGroupId(long groupId)
    {
        // A null InvitedGroups yields false instead of throwing.
        return InvitedGroups?.Any(x => x.Id == groupId) ?? false;
    }

    public bool IsBelongToGroupOfGroupDashboard(long groupId)
    {
        // Matches on InvitedGroups ids, the same test as IsBelongToGroupId.
        return InvitedGroups?.Any(x => x.Id == groupId) ?? false;
    }

    public virtual bool IsBelongToResourceId(long resourceId)
    {
        // BelongsToResources is never null after InitCommon, which replaces a null source with an
        // empty list.
        return BelongsToResources.Contains(resourceId);
    }

    public abstract bool WillAppearInDate(DateTime date, params EventBelongToViewModel[] eventBelongTos);

    public abstract List<TimeslotInDate> GetTimeslotsInDate(DateTime date,
        CalendarFilterViewModel calendarFilterViewModel, params EventBelongToViewModel[] eventBelongToViewModels);

    public virtual string EventTitle(DateTime? date)
    {
        return Title;
    }

    public virtual string PortraitEventTitle(DateTime? date)
    {
        // The institution suffix is added only for events placed on the institution calendar.
        if (!AddedToInstitutionCalendar)
            return Title;

        // If the event's institution isn't among the profile's institutions, the plain title is
        // returned.
        var institution = ProfileManager.Instance.Profile.Institutions.FirstOrDefault(inst => inst.InstitutionCode == InstitutionCode);
        return institution == null
            ? Title
            : $"{Title} ({institution.Name}s {"CALENDAR_TAB_TITLE".Translate().ToLower()})";
    }

    public abstract string ExtraInfo { get; }

    /// <summary>
    /// An active delegate takes precedence; otherwise any of the profile's institution profiles can
    /// match. A null profile or institution list gives false.
    /// </summary>
    public bool IsCreator => DelegateAccessManager.Instance.CurrentDelegate != null
        ? DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId == CreatorInstProfileId
        : ProfileManager.Instance.Profile?.Institutions?.Any(i =>
            i.InstitutionProfileId == CreatorInstProfileId) ?? false;

    /// <summary>
    /// Returns an empty list when Recipients is null, which is the case for events built from the
    /// simple DTO.
    /// </summary>
    public List<long> InviteeInstitutionIds => Recipients?.Select(x => x.InstProfile.InstitutionProfileId)?.ToList() ??
                                               new List<long>();

    public virtual bool AllowToPartialUpdate =>
        PermissionManager.Instance.CanHandleOthersEvents(InstitutionCode);

    protected virtual void ProcessRelatedEntityForCommonEvents(ref List<EventBelongToViewModel> models,
        CalendarFilterViewModel calendarFilterViewModel)
    {
        // Guardian with more than one child: selected children the event belongs to are added
        // unless the filter shows only the user's own events. Employee with more than one
        // institution: selected institutions the event belongs to are added instead.
        if (ProfileManager.Instance.IsGuardian() && ProfileManager.Instance.Profile.Children.Count > 1)
        {
            if (!calendarFilterViewModel.ShowOnlyMyEvents)
                models.AddRange(ProfileManager.Instance.SelectedChildren.Where(c =>
                        BelongsToInstitutionProfileId(c.InstProfileId))
                    .Select(c => new EventBelongToViewModel(RecipientViewModel.CreateFrom(c))).ToList());
        }
        else if (ProfileManager.Instance.IsEmployee() &&
                 ProfileManager.Instance.Profile.Institutions.Count > 1)
        {
            models.AddRange(ProfileManager.Instance.SelectedInstitutions
                .Where(i => BelongsToInstitutionProfileId(i.InstitutionProfileId)).Select(c =>
                    new EventBelongToViewModel(c)).ToList());
        }

        if (calendarFilterViewModel != null && calendarFilterViewModel.FilterProfileRecipients.Any())
        {
            // Profile recipients without an institution profile id are skipped, because
            // BelongsToInstitutionProfileId needs one.
            var recipients = 
                calendarFilterViewModel.FilterProfileRecipients.Where(re =>
                        re.InstitutionProfileId.HasValue &&
                        BelongsToInstitutionProfileId(re.InstitutionProfileId.Value))
                    .Select(re => new EventBelongToViewModel(re)).ToList();


            models.AddRange(recipients);
        }

        if (calendarFilterViewModel != null && calendarFilterViewModel.FilterGroupsRecipients.Any())
        {
            // Group recipients with GroupId 0 are skipped before the InvitedGroups match.
            var recipients = calendarFilterViewModel.FilterGroupsRecipients
                .Where(re =>
                    re.GroupId != 0 && IsBelongToGroupId(re.GroupId))
                .Select(gr => new EventBelongToViewModel(gr)).ToList();

            models.AddRange(recipients);
        }
    }

    public static async Task<bool> ShowDeleteEventOrMeetingOfOthersWarning()
    {
        // Resolves to the dialog's result from the Yes/Cancel confirmation.
        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
            new ConfirmBoxTexts("CALENDAR_DELETE_EVENT_OF_OTHERS_WARNING".Translate())
            {
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            });
    }

    public static async Task<bool> ShowEditEventOrMeetingOfOthersWarning()
    {
        // Same Yes/Cancel confirmation as the delete warning, with the edit warning text.
        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
            new ConfirmBoxTexts("CALENDAR_EDIT_EVENT_OF_OTHERS_WARNING".Translate())
            {
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            });
    }
}
