// Stand-in for Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard: holds the text set last.
namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Clipboard
    {
        private static string _text;

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }
    }
}
