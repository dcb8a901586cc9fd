/*
 * Report details attached to a post: the reason given, when it was reported, and by whom.
 */
using System;
using TellaRa.Models.Common.Api;

namespace TellaRa.Models.Posts.Api
{
    public class PostReportApiDto
    {
        public string Reason { get; set; }
        public DateTime ReportedTime { get; set; }
        public ProfileApiDto ReportedBy { get; set; }
    }
}
