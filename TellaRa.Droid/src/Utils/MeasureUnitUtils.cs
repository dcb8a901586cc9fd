/*
 * Converts dp and sp sizes to pixels with the application context's display metrics.
 */
using Android.App;

namespace TellaRa.Droid.Utils;

public static class MeasureUnitUtils
{
    public static int ConvertDpToPixels(float dp)
    {
        // The float result is truncated: 1.5 dp at density 3 gives 4.5, so 4 pixels.
        return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip,
            dp, Application.Context.Resources.DisplayMetrics);
    }

    public static int ConvertSpToPixels(float sp)
    {
        return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Sp,
            sp, Application.Context.Resources.DisplayMetrics);
    }
}
