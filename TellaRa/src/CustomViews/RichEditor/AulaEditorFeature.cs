/*
 * Abstract base with only a protected constructor, usable only through subclasses.
 */
namespace TellaRa.CustomViews.RichEditor
{
    public abstract class AulaEditorFeature
    {
        protected AulaEditorFeature() { }

    }
}
