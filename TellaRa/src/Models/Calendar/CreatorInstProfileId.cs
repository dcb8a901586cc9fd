/*
 * Internal class with a parameterless constructor and no data members.
 */
namespace TellaRa.Models.Calendar
{
    class CreatorInstProfileId
    {
        public CreatorInstProfileId()
        {
        }
    }
}
