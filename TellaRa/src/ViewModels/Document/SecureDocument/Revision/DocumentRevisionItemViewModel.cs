/*
 * Turns one document revision record into display strings for a history list: creator, long-format
 * date and a localized description of the change. Change types tied to sharing or permissions fill
 * a translated format string with a newline-separated list of "Name (Metadata)" entries. That list
 * comes from SharedWith or UnsharedWith, depending on the type. Journalizing uses the recipient
 * name instead, and the title text falls back to a not-available message when the revision's
 * document cannot be opened.
 */
using TellaRa.Models.Document;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.Document.SecureDocument.Revision;

public class DocumentRevisionItemViewModel
{
	DocumentRevisionDto DocumentRevisionDto;

	/// <summary>
	/// Each text property is expression-bodied, so Translate runs on every read and nothing is
	/// cached in this class.
	/// </summary>
	public static string RevisionFileChangeTypeLocked => "DOCUMENTS_REVISION_FILE_LOCKED".Translate();

	public static string RevisionFileChangeTypeUnlocked => "DOCUMENTS_REVISION_FILE_UNLOCKED".Translate();

	public static string RevisionFileChangeTypeSharedWith => "DOCUMENTS_REVISION_FILE_SHARED_WITH".Translate();

	public static string RevisionFileChangeTypeUnsharedWith => "DOCUMENTS_REVISION_FILE_UNSHARED_WITH".Translate();

	public static string RevisionFileChangeTypeEdited => "DOCUMENTS_REVISION_FILE_EDITED".Translate();

	public static string RevisionFileChangeTypeExported => "DOCUMENTS_REVISION_FILE_EXPORTED".Translate();

	public static string RevisionFileChangeTypeCreated => "DOCUMENTS_REVISION_FILE_CREATED".Translate();

	public static string RevisionFileChangeTypePermissionAdded => "DOCUMENTS_REVISION_FILE_PERMISSION_ADDED".Translate();

	public static string RevisionFileChangeTypePermissionRemoved => "DOCUMENTS_REVISION_FILE_PERMISSION_REMOVED".Translate();

	public static string RevisionFileChangeTypeImplicitUnshared => "DOCUMENTS_REVISION_FILE_IMPLICIT_UNSHARED".Translate();

	/// <summary>
	/// These three stay private because only the change-type switch below reads them.
	/// </summary>
	static string RevisionFileChangeTypeDeleted => "DOCUMENTS_REVISION_FILE_DELETED".Translate();

	static string RevisionFileChangeTypeRestored => "DOCUMENTS_REVISION_FILE_RESTORED".Translate();

	public static string RevisionDateText => "DOCUMENTS_REVISION_DATE_TEXT".Translate();

	public static string RevisionCreatorText => "DOCUMENTS_REVISION_USER_TEXT".Translate();

	public static string RevisionChangeTypeText => "DOCUMENTS_REVISION_CHANGE_TYPE_TEXT".Translate();

	public static string RevisionNotAvailableText => "DOCUMENTS_REVISION_NOT_AVAILABLE".Translate();

	static string RevisionChangeTypeJournalizedToESDH => "DOCUMENTS_REVISION_FILE_JOURNALIZED_TO_ESDH".Translate();

	public DocumentRevisionItemViewModel(DocumentRevisionDto dto)
	{
		DocumentRevisionDto = dto;
	}

	public string CreatorString => DocumentRevisionDto.CreatedBy;

	public string CreatedDateString => DateUtils.GetLongDate(DocumentRevisionDto.CreatedAt);

	public string ChangeTypeString => CreateRevisionChangeTypeString(DocumentRevisionDto.ChangeType);

	public bool HasAvailableDocument => DocumentRevisionDto.IsAvailable;

	public long DocumentId => DocumentRevisionDto.Id;

	/// <summary>
	/// An unavailable document always shows the not-available text whatever title is passed; for an
	/// available one a null title becomes "".
	/// </summary>
	public string DocumentTitleString(string documentTitle)
		=> HasAvailableDocument ? documentTitle ?? "" : RevisionNotAvailableText;

	/// <summary>
	/// Shared and PermissionAdded list the SharedWith profiles, while Unshared, PermissionRemoved
	/// and ImplicitUnshared list UnsharedWith; any enum value not matched here produces an empty
	/// string.
	/// </summary>
	string CreateRevisionChangeTypeString(Enums.Document.RevisionChangeTypeEnum revisionChangeTypeEnum) =>
		revisionChangeTypeEnum switch
		{
			Enums.Document.RevisionChangeTypeEnum.Unshared => string.Format(RevisionFileChangeTypeUnsharedWith, CreateTextListOfPeopleWithMetadata(DocumentRevisionDto.UnsharedWith)),
			Enums.Document.RevisionChangeTypeEnum.Shared => string.Format(RevisionFileChangeTypeSharedWith, CreateTextListOfPeopleWithMetadata(DocumentRevisionDto.SharedWith)),
			Enums.Document.RevisionChangeTypeEnum.Unlocked => RevisionFileChangeTypeUnlocked,
			Enums.Document.RevisionChangeTypeEnum.Locked => RevisionFileChangeTypeLocked,
			Enums.Document.RevisionChangeTypeEnum.Edited => RevisionFileChangeTypeEdited,
			Enums.Document.RevisionChangeTypeEnum.Exported => RevisionFileChangeTypeExported,
			Enums.Document.RevisionChangeTypeEnum.Created => RevisionFileChangeTypeCreated,
			Enums.Document.RevisionChangeTypeEnum.Deleted => RevisionFileChangeTypeDeleted,
			Enums.Document.RevisionChangeTypeEnum.Restored => RevisionFileChangeTypeRestored,
			Enums.Document.RevisionChangeTypeEnum.PermissionAdded => string.Format(RevisionFileChangeTypePermissionAdded, CreateTextListOfPeopleWithMetadata(DocumentRevisionDto.SharedWith)),
			Enums.Document.RevisionChangeTypeEnum.PermissionRemoved => string.Format(RevisionFileChangeTypePermissionRemoved, CreateTextListOfPeopleWithMetadata(DocumentRevisionDto.UnsharedWith)),
			Enums.Document.RevisionChangeTypeEnum.ImplicitUnshared => string.Format(RevisionFileChangeTypeImplicitUnshared, CreateTextListOfPeopleWithMetadata(DocumentRevisionDto.UnsharedWith)),
			Enums.Document.RevisionChangeTypeEnum.JournalizedToESDH => string.Format(RevisionChangeTypeJournalizedToESDH, DocumentRevisionDto.RecipientName),
			_ => string.Empty,
		};

	/// <summary>
	/// For profiles A with metadata X and B with metadata Y this gives "A (X)\nB (Y)"; an empty
	/// list gives "", and the list itself must not be null because Select throws on null.
	/// </summary>
	string CreateTextListOfPeopleWithMetadata(List<SimpleInstitutionProfile> listOfInstProfiles) =>
		$"{string.Join("\n", listOfInstProfiles.Select(x => $"{x.Name} ({x.Metadata})"))}";
}
