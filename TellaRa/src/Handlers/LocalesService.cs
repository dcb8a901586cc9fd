using System.Globalization;
using I18NPortable;

namespace TellaRa.Handlers
{
    /// <summary>
    /// Sets up the translations at start: the locale texts embedded in the core (files named
    /// Locales/&lt;language&gt;.txt, one "KEY = text" a line, '#' starting a comment) for the
    /// device's language. Where none is embedded, the keys themselves are shown.
    /// </summary>
    public static class LocalesService
    {
        public static void Initialize()
        {
            var assembly = typeof(LocalesService).Assembly;
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var resource = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name.EndsWith($".Locales.{language}.txt", StringComparison.OrdinalIgnoreCase));

            var texts = new Dictionary<string, string>();
            if (resource != null)
            {
                using var reader = new StreamReader(assembly.GetManifestResourceStream(resource));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var separator = line.IndexOf('=');
                    if (line.TrimStart().StartsWith('#') || separator <= 0)
                        continue;
                    texts[line[..separator].Trim()] = line[(separator + 1)..].Trim().Replace("\\n", "\n");
                }
            }
            I18N.Current = new I18N(texts);
        }
    }
}
