/*
 * Carries the kind of change in an autocomplete control together with the affected data, held as
 * an untyped sequence.
 */
using System.Collections;

namespace TellaRa.CustomViews.AutoComplete.Models
{
    public class AulaAutoCompleteChangedArgs
    {
        public AulaAutoCompleteChangedArgs(AutoCompleteChangedType type, IEnumerable data)
        {
            Type = type;
            Data = data;
        }

        public AutoCompleteChangedType Type { get; set; }
        public IEnumerable Data { get; set; }
    }
}
