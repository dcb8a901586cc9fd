/*
 * Wraps filter enum values, categories, groups and profiles as selectable items whose Text is the
 * label shown to the user. Equality for the filter, category and group items compares only their
 * key (the enum value or the group Id), so two items with different labels but the same key are
 * equal; the profile item defines no such equality.
 */
using TellaRa.Enums.Document;
using TellaRa.Models.Groups;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview;

public class DocumentFilter : SelectionControl, IEquatable<DocumentFilter>
{
	public DocumentFilter(DocumentFilterEnum filter)
	{
		Filter = filter;
		// The fallback keeps Text non-null when the enum has no friendly string.
		Text = filter.ToFriendlyFilterString() ?? string.Empty;
	}

	public DocumentFilterEnum Filter { get; set; }

	public bool Equals(DocumentFilter? other)
	{
		// With a null other, the lifted comparison against null yields false rather than throwing.
		return Filter == other?.Filter;
	}
}

public class DocumentFilterCategory : SelectionControl, IEquatable<DocumentFilterCategory>
{
	public DocumentFilterCategory(DocumentCategoryEnum category)
	{
		Category = category;
		Text = category.ToFriendlyCategoryString();
	}

	public DocumentCategoryEnum Category { get; set; }

	public bool Equals(DocumentFilterCategory? other) => Category == other?.Category;
}

public sealed class DocumentFilterRegardingGroup : SelectionControl, IEquatable<DocumentFilterRegardingGroup>
{
	public DocumentFilterRegardingGroup(Group group)
	{
		Text = group.Name;
		Id = group.Id;
		InstitutionCode = group.InstitutionCode;
	}

	public DocumentFilterRegardingGroup(GroupRecipientViewModel groupRecipient)
	{
		Text = groupRecipient.GroupNameWithoutMetadata;
		Id = groupRecipient.GroupId;
		InstitutionCode = groupRecipient.InstitutionCode;
	}

	public long Id { get; set; }

	public string? InstitutionCode { get; set; }

	public bool Equals(DocumentFilterRegardingGroup? other)
	{
		return Id == other?.Id;
	}
}

public class DocumentFilterRegardingProfile : SelectionControl
{
	public DocumentFilterRegardingProfile(Models.Document.Results.GetSecureDocumentsResult.GetSecureDocumentsRegardingInstitutionProfile rif)
	{
		Text = rif.Name;
		Id = rif.Id;
	}

	public long Id { get; set; }
}
