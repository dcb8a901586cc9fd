/*
 * Pages through a secure document's revision history in batches of ten fetched from
 * DocumentServiceManager. LoadInitialRevisions must run first so the server's total count is
 * recorded as the baseline. LoadNextRevisions then reads from an offset of the loaded count plus
 * entries that appeared since viewing began. If the total grew between calls, that growth is added
 * to the offset and the fetch is retried.
 */
using TellaRa.Enums.Document;
using TellaRa.Models.Document;
using TellaRa.ServiceManagers;
using I18NPortable;

namespace TellaRa.ViewModels.Document.SecureDocument.Revision;

public class DocumentRevisionPageViewModel : BaseViewModel
{
	DocumentServiceManager _documentServiceManager;

	readonly SecureDocumentDto _secureDocument;

	int totalEntries;

	int lastTotalEntries;

	int totalEntriesAddedWhileViewing;

	public static string PageTitleText => "DOCUMENTS_HISTORY_TITLE".Translate();

	public bool IsMoreEntriesToLoad => offsetForEntries < lastTotalEntries;

	public string DocumentName => _secureDocument.Title;

	public DocumentTypeEnum DocumentType => _secureDocument.DocumentTypeEnum;

	/// <summary>
	/// Example: 10 revisions loaded and 3 added on the server since opening gives an offset of 13.
	/// </summary>
	int offsetForEntries => (Revisions?.Count() ?? 0) + totalEntriesAddedWhileViewing;

	public List<DocumentRevisionItemViewModel> Revisions { get; set; } = new List<DocumentRevisionItemViewModel>();

	public DocumentRevisionPageViewModel(SecureDocumentDto secureDocument)
	{
		_documentServiceManager = new DocumentServiceManager();
		_secureDocument = secureDocument;
	}

	public async Task LoadInitialRevisions()
	{
		// On a failed fetch the list is empty and totalEntries stays at its previous value, so
		// with nothing loaded before IsMoreEntriesToLoad is false.
		Revisions = await LoadbaseRevisions(0, 10) ?? new List<DocumentRevisionItemViewModel>();
		lastTotalEntries = totalEntries;
	}

	async Task<List<DocumentRevisionItemViewModel>?> LoadbaseRevisions(int offset, int limit)
	{
		var result = await _documentServiceManager.GetDocumentRevisions(_secureDocument.Id, offset, limit);
		if (result == null)
		{
			return null;
		}
		// Every successful fetch refreshes the total, which LoadNextRevisions compares with
		// lastTotalEntries to detect new revisions.
		totalEntries = result.TotalCount;
		return result.DocumentRevisionDtos.Select(x => new DocumentRevisionItemViewModel(x)).ToList();
	}

	public async Task<List<int>?> LoadNextRevisions()
	{
		if (IsMoreEntriesToLoad)
		{
			var newEntries = await LoadbaseRevisions(offsetForEntries, 10);

			if (newEntries == null)
			{
				// A failed fetch returns an empty list, which is distinct from the null returned
				// when nothing remains to load.
				return new List<int>();
			}

			// An unchanged total means the batch lines up with what is shown, so it is appended
			// and the indexes of the new items are returned.
			if (totalEntries - lastTotalEntries == 0)
			{
				Revisions.AddRange(newEntries);
				return Utils.GetListIndexesFromOriginalList(Revisions, newEntries);
			}
			else
			{
				// Example: baseline 25 and new total 27 add 2 to the offset and set the baseline
				// to 27; the fetched batch is discarded and the call repeats with the shifted
				// offset.
				totalEntriesAddedWhileViewing += totalEntries - lastTotalEntries;
				lastTotalEntries = totalEntries;
				return await LoadNextRevisions();
			}
		}
		return null;
	}
}
