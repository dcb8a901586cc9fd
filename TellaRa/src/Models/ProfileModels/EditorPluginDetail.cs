/*
 * An editor plugin entry tied to a municipal code and an institution type.
 */
using TellaRa.Enums;

namespace TellaRa.Models.ProfileModels
{
    public class EditorPluginDetail
    {
        public string Name { get; set; }
        public string MunicipalCode { get; set; }
        public InstitutionTypeEnum InstitutionType { get; set; }    
    }
}
