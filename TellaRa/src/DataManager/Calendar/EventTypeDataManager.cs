using System.Threading.Tasks;
using TellaRa.DTOs.Calendar;
using TellaRa.Enums.Calendar;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;

namespace TellaRa.DataManager.Calendar
{
    /// <summary>
    /// Keeps the event types the server allows, so the calendar filter asks for them once per
    /// signed-in role. An empty answer, as after a failed request, is not kept.
    /// </summary>
    public class EventTypeDataManager
    {
        private static EventTypeDataManager _instance;

        public static EventTypeDataManager Instance => _instance ??= new EventTypeDataManager();

        private EventType[] _eventTypes;

        private string _loadedFor;

        public async Task<EventType[]> LoadData(GetEventTypeRequestDto request)
        {
            var key = ProfileManager.Instance.PortalRole.ToString();
            if (_eventTypes != null && _loadedFor == key)
            {
                return _eventTypes;
            }

            var eventTypes = await new CalendarServiceManager().GetEventTypes(request);
            if (eventTypes.Length > 0)
            {
                _eventTypes = eventTypes;
                _loadedFor = key;
            }
            return eventTypes;
        }
    }
}
