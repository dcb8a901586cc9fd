/*
 * Subclass of CreateEventResource that adds no members of its own.
 */
namespace TellaRa.Models.Calendar.CreateEvent.Resources
{
    public class CreateEventLocationResource : CreateEventResource
    {
        public CreateEventLocationResource()
        {
        }
    }
}
