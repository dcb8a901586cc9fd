/*
 * Whether a presence template edit targets one day or the whole template.
 */
namespace TellaRa.Enums.ComeGo;

public enum PresenceTemplateEditingOption
{
    EditSingleDay,
    EditWholeTemplate
}
