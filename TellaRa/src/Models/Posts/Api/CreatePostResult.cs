/*
 * Outcome of creating a post, reporting only whether every image had valid consents.
 */
using TellaRa.Enums.Posts;

namespace TellaRa.Models.Posts.Api
{
    public class CreatePostResult
    {
        public bool AllImagesHasValidConsents { get; set; }
    }
}
