/*
 * A named group of autocomplete results, holding a sequence of typed items.
 */
using System.Collections.Generic;

namespace TellaRa.CustomViews.AutoComplete.Models
{
    public class AutoCompleteGroupData<TData> : IAutoCompleteGroupData<TData>
    {
        public IEnumerable<TData> Data { get; set; }
        public string Name { get; set; }
    }
}
