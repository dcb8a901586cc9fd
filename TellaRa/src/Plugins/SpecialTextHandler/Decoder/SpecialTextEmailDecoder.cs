using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder
{
    /// <summary>
    /// Offers to write to each e-mail address in the text.
    /// </summary>
    public class SpecialTextEmailDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => new[] { @"[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}" };

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            return new SpecialTextEmailDecoderModel(text);
        }
    }
}
