/*
 * An institution the user holds a profile in, used as a filtering-profile and landscape entity.
 * EntityId is the institution profile id. An event belongs to it when the event was added to the
 * institution calendar and has the same institution code; birthday events never belong.
 * Access-filter labels combine translated keys with the name and, optionally, a chosen or
 * not-chosen word based on Selected.
 */
using TellaRa.Enums;
using TellaRa.Interfaces.Calendar;
using TellaRa.Models.Groups;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.FilteringProfiles;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TellaRa.Models.Institutions
{
    public class Institution : IEquatable<Institution>, IFilteringProfileEntity, ILandscapeEntity
    {
        /// <summary>
        /// Members marked IgnoreDataMember are computed and kept out of serialization; each read of
        /// the image properties creates a new ImageViewModel.
        /// </summary>
        [IgnoreDataMember]
        public long EntityId => InstitutionProfileId;

        [IgnoreDataMember]
        public ImageViewModel LandscapeImageViewModel => new ImageViewModel(this);
        public bool BelongToEvent(BaseEventViewModel ev) =>
            ev.AddedToInstitutionCalendar && ev.InstitutionCode == InstitutionCode;

        public bool BelongToBirthdayEvent(BirthdayViewModel birthday) =>
            false;

        public List<ChildProfile> Children { get; set; }
        public long InstitutionProfileId { get; set; }
        public string Name { get; set; }
        public string InstitutionCode { get; set; }
        public InstitutionTypeEnum? InstitutionType { get; set; } //might be null from server side.
        public string MunicipalityCode { get; set; } //might be null from server side.
        public InstitutionRole InstitutionRole { get; set; }
        public List<Permission> Permissions { get; set; }
        public List<Group> Groups { get; set; }
        public AdministrativeAuthority AdministrativeAuthority { get; set; }

        public bool Selected { get; set; } // Selected is a prop that is determined, when you are logged into a Profile/institution
        public int? MailboxId { get; set; } //id is null, when user is on a free profile

        public string ShortName { get; set; }

        [IgnoreDataMember]
        public string Text => Name;

        [IgnoreDataMember]
        public ImageViewModel ImageViewModel => new ImageViewModel(this);

        /// <summary>
        /// With withoutSelectedWord true, the label ends with the name followed by a trailing
        /// space, because the empty selected word still gets its separator.
        /// </summary>
        public string GetAccessGlobalFilterLabel(bool withoutSelectedWord = false)
        {
            string selectedWordFilter = string.Empty;
            if (!withoutSelectedWord)
            {
                selectedWordFilter = Selected ? "ACCESS_CHOSEN".Translate() : "ACCESS_NOT_CHOSEN".Translate();
            }
            return $"{"ACCESS_GLOBAL_FILTERING".Translate()} {Name} {selectedWordFilter}";
        }

        public string GetAccessFilterLabel(bool withoutSelectedWord = false)
        {
            string selectedWordFilter = string.Empty;
            if (!withoutSelectedWord)
            {
                selectedWordFilter = Selected ? "ACCESS_CHOSEN".Translate() : "ACCESS_NOT_CHOSEN".Translate();
            }

            return $"{Name} {selectedWordFilter}";
        }

        public bool Equals(Institution other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Either match is enough: two institutions with different profile ids but the same
            // code are equal, and so are two whose codes are both null.
            return InstitutionProfileId == other.InstitutionProfileId ||
                   string.Equals(InstitutionCode, other.InstitutionCode);
        }
    }
}
