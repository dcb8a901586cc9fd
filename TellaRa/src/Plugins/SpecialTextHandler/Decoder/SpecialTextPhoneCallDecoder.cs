/*
 * Turns each run of 8 to 20 digits, spaces, dashes, parentheses, slashes or plus signs into a
 * phone-call model, and surrounding spaces can be part of a match.
 */
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder
{
    public class SpecialTextPhoneCallDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => new[] { @"[0-9\-\(\)\/\+\s]{8,20}" };

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            return new SpecialTextPhoneCallDecoderModel(text);
        }
    }
}
