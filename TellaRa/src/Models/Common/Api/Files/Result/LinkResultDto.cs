/*
 * Link result that inherits Id and adds a service, name and URL.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class LinkResultDto : BaseResultDto
    {
        public LinkResultDto()
        {
        }

        public string Service { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }
    }
}
