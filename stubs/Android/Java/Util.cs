// Stand-in for the Android platform: java.util and java.security as Mono.Android binds them.
using System.Globalization;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    internal static class StringFormat
    {
        /// <summary>
        /// Width and flags are ignored here, unlike Java.
        /// </summary>
        private static readonly Regex Specifier = new Regex(@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sdfx%n])");

        /// <summary>Formats a Java format string (%s, %1$s, %d, %.2f) with the given values.</summary>
        public static string Format(string format, params object[] args)
        {
            var next = 0;
            return Specifier.Replace(format ?? "", m =>
            {
                var conversion = m.Groups[5].Value;
                if (conversion == "%") return "%";
                if (conversion == "n") return "\n";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                // A missing argument raises no error here, where Java throws
                // MissingFormatArgumentException.
                var value = index < args.Length ? args[index] : null;
                return conversion switch
                {
                    "f" => Convert.ToDouble(value?.ToString(), CultureInfo.InvariantCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.CurrentCulture),
                    "x" => Convert.ToInt64(value?.ToString()).ToString("x"),
                    _ => value?.ToString() ?? "null",
                };
            });
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "") { }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
        public static Locale Default { get; set; } = new Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName, new RegionInfo(CultureInfo.CurrentCulture.Name == "" ? "US" : CultureInfo.CurrentCulture.Name).TwoLetterISORegionName);
        public static Locale English => new Locale("en");
        public static Locale ForLanguageTag(string tag) { var parts = tag.Split('-'); return new Locale(parts[0], parts.Length > 1 ? parts[1] : ""); }
        public string ToLanguageTag() => string.IsNullOrEmpty(Country) ? Language : Language + "-" + Country;
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }

}

namespace Java.Security
{
    public class MessageDigest : Java.Lang.Object
    {
        private readonly System.Security.Cryptography.IncrementalHash _hash;
        private MessageDigest(System.Security.Cryptography.HashAlgorithmName name) { _hash = System.Security.Cryptography.IncrementalHash.CreateHash(name); }
        /// <summary>
        /// Unknown names fall back to SHA-256 here, where Java throws NoSuchAlgorithmException.
        /// </summary>
        public static MessageDigest GetInstance(string algorithm) => new MessageDigest(algorithm.Replace("-", "").ToUpperInvariant() switch
        {
            "MD5" => System.Security.Cryptography.HashAlgorithmName.MD5,
            "SHA1" => System.Security.Cryptography.HashAlgorithmName.SHA1,
            _ => System.Security.Cryptography.HashAlgorithmName.SHA256,
        });
        public void Update(byte[] input) => _hash.AppendData(input);
        public byte[] Digest() => _hash.GetHashAndReset();
    }
}
