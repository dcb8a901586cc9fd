/*
 * Gives translated titles for the secure and common document pages. Any other value falls back to
 * its enum member name, or to its number if it is undefined.
 */
using I18NPortable;

namespace TellaRa.Enums.Document;

public static class DocumentOverviewPageTypeEnumHelpers {
    public static String ToFriendlyString(this DocumentOverviewPageTypeEnum documentPageEnum) {
        switch (documentPageEnum) {
            case DocumentOverviewPageTypeEnum.SecureDocument:
                return "DOCUMENTS_TYPES_SECURE_FILES_TITLE".Translate();
            case DocumentOverviewPageTypeEnum.CommonFiles:
                return "DOCUMENTS_TYPES_COMMON_FILES_TITLE".Translate();
            default:
                return documentPageEnum.ToString();
        }
    }
}
