/*
 * Builds display data for a calendar event's details: recipient lists filtered by response, text
 * for the old start and end of a non-repeating event, and translated participant counts.
 * GetRecipientLabelViewModelForAdultAndChildParticipants joins GetFilteredListSharedWithRecipients
 * and ShouldShowAnswerSubtitle into one label view model. The class holds no state, and its text
 * comes from resource keys passed by name to Translate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.ViewModels;
using TellaRa.Resx;
using TellaRa.ViewModels.Calendar.Repeat;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using static TellaRa.Utils.StringUtils;
using static TellaRa.Utils.DateUtils;
using static I18NPortable.Extensions;

namespace TellaRa.DomainService.Calendar;

public class EventDetailsDomainService
{
    #region Methods

    /// <summary>
    /// Profiles come first, then group homes. With a filter, each side keeps only entries whose
    /// response matches it; with no filter, both lists are returned whole.
    /// </summary>
    public List<ProfileRecipientViewModel> GetFilteredListSharedWithRecipients(
        List<EventProfile> eventProfiles,
        List<InvitedGroupHome> groupHomes,
        ResponseType? filterResponseType = null)
    {
        List<ProfileRecipientViewModel> filteredViewModels = new List<ProfileRecipientViewModel>();
        
        if (filterResponseType != null)
        {
            filteredViewModels = eventProfiles
                .Where(x => x.ResponseType == filterResponseType)
                .Select((swip => RecipientViewModel.CreateFrom(swip.InstProfile)))
                .Concat(groupHomes
                    .Where(x => x.responseType == filterResponseType)
                    .Select(RecipientViewModel.CreateFrom))
                .ToList();
        }
        else
        {
            filteredViewModels = eventProfiles
                .Select(swip => RecipientViewModel.CreateFrom(swip.InstProfile))
                .Concat(groupHomes.Select(RecipientViewModel.CreateFrom))
                .ToList();
        }

        return filteredViewModels;
    }
    
    public string GetOldDateOrStartDateTimeText(DateTime? oldStartDateTime,
        DateTime? oldEndDateTime, RepeatTypeData repeatTypeData,
        string oldStartTimeText)
    {
        if (!oldStartDateTime.HasValue || !oldEndDateTime.HasValue)
        {
            return string.Empty;
        }

        // Only non-repeating events get old date text, so any other repeat type gives an empty
        // string.
        if (repeatTypeData.RepeatType != RepeatType.Never)
        {
            return string.Empty;
        }

        // When CompareDates returns 0, only the formatted start is shown. Otherwise the text is
        // the capitalised "from" word, the old start time text and the formatted start.
        return CompareDates(oldStartDateTime.Value, oldEndDateTime.Value) == 0 ? 
            oldStartDateTime.Value.GetCommonDateTimeFormat() : $"{nameof(AppResources.ALERT_FROM).Translate().ToUpperFirstCharacter()} {oldStartTimeText} {oldStartDateTime.Value.GetCommonDateTimeFormat()}";
    }
    
    public string GetOldStartTimeEndTimeOrEndDateTimeText(DateTime? oldStartDateTime,
        DateTime? oldEndDateTime, RepeatTypeData repeatTypeData,
        string oldStartTimeText, string oldEndTimeText)
    {
        if (!oldStartDateTime.HasValue || !oldEndDateTime.HasValue)
        {
            return string.Empty;
        }

        if (repeatTypeData.RepeatType != RepeatType.Never)
        {
            return string.Empty;
        }

        // When CompareDates returns 0, the text reads "from" start time, lowercase "to", end time.
        // Otherwise it gives "to", the old end time text and the formatted end, pairing with
        // GetOldDateOrStartDateTimeText.
        return CompareDates(oldStartDateTime.Value, oldEndDateTime.Value) == 0
            ? $"{nameof(AppResources.ALERT_FROM).Translate().ToUpperFirstCharacter()} {oldStartTimeText} {nameof(AppResources.MESSAGE_LABEL_TO).Translate().ToLower()} {oldEndTimeText}"
            : $"{nameof(AppResources.MESSAGE_LABEL_TO).Translate()} {oldEndTimeText} {oldEndDateTime.Value.GetCommonDateTimeFormat()}";
    }
    
    public bool ShouldShowAnswerSubtitle(
        bool doRequestNumberOfParticipants,
        ResponseType? filterResponseType = null)
    {
        // A null filter never equals Accepted, so the subtitle shows only when counts are
        // requested and the list is filtered to accepted answers.
        return doRequestNumberOfParticipants && filterResponseType == ResponseType.Accepted;
    }
    
    public RecipientLabelViewModel GetRecipientLabelViewModelForAdultAndChildParticipants(
        List<EventProfile> recipients, 
        List<InvitedGroupHome> groupHomeRecipients, 
        bool doRequestNumberOfParticipants, 
        ResponseType? filterResponseType = null)
    {
        var filteredRecipients = 
            GetFilteredListSharedWithRecipients(recipients, groupHomeRecipients, filterResponseType);
        var shouldShowAnswerSubtitle = ShouldShowAnswerSubtitle(doRequestNumberOfParticipants, filterResponseType);
        
        // With the subtitle, recipients are grouped by portal role under the translated answered
        // text. Without it, there is no grouping and the subtitle is null.
        var recipientLabelViewModel = new RecipientLabelViewModel(
            filteredRecipients,
            10,
            shouldShowAnswerSubtitle ? RecipientFilterGrouping.PortalRole : RecipientFilterGrouping.None,
            shouldShowAnswerSubtitle ? nameof(AppResources.CALENDAR_ANSWERED).Translate() : null);

        return recipientLabelViewModel;
    }
    
    public string GetAcceptedParticipantsString(int sumOfAcceptedAnswers, int sumOfAllAcceptedAdultParticipants,
        int sumOfAllAcceptedChildParticipants)
    {
        var acceptedAnswersLabel = nameof(AppResources.CALENDAR_ACCEPTED_ANSWERS).Translate();
        // Only a count of exactly 1 uses the singular key, so 1 gives the singular label while 0
        // and 2 give the plural.
        var adultsLabel = (sumOfAllAcceptedAdultParticipants == 1 ? nameof(AppResources.CALENDAR_ADULTS_SINGULAR) : nameof(AppResources.CALENDAR_ADULTS_PLURAL)).Translate();
        var childrenLabel = (sumOfAllAcceptedChildParticipants == 1 ? nameof(AppResources.CALENDAR_CHILDREN_SINGULAR) : nameof(AppResources.CALENDAR_CHILDREN_PLURAL)).Translate();

        // The translated accepted-answers text is a format string whose placeholders 0 to 4 take
        // the answers, the adult count, the adult label, the child count and the child label.
        return string.Format(acceptedAnswersLabel, sumOfAcceptedAnswers, sumOfAllAcceptedAdultParticipants, adultsLabel, sumOfAllAcceptedChildParticipants, childrenLabel);
    }

    public static string GetAdultsString(int? adults)
    {
        // A null count yields "0 " plus the plural label, but a non-null count yields only the
        // label with no number.
        if (adults is null)
            return "0 " + nameof(AppResources.CALENDAR_ADULTS_PLURAL).Translate();

        return (adults == 1
            ? nameof(AppResources.CALENDAR_ADULTS_SINGULAR)
            : nameof(AppResources.CALENDAR_ADULTS_PLURAL)).Translate();
    }

    public static string GetChildrenString(int? children)
    {
        // Same rule as GetAdultsString: null gives "0 " and the plural, and any other value gives
        // only the label.
        if (children is null)
            return "0 " + nameof(AppResources.CALENDAR_CHILDREN_PLURAL).Translate();

        return (children == 1
            ? nameof(AppResources.CALENDAR_CHILDREN_SINGULAR)
            : nameof(AppResources.CALENDAR_CHILDREN_PLURAL)).Translate();
    }
    #endregion
    
    
}
