/*
 * Opens an email chooser addressed to the decoded text, using the action text as the chooser
 * title.
 */
using System.Threading.Tasks;
using Android.Content;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;

namespace TellaRa.Droid.Plugins.SpecialTextHandler.Executioner
{
    public class AndroidSpecialTextEmailExecutioner: SpecialTextExecutioner<SpecialTextEmailDecoderModel>
    {
        protected override Task InnerHandle(SpecialTextEmailDecoderModel args)
        {
            var intent = new Intent(Intent.ActionSend);
            // The message/rfc822 type limits the chooser to apps that handle email.
            intent.SetType("message/rfc822");
            // ExtraEmail takes an array of recipients, so the detected address becomes the only
            // recipient.
            intent.PutExtra(Intent.ExtraEmail, new []{args.ContentText});
            // Failures to start the chooser are swallowed, so the returned task always completes
            // successfully.
            try
            {
                MainApplication.CurrentActivity.StartActivity(
                    Intent.CreateChooser(intent, args.ActionText));
            }
            catch
            {
                //ignore
            }
            return Task.CompletedTask;
        }
    }
}
