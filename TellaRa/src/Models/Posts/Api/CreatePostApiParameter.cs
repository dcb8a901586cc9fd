/*
 * Payload for creating a post: its text, owning institution and creator profile, comment and
 * importance settings, target groups, attached file ids, and publish and expire times.
 */
using System;
using TellaRa.DTOs.Group.RequestModel;

namespace TellaRa.Models.Posts.Api
{
    public class CreatePostApiParameter
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string InstitutionCode { get; set; }
        public long? CreatorInstitutionProfileId { get; set; }
        public bool AllowComments { get; set; }
        public bool IsImportant { get; set; }
        /// <summary>
        /// The importance window is sent as strings, unlike the DateTime publish and expire times,
        /// so callers must format it themselves.
        /// </summary>
        public string ImportantFrom { get; set; }
        public string ImportantTo { get; set; }
        public LinkedGroupRequestModel[] SharedWithGroups { get; set; }
        public long[] AttachmentIds { get; set; }
        public DateTime PublishAt { get; set; }
        public DateTime ExpireAt { get; set; }
    }
}
