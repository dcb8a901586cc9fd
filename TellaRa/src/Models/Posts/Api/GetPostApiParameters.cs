/*
 * Turns a post-table filter view model into query parameters for fetching posts. The constructor
 * maps the single filter type onto several independent flags and an optional creator role. It then
 * copies the id lists and calls SetPage to fix a ten-item window.
 */
using System;
using System.Linq;
using TellaRa.Enums.Posts;
using TellaRa.ViewModels;

namespace TellaRa.Models.Posts.Api
{
    public class GetPostApiParameters
    {
        public GetPostApiParameters(PostTableFilterViewModel model)
        {
            GroupId = model.GroupId;
            // Only the IsImportant filter sets this to true; every other filter leaves it null
            // rather than false.
            IsImportant = model.FilterType == PostFilterTypeEnum.IsImportant ? true : (bool?)null;
            CreatorPortalRole = GetPortalRoleByFilterType(model.FilterType);
            // Both view-model sequences must be non-null, because ToArray throws on null; the
            // arrays are snapshots taken at construction.
            InstitutionProfileIds = model.InstitutionProfileIds.ToArray();
            RelatedInstitutions = model.RelatedInstitutions.ToArray();
            OwnPost = model.FilterType == PostFilterTypeEnum.OwnPost;
            IsUnread = model.FilterType == PostFilterTypeEnum.Unread;
            SetPage(model.Page);
        }

        /// <summary>
        /// These are public mutable statics, so reassigning one changes the role string for every
        /// later instance.
        /// </summary>
        public static string CreatorPortalRoleStudent = "child";
        public static string CreatorPortalRoleGuardian = "guardian";
        public static string CreatorPortalRoleEmployee = "employee";

        /// <summary>
        /// Any filter other than the three origin filters yields null, meaning no creator role.
        /// </summary>
        private string GetPortalRoleByFilterType(PostFilterTypeEnum filterType)
        {
            switch (filterType)
            {
                case PostFilterTypeEnum.FromStaff:
                    return CreatorPortalRoleEmployee;
                case PostFilterTypeEnum.FromParents:
                    return CreatorPortalRoleGuardian;
                case PostFilterTypeEnum.FromStudents:
                    return CreatorPortalRoleStudent;
            }
            return null;
        }

        public long? GroupId { get; set; }
        public bool? IsImportant { get; set; }
        public string CreatorPortalRole { get; set; }
        public long[] InstitutionProfileIds { get; set; }
        public string[] RelatedInstitutions { get; set; }
        public bool OwnPost { get; set; }
        public bool IsUnread { get; set; }
        /// <summary>
        /// Page is zero-based: page 0 gives Index 0 and page 3 gives Index 30, each with Limit 10.
        /// </summary>
        public void SetPage(int page)
        {
            Limit = 10;
            Index = page * 10;
        }
        /// <summary>
        /// Only SetPage writes these, so the page size stays fixed at 10.
        /// </summary>
        public int Limit { get; private set; }
        public int Index { get; private set; }
    }
}
