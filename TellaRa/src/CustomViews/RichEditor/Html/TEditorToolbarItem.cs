/*
 * Holds one toolbar button's image, label, and click function run against the editor API.
 */
using System;

namespace TellaRa.CustomViews.RichEditor.Html;

public class TEditorToolbarItem
{
    public string ImagePath { get; set; }

    public string Label { get; set; }

    public Func<ITEditorAPI, string> ClickFunc { get; set; }
}
