/*
 * A minimal user record: profile id, name, portal role and user id, plus a combined title.
 */
namespace TellaRa.Models.ProfileModels.StubbedUsers
{
    public class StubbedUser
    {
        public long ProfileId { get; set; }

        public string Name { get; set; }

        public string PortalRole { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// For example, UserId u1, Name Ann and PortalRole guardian give "u1 Ann (guardian)".
        /// </summary>
        public string FullTitle => $"{UserId} {Name} ({PortalRole})";
    }
}
