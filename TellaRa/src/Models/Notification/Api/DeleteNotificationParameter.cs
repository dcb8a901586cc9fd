namespace TellaRa.Models.Notification.Api
{
    /// <summary>
    /// Body item for deleting a notification; one constructor serves plain notifications, the other
    /// vacation request notifications.
    /// </summary>
    public class DeleteNotificationParameter
    {
        public string NotificationId { get; set; }
        public long InstitutionProfileId { get; set; }
        public long VacationRegistrationResponseId { get; set; }

        /// <summary>
        /// VacationRegistrationResponseId stays 0 here, as only the vacation request constructor
        /// sets it.
        /// </summary>
        public DeleteNotificationParameter(string notificationId, long ownerprofileId)
        {
            NotificationId = notificationId;
            InstitutionProfileId = ownerprofileId;
        }

        /// <summary>
        /// Return parameter for delete vacation request notifications
        /// </summary>
        /// <param name="institutionProfileId">Profile ID of child. Note: this might be child ID, not child's parent ID</param>
        /// <param name="vacationRegistrationResponseId">Vacation request ID</param>
        /// <param name="notificationId">Notification ID</param>
        public DeleteNotificationParameter(long institutionProfileId, long vacationRegistrationResponseId, string notificationId)
        {
            NotificationId = notificationId;
            VacationRegistrationResponseId = vacationRegistrationResponseId;
            InstitutionProfileId = institutionProfileId;
        }
    }
}
