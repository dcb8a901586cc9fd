// Stand-in for the Android platform: android.text. Text keeps its characters and its spans.
using Android.Graphics;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagCapCharacters = 0x1000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000, TextFlagAutoCorrect = 0x8000,
        TextFlagAutoComplete = 0x10000, TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000,
        TextVariationUri = 0x10, TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90,
        NumberVariationPassword = 0x10, NumberFlagDecimal = 0x2000, NumberFlagSigned = 0x1000,
    }

    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18, Paragraph = 51 }

    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
    }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(string text);
        IEditable Insert(int where, string text);
        IEditable Replace(int st, int en, string text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected System.Text.StringBuilder Text;
        protected readonly List<(Java.Lang.Object What, int Start, int End)> Spans = new();
        public SpannableString(string source) { Text = new System.Text.StringBuilder(source ?? ""); }
        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
            if (source is SpannableString s) Spans.AddRange(s.Spans);
        }
        public int Length() => Text.Length;
        public char CharAt(int index) => Text[index];
        public override string ToString() => Text.ToString();
        public IEnumerator<char> GetEnumerator() => Text.ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// The flags are ignored and only the tag and range are kept; on Android they decide
        /// whether the span grows when text is inserted at its ends.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan(what); Spans.Add((what, start, end)); }
        public void RemoveSpan(Java.Lang.Object what) => Spans.RemoveAll(s => s.What == what);
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            Spans.Where(s => s.Start < end && s.End > start && (type == null || type.IsInstance(s.What))).Select(s => s.What).ToArray();
        public T[] GetSpans<T>(int start, int end) where T : class => Spans.Where(s => s.Start < end && s.End > start).Select(s => s.What).OfType<T>().ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => Spans.Where(s => s.What == tag).Select(s => s.Start).DefaultIfEmpty(-1).First();
        public int GetSpanEnd(Java.Lang.Object tag) => Spans.Where(s => s.What == tag).Select(s => s.End).DefaultIfEmpty(-1).First();
        public static SpannableString ValueOf(ICharSequence source) => new SpannableString(source);
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(ICharSequence text) : base(text) { }
        public IEditable Append(string text) { Text.Append(text); return this; }
        public SpannableStringBuilder Append(ICharSequence text)
        {
            var offset = Text.Length;
            Text.Append(text?.ToString());
            if (text is SpannableString s) foreach (var span in s.GetSpans<Java.Lang.Object>(0, s.Length())) Spans.Add((span, offset + s.GetSpanStart(span), offset + s.GetSpanEnd(span)));
            return this;
        }
        public SpannableStringBuilder Append(ICharSequence text, Java.Lang.Object what, SpanTypes flags)
        {
            var start = Text.Length;
            Append(text);
            SetSpan(what, start, Text.Length, flags);
            return this;
        }
        /// <summary>
        /// Insert, Replace and Delete edit only the characters and leave every span's stored range
        /// as it was, unlike Android's SpannableStringBuilder, which shifts or shrinks spans with
        /// the edit.
        /// </summary>
        public IEditable Insert(int where, string text) { Text.Insert(where, text); return this; }
        public IEditable Replace(int st, int en, string text) { Text.Remove(st, en - st).Insert(st, text); return this; }
        public IEditable Delete(int st, int en) { Text.Remove(st, en - st); return this; }
        public void Clear() { Text.Clear(); Spans.Clear(); }
    }

    public class SpannedString : SpannableString
    {
        public SpannedString(ICharSequence source) : base(source) { }
    }

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public static class Html
    {
        /// <summary>The text of the HTML, tags dropped and entities decoded, line breaks kept.</summary>
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);
        /// <summary>
        /// The flags are ignored and the result has no spans, unlike Android, which turns tags such
        /// as b, i and a into style and link spans.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = System.Text.RegularExpressions.Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]+>", "");
            return new SpannedString(new Java.Lang.String(System.Net.WebUtility.HtmlDecode(text).TrimEnd('\n')));
        }
        /// <summary>
        /// Only the plain text is HTML-encoded here; the spans and the option are ignored, while
        /// Android writes the spans out as tags.
        /// </summary>
        public static string ToHtml(ISpanned text, int option) => System.Net.WebUtility.HtmlEncode(text?.ToString() ?? "");
    }

    public interface ITextWatcher : Android.Runtime.IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface IInputFilter : Android.Runtime.IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = Max - ((dest?.Length() ?? 0) - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String("");
            if (keep >= end - start) return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public class TextPaint : Paint
    {
        public int LinkColor { get; set; }
        public bool UnderlineText { get; set; }
    }

    public class StaticLayout : Java.Lang.Object
    {
        /// <summary>
        /// The line count is fixed at 1 here and no layout is measured.
        /// </summary>
        public int LineCount { get; set; } = 1;
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Color color) { ForegroundColor = color; } public ForegroundColorSpan(int color) : this(new Color(color)) { } public Color ForegroundColor { get; } }
    public class BackgroundColorSpan : CharacterStyle { public BackgroundColorSpan(Color color) { BackgroundColor = color; } public Color BackgroundColor { get; } }
    public class StyleSpan : CharacterStyle { public StyleSpan(TypefaceStyle style) { Style = style; } public TypefaceStyle Style { get; } }
    public class UnderlineSpan : CharacterStyle { }
    public class RelativeSizeSpan : CharacterStyle { public RelativeSizeSpan(float proportion) { SizeChange = proportion; } public float SizeChange { get; } }
    /// <summary>
    /// The dip argument is dropped, so the size's unit is lost.
    /// </summary>
    public class AbsoluteSizeSpan : CharacterStyle { public AbsoluteSizeSpan(int size, bool dip) { Size = size; } public int Size { get; } }
    public class TypefaceSpan : CharacterStyle { public TypefaceSpan(string family) { Family = family; } public string Family { get; } }
    public class ImageSpan : CharacterStyle { public ImageSpan(Android.Content.Context context, int resourceId) { ResourceId = resourceId; } public ImageSpan(Graphics.Drawables.Drawable drawable) { Drawable = drawable; } public int ResourceId { get; } public Graphics.Drawables.Drawable Drawable { get; } }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
        public virtual void UpdateDrawState(TextPaint ds) { }
    }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(Android.Views.View widget) => widget.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject { }
    public interface ITransformationMethod : Android.Runtime.IJavaObject { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
        /// <summary>
        /// Always returns false here, so taps on clickable spans are never handled as they are on
        /// Android.
        /// </summary>
        public virtual bool OnTouchEvent(Android.Widget.TextView widget, ISpannable buffer, Android.Views.MotionEvent e) => false;
    }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }
    public class DigitsKeyListener : Java.Lang.Object
    {
        /// <summary>
        /// The accepted characters are ignored here and the listener restricts nothing.
        /// </summary>
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener();
    }
}

namespace Java.Lang
{
    /// <summary>A Java class, as Class.FromType gives it for a managed type.</summary>
    public class Class : Object
    {
        private readonly Type _type;
        private Class(Type type) { _type = type; }
        public static Class FromType(Type type) => new Class(type);
        public bool IsInstance(object o) => _type.IsInstanceOfType(o);
        public string Name => _type.FullName;
        public string SimpleName => _type.Name;
    }
}
