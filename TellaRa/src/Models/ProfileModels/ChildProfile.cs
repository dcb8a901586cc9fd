/*
 * A child profile from the API, identified by its institution profile id, which the JSON field
 * "id" fills; equality compares only that id.
 */
using System;
using TellaRa.DTOs;
using TellaRa.Models.Institutions;
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels
{
    public class ChildProfile : IEquatable<ChildProfile>
    {
        public string InstCode { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }

        /// <summary>
        /// Returns Name up to its first space, so "Alpha Beta Gamma" gives "Alpha"; a name with no
        /// space is returned whole.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (Name.IndexOf(" ", StringComparison.CurrentCulture) > -1)
                {
                    return Name.Substring(0, Name.IndexOf(" "));
                }
                else
                {
                    return Name;
                }
            }
        }

        [JsonProperty("id")]
        public long InstProfileId { get; set; }
        public long ProfileId { get; set; }
        public ProfilePictureDto ProfilePicture { get; set; }
        public string UserId { get; set; }
        public bool HasCustodyOrExtendedAccess { get; set; }

        // not receive from API
        public bool Selected { get; set; }

        /// <summary>
        /// Null is never equal and the same instance always is; otherwise two profiles match when
        /// InstProfileId matches, whatever their other fields hold.
        /// </summary>
        public bool Equals(ChildProfile other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return InstProfileId == other.InstProfileId;
        }
    }
}
