/*
 * The placement of one module: its order and display mode. Shown holds only for the exact text
 * "Shown", and the hash code combines Id with the display mode.
 */
using TellaRa.ViewModels;

namespace TellaRa.Models.ProfileModels
{
    public class ModuleConfigurationDto
    {
        public int Id { get; set; }
        public ModuleDto Module { get; set; }
        public int Order { get; set; }
        public string AggregatedDisplayMode { get; set; }
        public bool Shown => AggregatedDisplayMode == "Shown";
        
        public override int GetHashCode()
        {
            return ViewModelUtils.Instance.GenerateHashCode(Id, AggregatedDisplayMode);
        }
    }
}
