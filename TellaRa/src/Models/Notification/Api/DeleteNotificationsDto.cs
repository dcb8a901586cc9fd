/*
 * Batches several notification delete parameters into one request body.
 */
namespace TellaRa.Models.Notification.Api
{
    public class DeleteNotificationsDto
    {
        public DeleteNotificationParameter[] Notifications { get; set; }
    }
}
