/*
 * Turns a child's pickup-responsible result into two lists of display items: related persons and
 * named pickup suggestions. Both item types implement IControlWithText. For each type, Text and
 * ToString return the same string, so either can be shown directly in a list control.
 */
using TellaRa.Models.ComeGo.PickupResponsible;
using TellaRa.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.ComeGo.PickupResponsible;

public class PickupResponsibleChildDataViewModel
{
    public List<PresenceRelatedPersonPickResponsibleViewModel> RelatedPeople { get; set; } = new();

    public List<PresencePickupSuggestionViewModel> Other { get; set; } = new();

    public PickupResponsibleChildDataViewModel()
    {
    }

    public PickupResponsibleChildDataViewModel(GetPickupResponsibleChildResultModel model)
    {
        RelatedPeople = model.RelatedPersons.Select(x => new PresenceRelatedPersonPickResponsibleViewModel(x)).ToList();
        Other = model.PickupSuggestions.Select(x => new PresencePickupSuggestionViewModel(x)).ToList();
    }
}

public class PresenceRelatedPersonPickResponsibleViewModel : IControlWithText
{
    public PresenceRelatedPersonPickResponsibleViewModel(PresenceRelatedPersonPickResponsibleResutModel model)
    {
        // A missing institution profile id becomes 0.
        Id = model.InstitutionProfileId ?? 0;
        Name = model.Name;
        Relation = model.Relation;
    }

    public long Id { get; set; }

    public string Name { get; set; }

    public string Relation { get; set; }

    public string Text => GetPickupDisplayName();

    /// <summary>
    /// The relation is appended in parentheses only when present: Name "A" with Relation "B" gives
    /// "A (B)", and an empty relation gives just "A".
    /// </summary>
    public string GetPickupDisplayName() =>
        Name + (!string.IsNullOrEmpty(Relation) ? $" ({Relation})" : string.Empty);

    public override string ToString() => GetPickupDisplayName();
}

public class PresencePickupSuggestionViewModel : IControlWithText
{
    public PresencePickupSuggestionViewModel(string text)
    {
        Name = text;
    }

    public PresencePickupSuggestionViewModel(PresencePickupSuggestionResultModel model)
    {
        Id = model.Id;
        Name = model.PickUpName;
    }

    public long Id { get; set; }

    public string Name { get; set; }

    public string Text => Name;

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Builds a suggestion from typed text. Id stays 0 because the text has no result model behind
    /// it.
    /// </summary>
    public static PresencePickupSuggestionViewModel GenerateFreeTextModel(string text)
    {
        return new(text);
    }
}
