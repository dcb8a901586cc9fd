/*
 * True when the bitwise AND of the two placements is above zero, for example a placement combining
 * two flags checked against one of them.
 */
namespace TellaRa.Enums.Widget;

public static class WidgetPlacementEnumUtils
{
    public static bool CheckWidgetOn(this WidgetPlacementEnum value, WidgetPlacementEnum compareValue)
    {
        return (value & compareValue) > 0;
    }
}
