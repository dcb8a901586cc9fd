namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// The physical location a child is placed at.
    /// </summary>
    public class PresenceLocationDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public string Description { get; set; }
    }
}
