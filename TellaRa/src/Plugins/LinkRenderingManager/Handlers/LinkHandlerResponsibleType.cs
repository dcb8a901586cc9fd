/*
 * The three outcomes for a link handler: responsible, ignore or not responsible.
 */
namespace TellaRa.Plugins.LinkRenderingManager.Handlers;

public enum LinkHandlerResponsibleType
{
    Responsible,
    Ignore,
    NotResponsible
}
