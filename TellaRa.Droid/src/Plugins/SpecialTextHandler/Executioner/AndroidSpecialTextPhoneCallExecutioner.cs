/*
 * Hands a decoded phone number to the dialer, which opens with the number filled in but places no
 * call.
 */
using System.Threading.Tasks;
using Android.Content;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.Plugins.SpecialTextHandler.Executioner
{
    /// <summary>
    /// Opens the dialer with the decoded number filled in.
    /// </summary>
    public class AndroidSpecialTextPhoneCallExecutioner : SpecialTextExecutioner<SpecialTextPhoneCallDecoderModel>
    {
        protected override Task InnerHandle(SpecialTextPhoneCallDecoderModel args)
        {
            // The shared starter launches from the application context and logs, rather than
            // throws, when no app can dial.
            SpecialTextIntentStarter.Start(new Intent(Intent.ActionDial, Uri.Parse("tel:" + args.ContentText)));
            return Task.CompletedTask;
        }
    }
}
