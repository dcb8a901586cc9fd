// Stand-in for the Android platform: the app's resources. Ids come from the app's generated
// _Microsoft.Android.Resource.Designer.ResourceConstant class (made by aapt from the app's Resources
// folder); values and layouts are read from that folder, which the app's build copies beside it.
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public static class ResourceTable
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object Lock = new object();
        private static Dictionary<int, (string Type, string Name)> _byId;
        private static Dictionary<(string, string), int> _byName;
        // File-based resources keep their file's case in the designer, while the XML may name them in lower case.
        private static Dictionary<(string, string), int> _byLowerName;
        private static Dictionary<(string, string), string> _values;
        private static bool _loadedWithoutApp;

        // The C# designer's class names, and the resource types aapt and the XML use.
        private static readonly Dictionary<string, string> AaptTypes = new()
        {
            ["Animation"] = "anim", ["Attribute"] = "attr", ["Boolean"] = "bool", ["Dimension"] = "dimen",
        };

        public static string ResourcesDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static void Load()
        {
            lock (Lock)
            {
                if (_byId != null && !_loadedWithoutApp) return;
                _loadedWithoutApp = false;
                var byId = new Dictionary<int, (string, string)>();
                var byName = new Dictionary<(string, string), int>();
                var byLowerName = new Dictionary<(string, string), int>();
                var constants = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant"))
                    .FirstOrDefault(t => t != null);
                // Until the app's assembly is loaded there is nothing to read: look again next time.
                if (constants == null) { _byId = new(); _byName = new(); _byLowerName = new(); _values = new(); _loadedWithoutApp = true; return; }
                foreach (var nested in constants?.GetNestedTypes() ?? Type.EmptyTypes)
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var type = AaptTypes.TryGetValue(nested.Name, out var aapt) ? aapt : nested.Name.ToLowerInvariant();
                        var id = (int)field.GetValue(null);
                        byId.TryAdd(id, (type, field.Name));
                        byName[(type, field.Name)] = id;
                        byLowerName.TryAdd((type, field.Name.ToLowerInvariant()), id);
                    }
                var values = new Dictionary<(string, string), string>();
                var valuesDir = Path.Combine(ResourcesDirectory, "values");
                if (Directory.Exists(valuesDir))
                    foreach (var file in Directory.GetFiles(valuesDir, "*.xml"))
                        foreach (var element in XDocument.Load(file).Root?.Elements() ?? Enumerable.Empty<XElement>())
                        {
                            var name = (string)element.Attribute("name");
                            if (name == null) continue;
                            var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") ?? "item" : element.Name.LocalName;
                            values[(type, name.Replace('.', '_'))] = element.Value.Trim();
                        }
                _byName = byName;
                _byLowerName = byLowerName;
                _values = values;
                _byId = byId;
            }
        }

        public static (string Type, string Name) NameOf(int id)
        {
            Load();
            return _byId.TryGetValue(id, out var entry) ? entry : (null, null);
        }

        public static int IdOf(string type, string name)
        {
            Load();
            name = name.Replace('.', '_');
            return _byName.TryGetValue((type, name), out var id) || _byLowerName.TryGetValue((type, name.ToLowerInvariant()), out id) ? id : 0;
        }

        /// <summary>The value of a values/ resource, following @type/name references.</summary>
        public static string Value(string type, string name)
        {
            Load();
            for (var depth = 0; depth < 8 && name != null; depth++)
            {
                if (!_values.TryGetValue((type, name.Replace('.', '_')), out var value)) return null;
                if (!value.StartsWith("@")) return value;
                var reference = value.Substring(1).Split('/');
                if (reference.Length != 2) return value;
                (type, name) = (reference[0], reference[1]);
            }
            return null;
        }

        public static string Value(int id)
        {
            var (type, name) = NameOf(id);
            return type == null ? null : Value(type, name);
        }

        /// <summary>Resolves an attribute's text: a literal, or a @string/..., @color/... reference.</summary>
        public static string Resolve(string text)
        {
            if (text == null || !text.StartsWith("@") || text.StartsWith("@+")) return text;
            var reference = text.Substring(1).Split('/');
            return reference.Length == 2 ? Value(reference[0], reference[1]) ?? text : text;
        }

        /// <summary>The id an attribute names (@+id/x, @id/x, @layout/x, ...), or 0.</summary>
        public static int IdOfReference(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.StartsWith("@")) return 0;
            var reference = text.TrimStart('@', '+').Split('/');
            if (reference.Length != 2) return 0;
            var type = reference[0].Contains(':') ? reference[0].Split(':')[1] : reference[0];
            if (reference[0].StartsWith("android:") && type == "id")
            {
                // The platform's own ids ("@android:id/list") are android.R's.
                var field = typeof(Android.Resource.Id).GetField(reference[1].Replace("_", ""), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (field != null) return (int)field.GetValue(null);
            }
            return IdOf(type, reference[1]);
        }

        public static XDocument LoadXml(int id)
        {
            var (type, name) = NameOf(id);
            if (type == null) return null;
            var path = Path.Combine(ResourcesDirectory, type, name + ".xml");
            return File.Exists(path) ? XDocument.Load(path) : null;
        }

        public static int ParseColor(string text)
        {
            if (string.IsNullOrEmpty(text) || text[0] != '#') return 0;
            var hex = text.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            var value = Convert.ToUInt32(hex, 16);
            return (int)(hex.Length == 6 ? 0xFF000000 | value : value);
        }

        public static float ParseDimension(string text, float density)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value);
            return text.EndsWith("dp") || text.EndsWith("dip") || text.EndsWith("sp") ? value * density : value;
        }
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) => ResourceTable.Value(id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Java.Lang.StringFormat.Format(GetString(id), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        /// <summary>
        /// A missing array gives an empty array here, while Android throws NotFoundException.
        /// </summary>
        public string[] GetStringArray(int id) => ResourceTable.Value(id)?.Split('\n').Select(s => s.Trim()).ToArray() ?? Array.Empty<string>();
        /// <summary>
        /// A missing or unparsable color gives 0 (transparent) here, while Android throws
        /// NotFoundException for an unknown id.
        /// </summary>
        public Graphics.Color GetColor(int id) => new Graphics.Color(ResourceTable.ParseColor(ResourceTable.Value(id)));
        public Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public ColorStateList GetColorStateList(int id, Theme theme) => GetColorStateList(id);
        public float GetDimension(int id) => ResourceTable.ParseDimension(ResourceTable.Value(id), DisplayMetrics.Density);
        /// <summary>
        /// Math.Round rounds a .5 value to even and can give 0 for a small nonzero size. Android
        /// rounds half up and returns at least 1 (or -1) pixel for any nonzero dimension, so 0.3
        /// gives 1 there but 0 here.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);
        /// <summary>
        /// A missing value gives 0 here, while Android throws NotFoundException.
        /// </summary>
        public int GetInteger(int id) => int.TryParse(ResourceTable.Value(id), out var v) ? v : 0;
        /// <summary>
        /// A missing value gives false here, while Android throws NotFoundException.
        /// </summary>
        public bool GetBoolean(int id) => ResourceTable.Value(id) == "true";
        public Graphics.Drawables.Drawable GetDrawable(int id) => Graphics.Drawables.Drawable.FromResource(id);
        public Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        /// <summary>
        /// Only the entry name comes back, while Android returns the full "package:type/entry"
        /// name.
        /// </summary>
        public string GetResourceName(int id) => ResourceTable.NameOf(id).Name;
        public string GetResourceEntryName(int id) => ResourceTable.NameOf(id).Name;
        /// <summary>
        /// defPackage is ignored and name must be a bare entry name, while Android also accepts a
        /// full "package:type/entry" name.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.IdOf(defType, name);
        /// <summary>
        /// The quantity is ignored and the resource is read as one string, while Android picks the
        /// plural form that fits the quantity.
        /// </summary>
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs) => GetString(id, formatArgs);
        public Theme NewTheme() => new Theme();

        public class Theme : Java.Lang.Object
        {
            public Resources Resources => System;
            /// <summary>
            /// This always fails and clears outValue, while Android resolves the attribute from the
            /// theme.
            /// </summary>
            public bool ResolveAttribute(int resid, Util.TypedValue outValue, bool resolveRefs) { outValue.Data = 0; outValue.ResourceId = 0; return false; }
            /// <summary>
            /// Applying a style does nothing here, while Android adds the style's attributes to the
            /// theme.
            /// </summary>
            public void ApplyStyle(int resId, bool force) { }
            /// <summary>
            /// The array comes back empty, so every read gives its default, while Android fills it
            /// from the theme.
            /// </summary>
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
            public TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray();
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }
    }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    [Flags]
    public enum UiMode { NightMask = 0x30, NightNo = 0x10, NightYes = 0x20, NightUndefined = 0 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public UiMode UiMode { get; set; } = UiMode.NightNo;
        public float FontScale { get; set; } = 1f;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 891;
        public int SmallestScreenWidthDp { get; set; } = 411;
        public int DensityDpi { get; set; } = 420;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public class TypedArray : Java.Lang.Object
    {
        private readonly Dictionary<int, string> _values = new Dictionary<int, string>();
        internal TypedArray() { }
        internal TypedArray(Dictionary<int, string> values) { _values = values; }
        public string GetString(int index) => _values.TryGetValue(index, out var v) ? ResourceTable.Resolve(v) : null;
        public bool GetBoolean(int index, bool defValue) => _values.TryGetValue(index, out var v) ? v == "true" : defValue;
        public int GetInt(int index, int defValue) => _values.TryGetValue(index, out var v) && int.TryParse(v, out var i) ? i : defValue;
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public float GetFloat(int index, float defValue) => _values.TryGetValue(index, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defValue;
        public int GetColor(int index, int defValue) => _values.TryGetValue(index, out var v) ? ResourceTable.ParseColor(ResourceTable.Resolve(v)) : defValue;
        public float GetDimension(int index, float defValue) => _values.TryGetValue(index, out var v) ? ResourceTable.ParseDimension(ResourceTable.Resolve(v), Resources.System.DisplayMetrics.Density) : defValue;
        /// <summary>
        /// A fractional size is truncated here, while Android rounds half up and gives at least 1
        /// pixel for a nonzero size.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue) => (int)GetDimension(index, defValue);
        public int GetResourceId(int index, int defValue) => _values.TryGetValue(index, out var v) ? ResourceTable.IdOfReference(v) : defValue;
        public Graphics.Drawables.Drawable GetDrawable(int index) => _values.ContainsKey(index) ? new Graphics.Drawables.Drawable { ResourceId = GetResourceId(index, 0) } : null;
        public bool HasValue(int index) => _values.ContainsKey(index);
        public void Recycle() { }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
        public int DefaultColor => Colors.Length > 0 ? Colors[^1] : 0;
        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(new[] { Array.Empty<int>() }, new[] { color.ToArgb() });
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}
