/*
 * Maps each FilterAndSortType value to four things: a translated toolbar label, whether it shows a
 * checkmark or a direction arrow, its default sort direction, and a short key string. The
 * checkmark switch lists the Filter values and the arrow switch lists the Sort values, so a
 * toolbar entry can be drawn from the enum value alone. ToFilterTypeString reads FilterTypeMapping
 * backwards, matching on values instead of keys. The methods keep no state; the only shared data
 * is the read-only mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Enums
{
    public static class FilterTypeHelpers
    {
        public static string ToUiString(this FilterAndSortType @enum)
        {
            switch (@enum)
            {
                case FilterAndSortType.FilterAll:
                    return "MESSAGE_TOOLBAR_FILTER_ALL".Translate();
                case FilterAndSortType.FilterUnread:
                    return "MESSAGE_TOOLBAR_FILTER_UNREAD".Translate();
                case FilterAndSortType.FilterMarked:
                    return "MESSAGE_TOOLBAR_FILTER_FLAGED_SHORT".Translate();
                case FilterAndSortType.FilterDraft:
                    return "MESSAGE_TOOLBAR_FILTER_DRAFT".Translate();
                case FilterAndSortType.SortDate:
                    return "MESSAGE_TOOLBAR_SORT_DATE".Translate();
                case FilterAndSortType.SortSubject:
                    return "MESSAGE_TOOLBAR_SORT_SUBJECT".Translate();
                case FilterAndSortType.SortCreatedDate:
                    return "GALLERY_TOOLBAR_SORT_CREATION_DATE".Translate();
                case FilterAndSortType.SortMediaCreatedDate:
                    return "GALLERY_TOOLBAR_SORT_DATE".Translate();
                // FilterMyAlbums and FilterMyMedia share one label.
                case FilterAndSortType.FilterMyAlbums:
                case FilterAndSortType.FilterMyMedia:
                    return "GALLERY_TOOLBAR_FILTER_CREATED_BY_ME".Translate();
                case FilterAndSortType.SortMediaCreatedAt:
                    return "GALLERY_TOOLBAR_SORT_NEWEST_MEDIA".Translate();
                case FilterAndSortType.SortAlbumName:
                    return "GALLERY_TOOLBAR_SORT_ALBUM_NAME".Translate();
                // Any value without its own case, including one added to the enum later, is
                // labelled with the translated divider text.
                default:
                    return "MESSAGE_TOOLBAR_FILTER_DIVIDER".Translate();
            }
        }

        public static bool HasCheckmark(this FilterAndSortType @enum)
        {
            switch (@enum)
            {
                case FilterAndSortType.FilterUnread:
                case FilterAndSortType.FilterMarked:
                case FilterAndSortType.FilterDraft:
                case FilterAndSortType.FilterAll:
                case FilterAndSortType.FilterMyAlbums:
                case FilterAndSortType.FilterMyMedia:
                    return true;
                default:
                    return false;
            }
        }

        public static bool HasDirectionArrow(this FilterAndSortType @enum)
        {
            switch (@enum)
            {
                case FilterAndSortType.SortDate:
                case FilterAndSortType.SortSubject:
                case FilterAndSortType.SortCreatedDate:
                case FilterAndSortType.SortMediaCreatedDate:
                case FilterAndSortType.SortMediaCreatedAt:
                case FilterAndSortType.SortAlbumName:
                    return true;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Every value except SortAlbumName returns true, and that includes the filter values,
        /// which have no direction arrow.
        /// </summary>
        public static bool HasDescAsDefaultSortingOrder(this FilterAndSortType @enum)
        {
            // For Albums -> title is the only field that needs to keep the ascending sorting order as default
            if (@enum == FilterAndSortType.SortAlbumName)
            {
                return false;
            }

            return true;
        }
        
        public static string ToFilterTypeString(this FilterAndSortType filterMessageType)
        {
            // Single scans every entry and throws InvalidOperationException if the value is
            // missing from the mapping or appears under two keys; each of the twelve values listed
            // appears once, so SortMediaCreatedDate gives "uploadedAt".
            return FilterTypeMapping.Single(x => x.Value == filterMessageType).Key;
        }
        
        /// <summary>
        /// Keys use the default case-sensitive comparer and do not follow the enum names:
        /// SortCreatedDate is "createdAt", SortMediaCreatedDate is "uploadedAt" and
        /// SortMediaCreatedAt is "mediaCreatedAt".
        /// </summary>
        private static readonly Dictionary<string, FilterAndSortType> FilterTypeMapping =
            new Dictionary<string, FilterAndSortType>()
            {
                { "all", FilterAndSortType.FilterAll },
                { "unread", FilterAndSortType.FilterUnread },
                { "marked", FilterAndSortType.FilterMarked },
                { "draft", FilterAndSortType.FilterDraft },
                { "date", FilterAndSortType.SortDate },
                { "subject", FilterAndSortType.SortSubject },
                { "createdAt", FilterAndSortType.SortCreatedDate },
                { "uploadedAt", FilterAndSortType.SortMediaCreatedDate },
                { "myAlbums", FilterAndSortType.FilterMyAlbums },
                { "myMedia", FilterAndSortType.FilterMyMedia },
                { "mediaCreatedAt", FilterAndSortType.SortMediaCreatedAt },
                { "title", FilterAndSortType.SortAlbumName }
            };
    }
}
