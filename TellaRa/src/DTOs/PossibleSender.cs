/*
 * A sender option with address, display name, relation and short name.
 */
namespace TellaRa.DTOs
{
	public class PossibleSender
	{
		public string Address { get; set; }
		public string DisplayName { get; set; }
		public string Relation { get; set; }
		public string ShortName { get; set; }
	}
}
