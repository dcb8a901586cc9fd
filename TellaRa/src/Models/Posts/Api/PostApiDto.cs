/*
 * A post as received from the API: rich-text content, owner and related profiles, report details,
 * shared groups, file attachments, importance window, and publish, expiry and edit times. It also
 * carries flags for what the current user may do with the post.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.Common.Api;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Models.Posts.Api
{
    public class PostApiDto
    {
        public long Id { get; set; }
        public string InstitutionCode { get; set; }
        public string Title { get; set; }
        public RichTextWrapperDto Content { get; set; }
        public int SensitivityLevel { get; set; }
        public int CommentCount { get; set; }
        public DateTime TimeStamp { get; set; }
        public ProfileApiDto OwnerProfile { get; set; }
        public bool AllowComments { get; set; }
        public bool IsImportant { get; set; }
        /// <summary>
        /// Nullable DateTime here, unlike the string importance dates used when creating a post.
        /// </summary>
        public DateTime? ImportantFrom { get; set; }
        public DateTime? ImportantTo { get; set; }
        public IEnumerable<ProfileApiDto> RelatedProfiles { get; set; }
        public PostReportApiDto PostReport { get; set; }
        public IEnumerable<ShareWithGroupDto> SharedWithGroups { get; set; }
        public List<AulaFileResultDto> Attachments { get; set; }

        /// <summary>
        /// Flags for whether the current user may report, delete or comment on this post.
        /// </summary>
        public bool CanCurrentUserReport { get; set; }
        public bool CanCurrentUserDelete { get; set; }
        public bool CanCurrentUserComment { get; set; }
        public DateTime PublishAt { get; set; }
        public DateTime ExpireAt { get; set; }
        /// <summary>
        /// Null when no edit time is given.
        /// </summary>
        public DateTime? EditedAt { get; set; }
    }
}
