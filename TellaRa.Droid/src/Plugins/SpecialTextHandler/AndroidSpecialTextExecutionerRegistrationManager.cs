/*
 * Offers the decoded special-text options as an Android action sheet anchored to a view, and turns
 * the user's tap into an awaitable result. Each model becomes one sheet item labelled with its
 * ActionText.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;

namespace TellaRa.Droid.Plugins.SpecialTextHandler
{
    public class AndroidSpecialTextExecutionerRegistrationManager:
        SpecialTextExecutionerRegistrationManager
    {
        public override Task<BaseSpecialTextDecoderModel> Show(
            BaseSpecialTextDecoderModel[] models, object optionalParams)
        {
            // optionalParams must be a View or null; any other type throws InvalidCastException
            // here.
            View target = (View)optionalParams;
            var tcs = new TaskCompletionSource<BaseSpecialTextDecoderModel>();
            AndroidActionSheet.ShowActionSheet(models.Select(x =>
                new ActionSheetItem(x.ActionText, () =>
            {
                // The returned task completes only through this callback, with the model of the
                // item that was tapped.
                tcs.SetResult(x);
            })).ToArray(),
                target);
            return tcs.Task;
        }
    }
}
