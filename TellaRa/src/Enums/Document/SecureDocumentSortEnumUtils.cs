/*
 * Gives translated labels for secure document sort options, using the same resource keys as the
 * common-file sort. Other values get an empty string.
 */
using I18NPortable;

namespace TellaRa.Enums.Document;

public static class SecureDocumentSortEnumUtils {
    public static String? ToFriendlyString(this SecureDocumentSortEnum secureEnum) {
        switch (secureEnum) {
            case SecureDocumentSortEnum.Title:
                return "DOCUMENTS_SHARED_OVERVIEW_TABLE_TITLE".Translate();
            case SecureDocumentSortEnum.UpdatedAtDate:
                return "DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED".Translate();
            default:
                return string.Empty;
        }
    }
}
