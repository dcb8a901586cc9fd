/*
 * Chooses between the child mode and the institution relation mode.
 */
namespace TellaRa.Models.Calendar;

public enum RelationMode
{
    ChildMode,
    Institution
}
