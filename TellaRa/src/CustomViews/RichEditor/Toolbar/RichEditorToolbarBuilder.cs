/*
 * Collects rich editor control group types in a list that also chains fluently.
 */
using TellaRa.CustomViews.RichEditor;
using System.Collections.Generic;

namespace TellaRa.CustomViews.RichEditor.Toolbar
{
    public class RichEditorToolbarBuilder : List<RichEditorControlGroupType>
    {
        public RichEditorToolbarBuilder()
        {
        }

        public RichEditorToolbarBuilder AddAll()
        {
            // Each call appends again, and List keeps duplicates.
            Add(RichEditorControlGroupType.HtmlEditor);
            return this;
        }
    }
}
