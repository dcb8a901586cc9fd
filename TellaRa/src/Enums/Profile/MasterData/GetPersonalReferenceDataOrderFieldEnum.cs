/*
 * Order fields for personal reference data: Answers 0, DisplayName 1.
 */
namespace TellaRa.Enums.Profile.MasterData;

public enum GetPersonalReferenceDataOrderFieldEnum
{
    Answers,
    DisplayName
}
