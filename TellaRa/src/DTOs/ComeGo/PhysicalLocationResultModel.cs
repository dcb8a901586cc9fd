namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// A physical location that the activity list can be filtered on.
    /// </summary>
    public class PhysicalLocationResultModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
    }
}
