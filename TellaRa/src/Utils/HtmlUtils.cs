using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TellaRa.CustomViews.HtmlCommonResources;
using I18NPortable;

namespace TellaRa.Utils
{
	/// <summary>
	/// Static helpers that turn message HTML into markup the app's HTML labels can render, and that
	/// style, highlight or strip it.
	/// </summary>
	public static class HtmlUtils
	{
		public const string SpaceChar = "&nbsp;";
		/// <summary>
		/// Only these tag names count as renderable. Any other tag makes CheckWhiteList fail, and
		/// the message is then shown as plain text.
		/// </summary>
		private static readonly string[] WHITE_LIST_TAGS = { "html", "ul", "ol", "li", "p", "div", "span", "b", "bold", "strong", "body", "a", "blockquote", "pre", "h1", "h2", "h3", "h4", "h5", "h6", "label", "br", "em", "i", "u" };
		private static readonly string JOINED_WHITELIST = string.Join("|", WHITE_LIST_TAGS);
		public const string BOLD_OPEN_TAG = "<b>";
		public const string BOLD_CLOSE_TAG = "</b>";
		public const string IFRAME_TAG_REGEX = @"(<iframe.[^><]*?><\/iframe>)|(<iframe.[^><]*?\/>)";
		public const string SRC_ATTRIBUTE_OF_IFRAME_REGEX = "(?<=\\bsrc=\")[^\"]*";
		/// <summary>
		/// The negative lookahead keeps &lt;br&gt; and &lt;/br&gt; so StripHtml can turn them into
		/// newlines afterwards. The atomic groups skip quoted attribute values, so a '&gt;' inside
		/// quotes does not end the tag.
		/// </summary>
		public const string HTML_EXCEPT_LINE_BREAK_TAG_REGEX = @"(?!<((\/)?br))(?></?\w+)(?>(?:[^>'""]+|'[^']*'|""[^""]*"")*)>";
		/// <summary>
		/// Same as the pattern above, but it also keeps iframe tags, for callers that pass
		/// shouldStripIframe = false.
		/// </summary>
		public const string HTML_EXCEPT_LINE_BREAK_AND_IFRAME_TAG_REGEX = @"(?!<((\/)?br))(?!<((\/)?iframe))(?></?\w+)(?>(?:[^>'""]+|'[^']*'|""[^""]*"")*)>";

		public static string WHITE_LIST_FAILED_WARNING = "HTML_PARSING_FAIL_WARNING".Translate();

		public static string TextColor = "#19425F";

		public static string AlertColor = "#A4003F";

		public static bool IsContainingHtml(this string html)
		{
			// The lookahead skips tags whose name starts with p or br, so text wrapped only in
			// paragraphs and line breaks yields no matches.
			MatchCollection tagMatches = Regex.Matches(html ?? "", @"(?!<((\/)?p|br))(?></?\w+)(?>(?:[^>'""]+|'[^']*'|""[^""]*"")*)>");
			List<string> tags = new List<string>();
			for (int i = 0; i < tagMatches.Count; i++)
			{
				tags.Add(tagMatches[i].ToString());
			}

			// The predicate holds for every string, so the result is true whenever at least one
			// tag matched.
			return tags.Any(x => x != "<p>" || x != "</p>");
		}

		public static string GetLinkStyle(string tag)
		{
			return "<style>" + tag + "{color: blue;text-decoration: underline;-webkit-text-decoration-color: blue;text-decoration-color: blue;}</style>";
		}

		/// <summary>
		/// Whitelisted HTML keeps its markup and gets links restyled. Anything else is stripped to
		/// text and reported through pureText. Input with no detected tags only has its newlines
		/// turned into &lt;br&gt;.
		/// </summary>
		public static string ProcessHtml(this string html, out bool pureText, bool shouldStripIframe = true)
		{
			pureText = false;

			if (!string.IsNullOrEmpty(html) && IsContainingHtml(html))
			{
				if (!CheckWhiteList(html))
				{
					html = StripHtml(html, shouldStripIframe);
					pureText = true;
				}
				else
				{
					// The style block is appended before the rewrite, so the custom underlinedLink
					// element is styled. The href is dropped along with the <a> tag.
					html += GetLinkStyle("underlinedLink");
					Regex regex = new Regex(@"<a [^>]*>");
					html = regex.Replace(html, "<span><underlinedLink>");
					regex = new Regex(@"<\/a>");
					html = regex.Replace(html, "</underlinedLink></span>");
				}
			}
			else
			{
				// Null input stays null here, while the other helpers in this class return an
				// empty string.
				html = html?.Replace("\n", "<br>");
			}
			return html;
		}

		public static string AddBlockQuoteForIOS(this string html)
		{
			if (string.IsNullOrWhiteSpace(html)) return string.Empty;

			// Only matches a blockquote directly followed by a newline and <p>. A blockquote
			// written on one line gets no quote glyph.
			return Regex.Replace(html, @"<blockquote>\n<p>", @"<blockquote><p><k style=""font-size: 25px; font-family: 'Times New Roman'"">“</k>");
		}

		public static string StripHtml(this string html, bool shouldStripIframe = true)
		{
			if (string.IsNullOrEmpty(html))
				return string.Empty;

			// Note the inverted naming: stripping iframes uses the pattern that does not protect
			// them.
			string regex = shouldStripIframe ? HTML_EXCEPT_LINE_BREAK_TAG_REGEX : HTML_EXCEPT_LINE_BREAK_AND_IFRAME_TAG_REGEX;

			var strippedText = Regex.Replace(html, regex, string.Empty);
			var regex2 = new Regex(@"<br\s*(\/)?\s*>");
			// <br>, <br/> and <br /> all become "\n" before URL decoding, so encoded entities in
			// the text are decoded only after the tags are gone.
			return UrlUtils.UrlDecode(regex2.Replace(strippedText, "\n"));
		}

		// Remove start <div> </div> end tags.
		public static string RemoveOuterDivTags(this string input)
		{
			if (input.StartsWith("<div>") && input.EndsWith("</div>"))
			{
				// Example: "<div>hi</div>" has length 13, so 13 - 5 - 6 = 2 characters are taken
				// from index 5, giving "hi".
				int inputLength = input.Length - "<div>".Length - "</div>".Length;
				return input.Substring("<div>".Length, inputLength);
			}
			else
			{
				return input;
			}
		}

		//HTML text in labels are not parsered correctly unless new lines are written like this "<br />"
		public static string FormatNewLine(this string messageContent)
		{
			if (string.IsNullOrEmpty(messageContent))
				return string.Empty;

			return (messageContent ?? "").Replace("\n", "<br />");
		}

		public static string HtmlForLabelWithText(string body, float fontSize, bool bold, bool isAndroid, string textColor = null)
		{
			var style = StyleForLabelWithFontSize(fontSize, textColor);
			return WrapHtmlWithBodyAndStyle(body, style, bold, isAndroid);
		}

		public static string HtmlForDraftText(string body, float fontSize, bool bold, bool isAndroid)
		{
			return HtmlForLabelWithText(GenerateDraftText(body), fontSize, bold, isAndroid);
		}

		public static string StringWithHtmlColor(this string text, string color)
		{
			return $"<font color='{color}'>{text}</font>";
		}

		public static string BoldText(this string text)
		{
			return $"{BOLD_OPEN_TAG}{text}{BOLD_CLOSE_TAG}";
		}

		/// <summary>
		/// Method used to highlight the search term in the chats list
		/// </summary>
		/// <param name="stringToManipulate"></param>
		/// <param name="wordToFind"></param>
		/// <param name="highlightDefinition"></param>
		/// <returns></returns>
		public static string HighlightedString(this string stringToManipulate, string wordToFind, string highlightDefinition = "strong")
		{
			if (string.IsNullOrEmpty(stringToManipulate))
			{
				return string.Empty;
			}

			// Terms of 3 characters or fewer are never highlighted, which avoids wrapping very
			// short, frequent matches.
			if (string.IsNullOrEmpty(wordToFind) || wordToFind == "*" || wordToFind.Length <= 3)
			{
				return stringToManipulate;
			} //if search parameter is empty, or only wildcard, dont highlight

			// Matching is case-insensitive, but the tags are inserted into the original-case
			// string. This assumes ToLower keeps every index in place.
			string previousString = stringToManipulate.ToLower();
			string searchString = wordToFind.ToLower();

			while (previousString.Length > 0)
			{
				// Searching from the end means each insertion only shifts text after the matches
				// that are still to be processed. Example: "abcd abcd" with "abcd" wraps index 5
				// first, then index 0.
				int index = previousString.LastIndexOf(searchString, StringComparison.Ordinal); //search from the end
				int endOfSearchTerm = 0;

				if (index < 0) //if search parameter not found, break
					break;

				// The next search only looks at the text before this match, so overlapping
				// occurrences are not highlighted twice.
				previousString = stringToManipulate.Substring(0, index).ToLower(); //update the search string
				endOfSearchTerm = index + searchString.Length;

				stringToManipulate = stringToManipulate.Insert(endOfSearchTerm, $"</{highlightDefinition}>"); //insert close tag at end of search term
				stringToManipulate = stringToManipulate.Insert(index, $"<{highlightDefinition}>"); //insert open tag at beginning of search term
			}

			return stringToManipulate;
		}


		public static string WrapHtmlWithBodyAndStyle(string body, string style, bool bold, bool isAndroid)
		{
			// Only non-Android output gets the viewport meta tag.
			var metaTag = isAndroid ? "" : "<meta name=\"viewport\" content=\"initial-scale=1.0\" />";

			//<body> and <style> is necessary in our case, if there is some problem with the rendering this could be one of the reasons
			string text = body;
			if (bold)
			{
				// With bold set, the whole body is wrapped. Otherwise only <em> runs are
				// emboldened: Android uses <strong>, other platforms use the Lato-Bold class.
				text = isAndroid ? "<strong>" + body + "</strong>" : "<span class='ios-bold'>" + body + "</span>";
			}
			else
			{
				if (isAndroid)
				{
					text = text.Replace("<em>", "<strong>");
					text = text.Replace("</em>", "</strong>");
				}
				else
				{
					text = text.Replace("<em>", "<span class='ios-bold'>");
					text = text.Replace("</em>", "</span>");
				}
			} // replaces <em> with the correct styling for iOS


			//if we want to limit the text size for each span and texts are cut off time to time, 
			//this span.wrap element in the beginning and </span> in the end will help
			text = "<span class=\"wrap\">" + text + "</span>"; //this will fix the problem to cutting of text that we have some times

			return @"
<html>
<head>
" + metaTag + @"
<style type=""text/css"">
" + style + @"
</style>
</head>
<body>
" + text + @"
</body>
</html>            
";
		}

		/// <summary>
		/// The span.wrap rule keeps a label to a single line and ends overflowing text with an
		/// ellipsis. The .draft class styles the badge added by GenerateDraftText.
		/// </summary>
		public static string StyleForLabelWithFontSize(float fontSize, string textColor = null)
		{
			//define the style css as a string
			return FontFace() + @"
span.wrap
{
    display:inline-block;
    width:100%;
    white-space: nowrap;
    overflow:hidden !important;
    text-overflow: ellipsis;
}
body {
    margin: 0; 
    padding: 0;
    font-family: Lato;
    font-size: " + fontSize.ToString() + @"px;
    text-align: justify;
    color: " + (textColor == null ? TextColor : textColor) + @";
    text-align: left;
    -webkit-font-smoothing: none;
    -webkit-text-size-adjust: none;
}
.ios-bold {
    font-family: Lato-Bold;
}
.draft {
    background-color: #B50050;
    color: white;
    font-size: 11px;
    padding: 1px 4px 1px 4px;
}
";
		}

		public static string FontFace()
		{
			return HtmlCommonResourcesUtils.LoadCommonFonts();
		}

		public static string GenerateDraftText(string text)
		{
			return @"<span class=""draft"">KLADDE</span> " + text;
		}

		public static bool CheckWhiteList(string html)
		{
			string allHtmlTagsRegex = @"<(\/\s*)?\w+(\s*.*?)?>";
			string allWhiteListedHtmlTagsRegex = @"<(\/\s*)?(" + JOINED_WHITELIST + @")(\s.*?)?>";

			MatchCollection allHtmlTags = Regex.Matches(html, allHtmlTagsRegex);
			MatchCollection allWhiteListedHtmlTags = Regex.Matches(html, allWhiteListedHtmlTagsRegex);

			// Only counts are compared. The check passes when every tag the general pattern finds
			// is also found by the whitelist pattern.
			return IsMatchCollectionEqual(allHtmlTags, allWhiteListedHtmlTags);
		}

		private static bool IsMatchCollectionEqual(MatchCollection allHtmlTags, MatchCollection allWhiteListedHtmlTags)
		{
			return allHtmlTags.Count == allWhiteListedHtmlTags.Count;
		}

		public static string RemoveAllFontfacesFromHtml(string html)
		{
			var result = string.Copy(html);

			string pattern = @"font-family\s*:.*?(?=[;""><\/\.:&=])";
			// Each declaration is removed up to its terminating character, which stays, so a
			// closing quote or tag bracket is kept.
			string replacement = string.Empty;
			return Regex.Replace(result, pattern, replacement);
		}

		public static string RemoveIFramesFromHtml(string html)
		{
			return Regex.Replace(string.Copy(html), IFRAME_TAG_REGEX, "");
		}

		public static bool ContainsIframe(this string html)
		{
			return Regex.Match(html ?? string.Empty, IFRAME_TAG_REGEX).Success;
		}
	}
}
