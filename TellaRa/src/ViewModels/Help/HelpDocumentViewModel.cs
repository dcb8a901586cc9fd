/*
 * Supplies the documents help guide as six entries covering filtering, creating a safe file,
 * sorting, sharing, the review log and copying a link. The constructor creates HelpDocuments and
 * then calls SetTexts, which appends the entries in that order. Each text is translated when
 * SetTexts runs, so the entries keep the language that was current at that time.
 */
using I18NPortable;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Help
{
    public class HelpDocumentViewModel
    {
        public List<HelpViewModel> HelpDocuments;
        
        public HelpDocumentViewModel()
        {
            HelpDocuments = new List<HelpViewModel>();

            SetTexts();
        }

        public static string TextTitleFilter => "HELP_GUIDE_TITLE_FILTER".Translate();
        public static string TextFilter => "HELP_GUIDE_FILTER_DOCUMENTS".Translate();
        public static string TextTitleSafeFile => "HELP_GUIDE_TITLE_CREATE_SAFE_FILE".Translate();
        public static string TextSafeFile => "HELP_GUIDE_CREATE_SAFE_FILE".Translate();
        public static string TextTitleSort => "HELP_GUIDE_TITLE_SORT".Translate();
        public static string TextSort => "HELP_GUIDE_SORT".Translate();
        public static string TextTitleShareWith => "HELP_GUIDE_TITLE_SHARE_WITH".Translate();
        public static string TextShareWith => "HELP_GUIDE_SHARE_WITH".Translate();
        /// <summary>
        /// Both the bold fragment and the second paragraph are used only by the share entry.
        /// HelpWebViewModel's HTML conversion writes only Title and HelpText, so these two parts do
        /// not appear there.
        /// </summary>
        public static string TextShareWithBold => "HELP_GUIDE_SHARE_WITH_BOLD".Translate();
        public static string TextShareWithTwo => "HELP_GUIDE_SHARE_WITH_2".Translate();
        public static string TextTitleSeeReviewLog => "HELP_GUIDE_TITLE_SEE_REVIEW_LOG".Translate();
        public static string TextSeeReviewLog => "HELP_GUIDE_SEE_REVIEW_LOG".Translate();
        public static string TextTitleCopyLink => "HELP_GUIDE_TITLE_COPY_LINK".Translate();
        public static string TextCopyLink => "HELP_GUIDE_COPY_LINK".Translate();

        /// <summary>
        /// Appends to the existing list, so a second call after construction doubles the six
        /// entries.
        /// </summary>
        public void SetTexts()
        {
            HelpViewModel Filter = new HelpViewModel
                (
                    title: TextTitleFilter,
                    helpText: TextFilter
                );

            HelpViewModel SafeFile = new HelpViewModel
                (
                    title: TextTitleSafeFile,
                    helpText: TextSafeFile
                );

            HelpViewModel Sort = new HelpViewModel
                    (
                        title: TextTitleSort,
                        helpText: TextSort
                    );

            // This is the only entry that uses the extended constructor. Named arguments supply
            // the bold text and the second paragraph, while textlink and link stay null.
            HelpViewModel ShareWith = new HelpViewModel
                    (
                        title: TextTitleShareWith,
                        helpText: TextShareWith,
                        boldtext: TextShareWithBold,
                        helpText2: TextShareWithTwo
                    );

            HelpViewModel SeeReviewLog = new HelpViewModel
                    (
                        title: TextTitleSeeReviewLog,
                        helpText: TextSeeReviewLog
                    );

            HelpViewModel CopyLink = new HelpViewModel
                    (
                        title: TextTitleCopyLink,
                        helpText: TextCopyLink
                    );

            // The array order becomes the order of the entries in HelpDocuments.
            HelpViewModel[] helpArray = new HelpViewModel[]
            {
                Filter,
                SafeFile,
                Sort,
                ShareWith,
                SeeReviewLog,
                CopyLink
            };

            HelpDocuments.AddRange(helpArray);
        }
    }
}
