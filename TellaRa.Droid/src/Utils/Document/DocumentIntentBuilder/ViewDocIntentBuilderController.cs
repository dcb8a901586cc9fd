/*
 * Chooses a document intent builder by file name from a fixed list of DOCX and PDF builders and
 * delegates intent creation to it.
 */
using Android.Content;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.Droid.Utils.Document.DocumentIntentBuilder
{
    public class ViewDocIntentBuilderController
    {
        private ViewDocIntentBuilder[] _builders;
        
        public ViewDocIntentBuilderController()
        {
            // Order matters: CreateIntent uses the first builder in this array that accepts the
            // name.
            _builders = new ViewDocIntentBuilder[]
            {
                new DocxIntentBuilder(),
                new PdfIntentBuilder()
            };
        }

        public bool IsResponsible(string fileName) => _builders.Any(x => x.IsResponsible(fileName));

        /// <summary>
        /// Callers pass (fileUrl, fileName), which is reversed for the builder. First throws
        /// InvalidOperationException when no builder is responsible, so IsResponsible should be
        /// checked first.
        /// </summary>
        public Task<Intent> CreateIntent(string fileUrl, string fileName) =>
            _builders.First(x => x.IsResponsible(fileName))
                .CreateIntent(fileName, fileUrl);
    }
}
