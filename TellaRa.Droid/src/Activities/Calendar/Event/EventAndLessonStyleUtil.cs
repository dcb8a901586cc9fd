/*
 * Puts an icon at the left of a text view: the drawable is resized, right-padded and wrapped in an
 * AlignTopWrapperDrawable.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.Calendar.Event;

public class EventAndLessonStyleUtil {
    
    public static void SetStyleOnInfoTextView(Tuple<TextView, Drawable> tuple, Context context, int targetWidthInDp =24, int targetHeightInDp =24, int paddingRight=8) {
        var (infoTextView, drawable) = tuple;

        // With the defaults, the icon is scaled to 24 by 24 dp with 8 of right padding.
        AlignTopWrapperDrawable alignTopWrapperDrawable = new AlignTopWrapperDrawable(drawable.ResizeDrawable(context, targetWidthInDp, targetHeightInDp).SetPadding(context, 0,0, paddingRight,0));
       
        // The bounds come from the wrapper's own size, so the resize above sets the shown size;
        // the null arguments clear the other three drawable slots.
        infoTextView.SetCompoundDrawablesWithIntrinsicBounds(alignTopWrapperDrawable, null, null, null);
    }
}
