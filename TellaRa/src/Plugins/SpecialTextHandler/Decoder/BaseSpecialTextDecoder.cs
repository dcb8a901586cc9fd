/*
 * Finds special fragments in a message text by running the regex patterns a subclass supplies.
 * IsResponsible asks whether any pattern matches, and GetHandlerModel turns each distinct match
 * into a model through the subclass's InnerGetHanlderModel.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder
{
    public abstract class BaseSpecialTextDecoder
    {
        protected abstract string[] SchemeRegexes { get; }
        /// <summary>
        /// With an empty pattern list this returns false, so decoders without patterns override it.
        /// </summary>
        public virtual bool IsResponsible(string text)
        {
            foreach (var regex in SchemeRegexes)
            {
                var result = Regex.Match(text, regex);
                if (result.Success) return true;
            }
            return false;
        }

        public virtual BaseSpecialTextDecoderModel[] GetHandlerModel(string originText)
        {
            List<string> textsToHandle = new List<string>();

            foreach (var regex in SchemeRegexes)
            {
                var matches = Regex.Matches(originText, regex);
                foreach (Match match in matches)
                {
                    textsToHandle.Add(match.Value);
                }
            }
            // Identical matches collapse, so a number written twice in the text gives one model.
            textsToHandle = textsToHandle.Distinct().ToList();
            return textsToHandle.Select(text => InnerGetHanlderModel(text)).ToArray();
        }

        protected abstract BaseSpecialTextDecoderModel InnerGetHanlderModel(string text);
    }
}
