/*
 * Works out grid column counts from a view width in pixels and a column width in dp, converting dp
 * to pixels with the display density.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace TellaRa.Droid.Utils.RecycleViewExtensions
{
    public class GridviewUtils
    {
        public static int CalculateColumn(int sColumnWidth, int recycleViewWitdh, Activity context)
        {
            // Example: a 1080 px view with 150 dp columns at density 2.0 gives 300 px columns, and
            // 1080 / 300 = 3.6 floors to 3. Any result below two is raised to two.
            int numColumns = (int) Math.Floor(recycleViewWitdh / ConvertDpToPixels(sColumnWidth, context));
            if (numColumns <= 1)
            {
                numColumns = 2;
            }
            return numColumns;
        }

        public static int CalculateSizeDp(int sColumnWidth, int recycleViewWitdh, Activity context)
        {
            // Plain integer division with no dp conversion, so 1080 / 150 gives 7; a zero column
            // width throws DivideByZeroException.
            return recycleViewWitdh / sColumnWidth;
        }

        private static float ConvertDpToPixels(int dp, Activity context)
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            if (!ServiceOperationUtils.CheckIfShouldContinue(context))
            {
                // When the activity check fails, 0 is returned instead of a pixel size.
                return default(float);
            }

            context.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            float logicalDensity = displayMetrics.Density;
            return dp * logicalDensity;
        }
    }
}
