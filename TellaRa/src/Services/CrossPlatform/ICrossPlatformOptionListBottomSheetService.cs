/*
 * Shows titled option lists in a bottom sheet for a source view, along with a payload object, and
 * reports the choice through a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using TellaRa.CustomViews.OptionListBottomSheet;

namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformOptionListBottomSheetService
    {
        /// <summary>
        /// Static options are keyed by an enum type, and the callback receives an object together
        /// with the chosen enum value.
        /// </summary>
        void ShowStaticOptions<T>(object sourceView, object payload, string title, List<StaticOptionItem<T>> options,
            Action<object, T> onOptionSelected) where T : Enum;

        /// <summary>
        /// Dynamic options report the choice to the callback as an int instead of an enum value.
        /// </summary>
        void ShowDynamicOptions(object sourceView, object payload, string title, List<DynamicOptionItem> options,
            Action<object, int> onOptionSelected);
    }
}
