/*
 * The two actions on a spare-time activity: Edit 0 and Delete 1.
 */
namespace TellaRa.Enums.ComeGo;

public enum SpareTimeActivityAction
{
    Edit,
    Delete
}
