namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// A light way to profile information about a come go presence institution profile 
    /// </summary>
    public class ComeGoLocationResultModel
    {
        /// <summary>
        /// Location id. example:2125.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; }
    }
}
