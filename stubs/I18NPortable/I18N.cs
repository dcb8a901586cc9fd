// Stand-in for the I18NPortable package (not served here): translates a key from the locale texts
// it has been given, and gives back the key itself where it has no text for it.
using System.Collections.Generic;

namespace I18NPortable
{
    public class I18N
    {
        private readonly IDictionary<string, string> _texts;

        public I18N(IDictionary<string, string> texts)
        {
            _texts = texts;
        }

        /// <summary>The translator the app uses; it holds no texts until it is given some.</summary>
        public static I18N Current { get; set; } = new I18N(new Dictionary<string, string>());

        public string Translate(string key, params object[] args)
        {
            if (key == null)
                return null;
            if (!_texts.TryGetValue(key, out var text))
                return key;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }
    }

    public static class Extensions
    {
        public static string Translate(this string key, params object[] args) => I18N.Current.Translate(key, args);
    }
}
