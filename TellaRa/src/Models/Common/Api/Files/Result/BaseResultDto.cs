/*
 * Base for result DTOs, carrying only a numeric id.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class BaseResultDto
    {
        public long Id { get; set; }
    }
}
