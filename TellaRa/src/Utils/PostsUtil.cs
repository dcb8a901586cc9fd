using TellaRa.Services.Singleton;
using System;
using System.Linq;

namespace TellaRa.Utils
{
	/// <summary>
	/// Estimates rendered height of a post to decide whether to collapse it.
	/// </summary>
	public static class PostsUtil
    {
		private const int LinesThresholdForLongPost = 8;
        private const int LinesAnImageShouldTake = 4;
        private const int LinesABlockLineShouldTake = 1;
        private const int EstimatedLinesOfLongPost = 8;

        private const int EstimatedCharsPerLinePhone = 50;
        private const int EstimatedCharsPerLineTablet = 100;

        /// <summary>
        /// Calculate if this should be long post, using threshold and rootView width horizontal as access point.
        /// </summary>
        /// <param name="postContent">Content of post to be estimate.</param>
        /// <param name="rootViewWidth">Root view Width horizontal</param>
        /// <param name="fontSize">Font size of TextView.</param>
        /// <returns>True if this post should be considered a long post; false otherwise.</returns>
        public static bool IsLongPost(string postContent, int rootViewWidth, int fontSize)
        {
            // Uses the HTML-aware estimate; the simplified character-count path is not used here.
            var linesOfContent = EstimateHtmlLines(postContent, rootViewWidth, fontSize);
            // Strictly greater, so exactly 8 estimated lines is still a short post.
            return linesOfContent > LinesThresholdForLongPost;
        }

        /// <summary>
        /// Simple version of line estimation.  Estimated by characters count.
        /// </summary>
        /// <param name="content">Content to be estimated</param>
        /// <returns>True if we believe this should be a long post.</returns>
        private static bool IsLongPostSimplified(string content)
        {
            if (EstimateLinesOfContent(content) > LinesThresholdForLongPost)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// HTML-aware version of line estimation.  Takes into account:
        /// - Images (count as multiple lines)
        /// - Block elements like divs, paragraphs (line breaks)
        /// - Text content with rootViewWidth and fontSize used for estimation.
        /// </summary>
        /// <param name="htmlContent">HTML-based rich text content</param>
        /// <param name="rootViewWidth">Root view width for text wrapping calculations</param>
        /// <param name="fontSize">Font size of TextView.</param>
        /// <returns>Estimated number of lines this HTML content should take up</returns>
        private static int EstimateHtmlLines(string htmlContent, int rootViewWidth, int fontSize)
        {
            if (string.IsNullOrEmpty(htmlContent))
                return 0;

            int estimatedLines = 0;

            // Count images - each image takes several lines
            var imageCount = CountHtmlImagesAndVideos(htmlContent);
            // Each image, video or iframe adds 4 lines; two images add 8 and already reach the
            // threshold.
            estimatedLines += imageCount * LinesAnImageShouldTake;

            // Count block elements (implicit line breaks)
            var blockElementCount = CountHtmlBlockElements(htmlContent);
            // Every other opening tag counts as one line, including inline tags such as b or span.
            estimatedLines += blockElementCount;
            
            // Runs on the raw HTML, so tag markup is counted as text characters as well.
            estimatedLines += EstimateTextLines(htmlContent, rootViewWidth, fontSize);

            return estimatedLines;
        }

        /// <summary>
        /// Estimates how many lines the given text will take based on character count.
        /// Takes into account font size.  Based on a character being 0.55 of the font size wide.
        /// </summary>
        /// <param name="content">Text content to estimate</param>
        /// <param name="rootViewWidth">Root view width</param>
        /// <param name="fontSize">Font size in SP/DP</param>
        /// <returns>Estimated number of lines this content should take up</returns>
        private static int EstimateTextLines(string content, int rootViewWidth, int fontSize)
        {
            if (string.IsNullOrEmpty(content))
                return 0;

            // Estimate characters per line based on view width
            // Rough estimation: average character width + kerning
            const float POINT_TO_DP_CONVERSION = 0.55f;
            
            // Example: font size 16 gives 8.8 units per character; width 360 gives 40 characters
            // per line.
            var averageWidthOfChar = fontSize * POINT_TO_DP_CONVERSION;
            // Clamped to at least 1 so a zero or tiny width never divides by zero; a font size of
            // 0 gives an infinite quotient that the cast cannot represent.
            var charsPerLine = Math.Max(1, (int)(rootViewWidth / averageWidthOfChar));
            
            // Split content by actual line breaks first
            var originalLines = content.Split('\n');
            var totalEstimatedLines = 0;
            
            foreach (var originalLine in originalLines)
            {
                if (string.IsNullOrEmpty(originalLine))
                {
                    // Blank lines still take vertical space, so each counts as one line.
                    totalEstimatedLines += 1; // Empty line
                    continue;
                }
                
                // Calculate how many display lines this original line will take
                var lineLength = originalLine.Length;
                // Example: 95 characters at 40 per line takes 3 lines.
                var wrappedLines = (int)Math.Ceiling((double)lineLength / charsPerLine);
                totalEstimatedLines += Math.Max(1, wrappedLines);
            }

            return totalEstimatedLines;
        }


        /// <summary>
        /// Counts images, videos, and iframe elements in HTML content.
        /// Each media element represents approximately 4 lines of content.
        /// </summary>
        /// <param name="html">HTML content to analyze</param>
        /// <returns>Total count of images, videos, and iframe elements</returns>
        private static int CountHtmlImagesAndVideos(string html)
        {
            if (string.IsNullOrEmpty(html))
                return 0;

            // Case-sensitive, so uppercase tags such as IMG are not counted here but are counted
            // as block elements instead.
            int imageCount = System.Text.RegularExpressions.Regex.Matches(html, @"<img[^>]*>").Count;
            int videoCount = System.Text.RegularExpressions.Regex.Matches(html, @"<video[^>]*>").Count;
            int iframeCount = System.Text.RegularExpressions.Regex.Matches(html, @"<iframe[^>]*>").Count;
            
            return imageCount + videoCount + iframeCount;
        }

        /// <summary>
        /// Counts opening HTML tags other than media elements, each treated as a line break.
        /// </summary>
        /// <param name="html">HTML content to analyze</param>
        /// <returns>Total count of counted elements</returns>
        private static int CountHtmlBlockElements(string html)
        {
            if (string.IsNullOrEmpty(html))
                return 0;

            return System.Text.RegularExpressions.Regex.Matches(
                html, 
                @"<(?!img|video|iframe)([a-z][a-z0-9]*)\b[^>]*>", 
                System.Text.RegularExpressions.RegexOptions.IgnoreCase).Count;
        }

        private static int EstimateLinesOfContent(string content)
        {
            var estimatedCharactersPerLine = GetEstimatedCharactersPerLine();

            // Unlike the HTML estimate, empty lines add nothing here; throws on null content.
            return content.Split('\n').Sum(line => (int)Math.Ceiling((double)line.Length / estimatedCharactersPerLine));
        }

        private static int GetEstimatedCharactersPerLine()
        {
            // Tablets fit about twice as many characters per line as phones.
            return DeviceManager.Instance.IsTablet ? EstimatedCharsPerLineTablet : EstimatedCharsPerLinePhone;
        }

    }
}
