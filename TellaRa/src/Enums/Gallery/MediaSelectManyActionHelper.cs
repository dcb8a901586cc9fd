/*
 * Gives the translated label for each bulk media action; Download uses the export title and
 * RotateRight the generic rotate text.
 */
using I18NPortable;

namespace TellaRa.Enums.Gallery
{
    public static class MediaSelectManyActionHelper
    {
        public static string ToFriendlyString(this MediaSelectManyAction option)
        {
            switch (option)
            {
                case MediaSelectManyAction.AddTags:
                    return "ACCESS_ADD_TAGS".Translate();
                case MediaSelectManyAction.Download:
                    return "EXPORT_MEDIA_TITLE".Translate();
                case MediaSelectManyAction.Delete:
                    return "DELETE".Translate();
                case MediaSelectManyAction.EditInfo:
                    return "EDIT_INFO_TEXT".Translate();
                case MediaSelectManyAction.RotateRight:
                    return "ROTATE".Translate();
                default:
                    // Unlisted actions get a fixed English string that is not translated, unlike
                    // every other branch.
                    return "Unknown action";
            }
        }
    }
}
