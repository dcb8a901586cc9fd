/*
 * Three decoders that skip pattern matching. Each accepts any non-empty text and wraps the whole
 * text, with HTML stripped, in one model, so a delete, edit or copy action gets the full message
 * body.
 */
using System;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder
{
    public class DeleteMessageDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => new string[0];

        /// <summary>
        /// Overridden because the empty pattern list would make the base check return false for
        /// every text.
        /// </summary>
        public override bool IsResponsible(string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        public override BaseSpecialTextDecoderModel[] GetHandlerModel(string originText)
        {
            // Bypasses the base matching, which would find nothing here, and always yields exactly
            // one model.
            return new[] { InnerGetHanlderModel(originText) };
        }

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            // IsResponsible checks the raw text, so this stripping happens only after the decoder
            // has already accepted it.
            text = HtmlUtils.StripHtml(text, true);   
            return new DeleteMessageDecoderModel(text);
        }
    }

    public class EditMessageDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => Array.Empty<string>();

        public override bool IsResponsible(string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        public override BaseSpecialTextDecoderModel[] GetHandlerModel(string originText)
        {
            return new[] { InnerGetHanlderModel(originText) };
        }

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            // Same handling as the delete decoder; only the model type differs.
            text = HtmlUtils.StripHtml(text, true);   
            return new EditMessageDecoderModel(text);
        }
    }
    
    public class SpecialTextCopyTextDecoder : BaseSpecialTextDecoder
    {
        protected override string[] SchemeRegexes => new string[0];

        public override bool IsResponsible(string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        public override BaseSpecialTextDecoderModel[] GetHandlerModel(string originText)
        {
            return new[] { InnerGetHanlderModel(originText) };
        }

        protected override BaseSpecialTextDecoderModel InnerGetHanlderModel(string text)
        {
            // Same handling as the delete decoder, producing a copy model instead.
            text = HtmlUtils.StripHtml(text, true);
            return new SpecialTextCopyDecoderModel(text);
        }
    }
}
