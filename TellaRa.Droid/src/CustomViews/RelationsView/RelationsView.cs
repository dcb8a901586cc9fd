using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.CustomViews.RelationsView
{
    /// <summary>
    /// A row of the profile pictures of the children (or others) an item concerns: at most
    /// maxVms slots; where there are more, the last slot counts the rest ("+4") unless every slot
    /// is to hold a picture.
    /// </summary>
    public class RelationsView : LinearLayout
    {
        private const int NormalSizeDp = 32;
        private const int SmallerSizeDp = 24;
        private const int MarginDp = 4;

        public RelationsView(Context context) : base(context)
        {
            Orientation = Orientation.Horizontal;
        }

        public RelationsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
        }

        /// <summary>
        /// The names of all the relations, for screen readers.
        /// </summary>
        public string AccessibilityString { get; private set; } = string.Empty;

        /// <summary>
        /// The pictures are the same for a past time slot as for a coming one, so
        /// ignorePastTimeSlot changes nothing here.
        /// </summary>
        public void SetData(List<ImageViewModel> vms, int maxVms, bool fillAllSlotsWithData = false, bool ignorePastTimeSlot = false, bool useSmallerSize = false, bool setMargin = false)
        {
            RemoveAllViews();
            vms ??= new List<ImageViewModel>();
            AccessibilityString = string.Join(", ", vms.Select(vm => vm?.AccessName ?? vm?.Name).Where(name => !string.IsNullOrEmpty(name)));

            var (shownCount, remainingCount) = GetSlots(vms.Count, maxVms, fillAllSlotsWithData);
            var density = Resources.DisplayMetrics.Density;
            var size = (int)((useSmallerSize ? SmallerSizeDp : NormalSizeDp) * density);
            var margin = setMargin ? (int)(MarginDp * density) : 0;

            foreach (var vm in vms.Take(shownCount))
            {
                var image = new Views.AulaImageAbbreviation.AulaImageAbbreviation(Context);
                AddView(image, CreateSlotLayoutParams(size, margin));
                image.SetProfileImageOrInitials(vm, false);
            }

            if (remainingCount > 0)
            {
                var counter = new TextView(Context) { Text = $"+{remainingCount}", Gravity = GravityFlags.Center };
                AddView(counter, CreateSlotLayoutParams(size, margin));
            }

            ContentDescription = AccessibilityString;
        }

        /// <summary>
        /// How many pictures are shown and how many are counted in the last slot.
        /// </summary>
        public static (int Shown, int Remaining) GetSlots(int count, int maxVms, bool fillAllSlotsWithData)
        {
            if (maxVms <= 0)
            {
                return (0, count);
            }

            if (count <= maxVms)
            {
                return (count, 0);
            }

            if (fillAllSlotsWithData)
            {
                return (maxVms, 0);
            }

            return (maxVms - 1, count - (maxVms - 1));
        }

        private static LinearLayout.LayoutParams CreateSlotLayoutParams(int size, int margin)
        {
            var layoutParams = new LinearLayout.LayoutParams(size, size);
            layoutParams.SetMargins(0, 0, margin, 0);
            return layoutParams;
        }
    }
}
