/*
 * Change kinds Create, Update and Delete, numbered 0 to 2.
 */
namespace TellaRa.Enums.Gallery;

public enum DocumentChangeType
{
    Create,
    Update,
    Delete
}
