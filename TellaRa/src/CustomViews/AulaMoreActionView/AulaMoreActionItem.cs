using System;
using I18NPortable;

namespace TellaRa.CustomViews.AulaMoreActionView
{
    /// <summary>
    /// One button of the more-action overlay: its text, and the handler that runs when it is
    /// chosen, given the item itself.
    /// </summary>
    public class AulaMoreActionItem
    {
        public static string CopyActionText => "SPECIAL_TEXT_COPY".Translate();

        private readonly Action<AulaMoreActionItem> _handler;

        public AulaMoreActionItem(string text, Action<AulaMoreActionItem> handler)
        {
            Text = text;
            _handler = handler;
        }

        public string Text { get; }

        public void ExecuteAction()
        {
            _handler?.Invoke(this);
        }
    }
}
