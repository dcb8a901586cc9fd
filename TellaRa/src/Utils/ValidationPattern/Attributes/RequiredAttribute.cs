using System.Collections;

namespace TellaRa.Utils.ValidationPattern.Attributes;

public class RequiredAttribute : AulaValidationAttribute
{
    public override async Task<bool> IsValid(object value)
    {
        switch (value)
        {
            case string str:
                // IsNullOrWhiteSpace already covers the empty case; "   " is rejected.
                return !string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str);
            // Check if value is not empty if it is of type IList. This happens for example when value is ObservableCollection
            case IList list:
                // Arrays and collections such as ObservableCollection must hold at least one item.
                return list.Count > 0;
            default:
                return value != null;
        }
    }
}
