/*
 * One comment as returned, with its creator, content, timestamps, permission and state flags, and
 * nested comments of the same type.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.Models.Comments.DTO
{
    public class CommentResultModel
    {
        public long Id { get; set; }

        public SimpleInstitutionProfile Creator { get; set; }

        public string Content { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }

        /// <summary>
        /// Replies nest recursively. CommentCount is a separate value, and nothing here computes it
        /// from this list.
        /// </summary>
        public List<CommentResultModel> Comments { get; set; }

        public int CommentCount { get; set; }

        public bool CanDelete { get; set; }

        public bool CanReport { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsReported { get; set; }
    }
}
