/*
 * One page of posts from the API, with a flag for further pages and the page's pagination start
 * and end times.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.Models.Posts.Api
{
    public class GetPostApiResult
    {
        public bool HasMorePosts { get; set; }
        public DateTime PaginationStart { get; set; }
        public DateTime PaginationEnd { get; set; }
        public int Page { get; set; }
        public IEnumerable<PostApiDto> Posts { get; set; }
    }
}
