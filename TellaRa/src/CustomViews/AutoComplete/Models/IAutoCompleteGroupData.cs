using System.Collections.Generic;

namespace TellaRa.CustomViews.AutoComplete.Models
{
    /// <summary>
    /// One named section of autocomplete results, read only, so a section of a derived item type
    /// can stand where a section of its base type is wanted.
    /// </summary>
    public interface IAutoCompleteGroupData<out TData>
    {
        IEnumerable<TData> Data { get; }
        string Name { get; }
    }
}
