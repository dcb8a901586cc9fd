/*
 * Sort keys for common files: Title 0 or UpdatedTime 1.
 */
namespace TellaRa.Enums.Document;

public enum CommonFileSortEnum
{
    Title,
    UpdatedTime
}
