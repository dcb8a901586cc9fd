/*
 * Copies the trimmed ContentText of a copy action to the system clipboard; the returned task
 * completes when the clipboard call does, so the caller can await it.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Executioner
{
    /// <summary>
    /// Puts the chosen text on the clipboard.
    /// </summary>
    public class SpecialTextCopyTextExecutioner : SpecialTextExecutioner<SpecialTextCopyDecoderModel>
    {
        protected override Task InnerHandle(SpecialTextCopyDecoderModel args)
        {
            return Clipboard.SetTextAsync(args.ContentText);
        }
    }
}
