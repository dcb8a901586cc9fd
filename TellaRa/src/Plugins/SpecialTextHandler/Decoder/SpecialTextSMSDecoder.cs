/*
 * Uses the same pattern as the phone-call decoder, so when both decoders are registered every
 * number it finds also yields a phone-call model.
 */
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder
{
    public class SpecialTextSMSDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => new[] { @"[0-9\-\(\)\/\+\s]{8,20}" };

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            return new SpecialTextSMSDecoderModel(text);
        }
    }
}
