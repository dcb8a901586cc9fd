/*
 * Gives translated column labels for common-file sort options. Sort values other than Title and
 * UpdatedTime get an empty string.
 */
using I18NPortable;

namespace TellaRa.Enums.Document;

public static class CommonFileSortEnumUtils {
    public static String ToFriendlyString(this CommonFileSortEnum sortTypeEnum) {
        switch (sortTypeEnum) {
            case CommonFileSortEnum.Title:
                return "DOCUMENTS_SHARED_OVERVIEW_TABLE_TITLE".Translate();
            case CommonFileSortEnum.UpdatedTime:
                return "DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED".Translate();
            default:
                return string.Empty;
        }
    }
}
