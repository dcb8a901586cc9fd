using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.Droid.Utils;
using TellaRa.Services.CrossPlatform;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TellaRa.Droid.CrossPlatformServices.OptionListBottomSheetService
{
    /// <summary>
    /// Lists the options under their title over the activity on screen; the chosen one runs its
    /// own action and is handed to the caller with the payload.
    /// </summary>
    public class AndroidOptionListBottomSheetService : ICrossPlatformOptionListBottomSheetService
    {
        public void ShowStaticOptions<T>(object sourceView, object payload, string title, List<StaticOptionItem<T>> options,
            Action<object, T> onOptionSelected) where T : Enum
        {
            // Only titles are shown; the chosen index maps back into options in the same order.
            Show(title, options.Select(o => o.Title).ToArray(), index =>
            {
                // The option's own action runs before the caller is told.
                options[index].Action?.Invoke();
                onOptionSelected?.Invoke(payload, options[index].Option);
            });
        }

        public void ShowDynamicOptions(object sourceView, object payload, string title, List<DynamicOptionItem> options,
            Action<object, int> onOptionSelected)
        {
            Show(title, options.Select(o => o.Title).ToArray(), index =>
            {
                options[index].Action?.Invoke();
                // The caller gets the option's DataIndex, not its position in the list.
                onOptionSelected?.Invoke(payload, options[index].DataIndex);
            });
        }

        private static void Show(string title, string[] titles, Action<int> onSelected)
        {
            var activity = MainApplication.CurrentActivity;
            // With no activity or no options nothing is shown and no callback runs.
            if (activity == null || titles.Length == 0)
                return;

            ThreadingUtils.ExecuteOnMainThread(() =>
                new AlertDialog.Builder(activity)
                    .SetTitle(title)
                    .SetItems(titles, (s, e) => onSelected(e.Which))
                    .Show());
        }
    }
}
