/*
 * Builds the bottom-sheet options for editing a presence template, one for a single day and one
 * for the whole template. Each option pairs an enum value with its label from
 * ParentsTimeDetailViewModel.
 */
using System.Collections.Generic;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo;

namespace TellaRa.DomainService.ComeGo;

public static class ParentsTimeDomainService
{
    public static List<StaticOptionItem<PresenceTemplateEditingOption>> GetPresenceTemplateEditingOptions()
    {
        return new List<StaticOptionItem<PresenceTemplateEditingOption>>
        {
            new StaticOptionItem<PresenceTemplateEditingOption>(PresenceTemplateEditingOption.EditSingleDay, ParentsTimeDetailViewModel.EDIT_SINGLE_DAY),
            new StaticOptionItem<PresenceTemplateEditingOption>(PresenceTemplateEditingOption.EditWholeTemplate, ParentsTimeDetailViewModel.EDIT_WHOLE_TEMPLATE)
        };
    }
}
