/*
 * Delegate that builds recipient autocomplete groups from a list of groups and existing group
 * data.
 */
using System.Collections.Generic;
using TellaRa.CustomViews.AutoComplete.Models;

namespace TellaRa.ViewModels;

public delegate List<AutoCompleteGroupData<RecipientViewModel>> GenerateGroupsDelegate<TGroup>(List<TGroup> groups, List<AutoCompleteGroupData<RecipientViewModel>> data);
