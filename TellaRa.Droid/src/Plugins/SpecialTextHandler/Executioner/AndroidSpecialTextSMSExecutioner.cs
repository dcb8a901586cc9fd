using System.Threading.Tasks;
using Android.Content;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;
using Uri = Android.Net.Uri;

namespace TellaRa.Droid.Plugins.SpecialTextHandler.Executioner
{
    /// <summary>
    /// Opens the messaging app with a new text to the decoded number.
    /// </summary>
    public class AndroidSpecialTextSMSExecutioner : SpecialTextExecutioner<SpecialTextSMSDecoderModel>
    {
        protected override Task InnerHandle(SpecialTextSMSDecoderModel args)
        {
            SpecialTextIntentStarter.Start(new Intent(Intent.ActionSendto, Uri.Parse("smsto:" + args.ContentText)));
            return Task.CompletedTask;
        }
    }

    internal static class SpecialTextIntentStarter
    {
        /// <summary>
        /// Started from the application, outside any screen's task; a device without an app for
        /// the action leaves the text as it is.
        /// </summary>
        public static void Start(Intent intent)
        {
            intent.AddFlags(ActivityFlags.NewTask);
            try
            {
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (System.Exception e)
            {
                TellaRa.Utils.LogUtils.LogExceptionForReport(e, $"{nameof(SpecialTextIntentStarter)}: no app for {intent.Action}");
            }
        }
    }
}
