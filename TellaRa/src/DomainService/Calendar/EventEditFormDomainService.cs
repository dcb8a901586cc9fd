using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar.Event;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.Repeat;

using static TellaRa.Utils.DateUtils;

namespace TellaRa.DomainService.Calendar;

public class EventEditFormDomainService
{
    public static bool ShouldShowInvitedGroupsAndSubGroupsText(
        IEnumerable<EventGroupWithRolesDTO> existingGroups,
        IEnumerable<IControlWithText> selectedData)
    {
        // The groups text is shown when the event already has groups or the current selection
        // contains a whole group or a group role. A null selection counts as no selection.
        return existingGroups.Any() || (selectedData?.Any(recipient =>
            recipient is GroupRecipientViewModel ||
            recipient is RecipientRoleGroupingViewModel) ?? false);
    }

    public static string GetInvitedGroupsAndSubGroupsName(
        IEnumerable<EventGroupWithRolesDTO> existingGroups,
        IEnumerable<IControlWithText>? selectedData)
    {
        var invitedGroupsAndSubGroupsName = new List<string>();

        // Existing groups are converted to recipient view models first, so that they merge with
        // the new selection. Role sets of the same group are combined instead of appearing twice.
        var allGroupWithRolesModels =
            GetAllGroupWithRolesModels(GetRecipientViewModels(existingGroups)
                .Concat(selectedData ?? []));
        
        invitedGroupsAndSubGroupsName.AddRange(allGroupWithRolesModels
            .Select(ConstructGroupsAndSubGroupsName));

        return string.Join(", ", invitedGroupsAndSubGroupsName);
    }

    public static List<Models.Calendar.CreateEvent.InviteeGroupRequest> GetInviteeGroupsForRequest(
        List<EventGroupWithRolesDTO> existingGroups,
        IEnumerable<IControlWithText> groupsAndSubGroups)
    {
        var allGroupWithRolesModels =
            GetAllGroupWithRolesModels(GetRecipientViewModels(existingGroups)
                .Concat(groupsAndSubGroups ?? []));
        
        // Roles are sorted by their portal role string so that the request lists them in the same
        // order every time.
        return allGroupWithRolesModels
            .Select(groupWithRoles => new Models.Calendar.CreateEvent.InviteeGroupRequest
            {
                GroupId = groupWithRoles.Id,
                PortalRoles = groupWithRoles.PortalRoles
                    .Select(x => x.ToPortalRoleString())
                    .OrderBy(s => s)
                    .ToList()
            })
            .ToList();
    }
    #region General Methods
    /// <summary>
    /// Gets a list of recipient view models based on the existing group data.
    /// </summary>
    /// <param name="existingGroups">The existing group data.</param>
    /// <returns>A list of recipient view models.</returns>
    public static List<IControlWithText> GetRecipientViewModels(
        IEnumerable<EventGroupWithRolesDTO> existingGroups)
    {
        List<IControlWithText> recipients = new();

        foreach (var groupWithRoles in existingGroups ?? new List<EventGroupWithRolesDTO>())
        {
            // If all roles are there, then the recipients will only contain the complete group
            if (groupWithRoles.InvitedPortalRoles.Count == 3)
            {
                recipients.Add(new GroupRecipientViewModel()
                {
                    GroupId = groupWithRoles.Group.Id,
                    GroupNameWithoutMetadata = groupWithRoles.Group.Name
                });
            }
            // Otherwise, add each role separately
            else
            {
                // Roles that do not map to a portal role fall back to the enum default value.
                recipients.AddRange(groupWithRoles.InvitedPortalRoles
                    .Select(role => new RecipientRoleGroupingViewModel()
                    {
                        GroupId = groupWithRoles.Group.Id,
                        GroupName = groupWithRoles.Group.Name,
                        PortalRole = role.ToPortalRoleEnum().GetValueOrDefault()
                    })
                    .OrderBy(vm => vm.PortalRole.ToFriendlyString()));
            }
        }

        return recipients;
    }

    /// <summary>
    /// Gets all group-with-roles models that represent the selected recipients in an <see cref="IControlWithText"/> list.
    /// </summary>
    /// <param name="selectedData">Selected recipients.</param>
    /// <returns>List of groups and their respective roles.</returns>
    public static List<SimpleGroupWithRolesModel> GetAllGroupWithRolesModels(
        IEnumerable<IControlWithText>? selectedData)
    {
        // Filter/cast only the data that is in fact a group or a role of a group
        var filteredData = selectedData?.Where(recipient =>
            recipient is GroupRecipientViewModel ||
            recipient is RecipientRoleGroupingViewModel);

        // Create an empty collection as fallback in case of the filtered data being null, so that we can still attempt to iterate it
        filteredData ??= new List<IControlWithText>();
        var groupsWithRoles = new List<SimpleGroupWithRolesModel>();

        // If a group is to be added to the participants, it will displace its subgroups.
        // Otherwise, a subgroup will overwrite its own roles and those will be added, but the group shouldn't be added unless coming from the previous scenario.
        foreach (var recipient in filteredData)
        {
            if (recipient is GroupRecipientViewModel group)
            {
                var existingIndex = groupsWithRoles.FindIndex(x => x.Id == group.GroupId);
                var allRoles = new List<PortalRole>()
                    { PortalRole.Guardian, PortalRole.Child, PortalRole.Employee };

                // A whole group widens any roles already gathered for the same id to all three.
                // Order does not matter: a role arriving later is added to a set that already
                // holds it.
                if (existingIndex > -1)
                {
                    // Overwrite
                    groupsWithRoles[existingIndex].PortalRoles = new HashSet<PortalRole>(allRoles);
                }
                else
                {
                    groupsWithRoles.Add(new SimpleGroupWithRolesModel()
                    {
                        Id = group.GroupId,
                        Name = group.GroupNameWithoutMetadata,
                        PortalRoles = new HashSet<PortalRole>(allRoles)
                    });
                }
            }
            else
            {
                // Subgroup
                var subGroup = (RecipientRoleGroupingViewModel)recipient;
                var existingIndex = groupsWithRoles.FindIndex(x => x.Id == subGroup.GroupId);

                // Roles of the same group gather into one entry. A duplicate role has no effect
                // because PortalRoles is a set.
                if (existingIndex > -1)
                {
                    // Add role (if it doesn't exist: this is a HashSet so it will only add it once)
                    groupsWithRoles[existingIndex].PortalRoles.Add(subGroup.PortalRole);
                }
                else
                {
                    groupsWithRoles.Add(new SimpleGroupWithRolesModel()
                    {
                        Id = subGroup.GroupId,
                        Name = subGroup.GroupName,
                        PortalRoles = new HashSet<PortalRole> { subGroup.PortalRole }
                    });
                }
            }
        }

        groupsWithRoles.ForEach(r =>
        {
            // The set is rebuilt in friendly-name order so that displayed role lists are
            // alphabetical. This relies on the set keeping insertion order.
            r.PortalRoles = new HashSet<PortalRole>(r.PortalRoles
                .OrderBy(role => role.ToFriendlyString()));
        });

        return groupsWithRoles;
    }

    /// <summary>
    /// Constructs basic information about a <see cref="SimpleGroupWithRolesModel"/> via its string representation.
    /// </summary>
    /// <param name="groupWithRoles">Group for construction info.</param>
    /// <returns>A string containing the basic information about the group.</returns>
    public static string ConstructGroupsAndSubGroupsName(SimpleGroupWithRolesModel groupWithRoles)
    {
        // Not all roles, construct the name with the roles in parenthesis.
        if (groupWithRoles.PortalRoles.Count != 3)
        {
            // For example, "Class 3A (Child, Guardian)" for two roles. A name with all 3 roles is
            // returned bare.
            return groupWithRoles.Name + " (" + string.Join(", ",
                groupWithRoles.PortalRoles.Select(x => x.ToFriendlyString()).ToList()) + ")";
        }

        // Return just the name if all roles are invited.
        return groupWithRoles.Name ?? "";
    }

    #endregion

    #region Repeat Pattern

        public static bool IsFirstOccurenceEndTimeInThePast(DateTime startTime, RepeatTypeData repeatType,
            DateTime endTime,
            bool isAllDay, DateTime currentTime)
        {
            switch (repeatType)
            {
                case RepeatTypeNever:
                    // Non-repeating events compare the actual end. All-day events compare by date
                    // only, while timed events ignore seconds. A result of -1 means the end is
                    // already before now.
                    return isAllDay ? CompareDates(endTime, currentTime) == -1 : endTime.CompareDatesIgnoringSeconds(currentTime) == -1;
                case RepeatTypeDaily:
                case RepeatTypeMonthly:
                    // We need start date's date with end date's time.
                    var firstOccurenceEnd = new DateTime(startTime.Year, startTime.Month, startTime.Day, endTime.Hour,
                        endTime.Minute, endTime.Second);
                    return isAllDay ? CompareDates(firstOccurenceEnd, currentTime) == -1 : firstOccurenceEnd.CompareDatesIgnoringSeconds(currentTime) == -1;
                case RepeatTypeWeekly weekly:
                    // We need start date's date with end date's time.
                    var weeklyOccurenceEnd = new DateTime(startTime.Year, startTime.Month, startTime.Day, endTime.Hour,
                        endTime.Minute, endTime.Second);
                    // If no weekday is selected, this stays DateTime.MinValue, which always
                    // compares as in the past.
                    DateTime firstOccurence = new DateTime();
                    var startDay = (int)weeklyOccurenceEnd.DayOfWeek;
                    var days = weekly.GetWeekDaysForApi();
                    // The search starts on the start day itself and walks forward up to 6 days to
                    // the first selected weekday. days is indexed by DayOfWeek (0 = Sunday). For
                    // example, a Friday start (5) with only Monday selected gives i = 3.
                    for (var i = 0; i < 7; i++)
                    {
                        if (days[(startDay + i) % 7])
                        {
                            firstOccurence = weeklyOccurenceEnd + TimeSpan.FromDays(i);
                            break;
                        }
                    }

                    return isAllDay ? CompareDates(firstOccurence, currentTime) == -1 : firstOccurence.CompareDatesIgnoringSeconds(currentTime) == -1;
            }

            // Repeat types not listed above are never treated as past.
            return false;
        }

        public static bool ShouldUpdateStartDateToFirstOccurrenceFromRepeatWeeklyPattern(
            RepeatTypeWeekly? weekly,
            DateTime startDate)
        {
            // This is true only when the start's weekday is present in the pattern and deselected.
            // A null pattern or a missing weekday yields false.
            return weekly?.SelectedDaysInWeek
                .FirstOrDefault(x => x.DayOfWeek == startDate.DayOfWeek)?.IsSelected == false;
        }

        public static DateTime GetStartDateOfFirstOccurrenceFromRepeatWeeklyPattern(
            RepeatTypeWeekly? weekly,
            DateTime startDate)
        {
            if (weekly == null)
            {
                return startDate;
            }

            var firstOccurrenceDateTime = startDate;
            var weeklyDays = weekly.SelectedDaysInWeek.ToList();
            // The loop runs only while some day is selected, so an empty selection returns the
            // start date unchanged instead of looping forever.
            while (weeklyDays.Any(day => day.IsSelected))
            {
                var firstOccurrenceDayOfWeek = firstOccurrenceDateTime.DayOfWeek;
                
                // we found the first occurrence
                if (weeklyDays.FirstOrDefault(day => day.DayOfWeek == firstOccurrenceDayOfWeek)
                        ?.IsSelected ?? false)
                {
                    return firstOccurrenceDateTime;
                }

                firstOccurrenceDateTime = firstOccurrenceDateTime.AddDays(1);
            }

            return firstOccurrenceDateTime;
        }
    #endregion
}
