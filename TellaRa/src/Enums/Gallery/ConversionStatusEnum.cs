/*
 * Gallery conversion states with gapped numbers: Completed 0, Processing 2, Failed 4.
 */
namespace TellaRa.Enums.Gallery;

public enum ConversionStatusEnum
{
    Completed = 0,
    Processing = 2,
    Failed = 4
}
