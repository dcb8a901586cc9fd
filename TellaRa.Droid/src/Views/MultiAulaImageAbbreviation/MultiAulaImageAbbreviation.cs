/*
 * Rebuilds a horizontal row of image-or-initials views, one for each image view model of a message
 * cell, as squares of 24 dp (large) or 18 dp (small). Both public entry points go through Apply,
 * which clears the old children before adding new ones.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Droid.Views.MultiAulaImageAbbreviation
{
    /// <summary>
    /// The related children's (or institutions') images of a message row, side by side, large for
    /// threads and bundle headers, small for the rows inside a bundle.
    /// </summary>
    public class MultiAulaImageAbbreviation : LinearLayout
    {
        private const int LargeSizeDp = 24;
        private const int SmallSizeDp = 18;

        public MultiAulaImageAbbreviation(Context context) : this(context, null)
        {
        }

        public MultiAulaImageAbbreviation(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
        }

        public void ApplyLargeSize(MessageOverviewCellData cellData) => Apply(cellData, LargeSizeDp);

        public void ApplySmallSize(MessageOverviewCellData cellData) => Apply(cellData, SmallSizeDp);

        private void Apply(MessageOverviewCellData cellData, int sizeDp)
        {
            // Clearing first matters when the view is reused for another row: without it, the new
            // images would be appended after the previous row's images.
            RemoveAllViews();
            var images = cellData.ImageVms;
            this.SetVisibility(images.Length > 0);
            // Converted once for the whole row; each child then gets a square size-by-size layout,
            // so 24 dp becomes the same pixel width and height for every image.
            var size = MeasureUnitUtils.ConvertDpToPixels(sizeDp);
            foreach (var imageViewModel in images)
            {
                var image = new AulaImageAbbreviation.AulaImageAbbreviation(Context);
                AddView(image, new LayoutParams(size, size));
                image.SetProfileImageOrInitials(imageViewModel);
            }
        }
    }
}
