/*
 * Draws the hour grid behind a landscape calendar column: dashed half-hour lines alternate with
 * solid hour lines across the width, and a solid line runs along the right edge. The hour height
 * comes in as dp and is converted to pixels at draw time. Both paints are created on first use and
 * reused afterwards.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using TellaRa.Droid.Utils;
using static Android.Graphics.Paint;

namespace TellaRa.Droid.Activities.Calendar.Event.Landspace
{
  public class LandscapeRelativeLayoutWithGrid : RelativeLayout
  {
    private float _heightOfHour;
    private Paint _fillAndStrokePaint;
    private Paint _dashedLinePaint;

    public LandscapeRelativeLayoutWithGrid(Context context, float heightOfHour) : base(context)
    {
      _heightOfHour = heightOfHour;
    }

    private Paint FillAndStrokePaint
    {
      get
      {
        if (_fillAndStrokePaint == null)
        {
          _fillAndStrokePaint = new Paint
          {
            Color = Context.Resources.GetColor(Resource.Color.blaugrau),
            StrokeWidth = MeasureUnitUtils.ConvertDpToPixels(1.0f),
          };
          _fillAndStrokePaint.SetStyle(Paint.Style.Stroke);
        }
        return _fillAndStrokePaint;
      }
    }

    private Paint DashedLinePaint
    {
      get
      {
        if (_dashedLinePaint == null)
        {
          _dashedLinePaint = new Paint
          {
            Color = Context.Resources.GetColor(Resource.Color.blaugrau),
            StrokeWidth = MeasureUnitUtils.ConvertDpToPixels(1),
          };
          _dashedLinePaint.SetStyle(Paint.Style.Stroke);
          // Dashes of 5 px on and 5 px off, starting 3 px into the pattern.
          _dashedLinePaint.SetPathEffect(new DashPathEffect(new float[] { 5, 5, 5, 5 }, 3));
        }
        return _dashedLinePaint;
      }
    }

    protected override void OnDraw(Canvas canvas)
    {
      base.OnDraw(canvas);
      float width = Width;
      // Pixel height of one hour; each line is drawn half of this below the previous one.
      float startOfLine = MeasureUnitUtils.ConvertDpToPixels(_heightOfHour);
      float sixAM = 0f;
      const float DelimiterFactor = 0.5f; // half of an hour
      float halfHourTimesX = startOfLine / 2f;
      bool draw = true;

      // Runs for 0.5, 1.0 … 23.5, giving 47 lines. With 60 dp at a density of 2, one hour is 120
      // px: a dashed line at 60, solid at 120, dashed at 180, ending with a dashed line at 2820.
      // No horizontal line is drawn at 0 or 24.
      for (float hours = sixAM + DelimiterFactor; hours < 24; hours += DelimiterFactor)
      {
        if (draw)
        {
          var path = new Android.Graphics.Path();
          path.MoveTo(0, halfHourTimesX);
          // A control point equal to the start point makes the curve a straight line.
          path.QuadTo(0, halfHourTimesX, width, halfHourTimesX);
          canvas.DrawPath(path, DashedLinePaint);
        }
        else
        {
          canvas.DrawLine(0, halfHourTimesX, width, halfHourTimesX, FillAndStrokePaint);
        }
        draw = !draw;
        halfHourTimesX += startOfLine / 2f;
      }

      // a line at the right side
      canvas.DrawLine(width, 0, width, startOfLine * 24, FillAndStrokePaint);
    }
  }

}
