/*
 * One page of comments. StartIndex and Limit describe the page and TotalResultCount the whole set.
 * It also lists the profiles allowed to comment.
 */
using System.Collections.Generic;
using TellaRa.Services.Web;

namespace TellaRa.Models.Comments.DTO
{
    public class PagedCommentList
    {
        public int StartIndex { get; set; }

        public int Limit { get; set; }

        public int TotalResultCount { get; set; }

        public List<CommentResultModel> Comments { get; set; }

        public List<CommentableInstitutionProfile> CommentableInstitutionProfiles { get; set; }
    }
}
