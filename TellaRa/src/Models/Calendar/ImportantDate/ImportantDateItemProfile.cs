/*
 * A profile in an important date. Relations nests further profiles of the same shape.
 */
namespace TellaRa.Models.Calendar.ImportantDate
{
    public class ImportantDateItemProfile
    {
        public long Id { get; set; }

        public int ProfileId { get; set; }

        public string Role { get; set; }

        public ImportantDateItemProfile[] Relations { get; set; }
    }
}
