/*
 * Describes one delegate-access profile with its institution, a full name built from first and
 * last name, and a translated accessibility label.
 */
using TellaRa.Enums;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.Event
{
    public class InstitutionDelegateAccessesItem
    {
        [Newtonsoft.Json.JsonProperty("id")] public long InstProfileId { get; set; }
        public long ProfileId { get; set; }
        
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MetaData { get; set; }
        /// <summary>
        /// Example: "Ann" and "Lee" give "Ann Lee"; a null part leaves a stray space.
        /// </summary>
        public string FullName => FirstName + " " + LastName;
        
        public DelegateAccessInstitution Institution { get; set; }
        /// <summary>
        /// Translates the key on each read and inserts FullName into the translated format string.
        /// </summary>
        public string AccessibilityLabel => string.Format("ACCESS_CALENDAR_MENU_DISPOSE_AS_SOMEONE".Translate(), FullName);
    }

    public class DelegateAccessInstitution
    {
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
    }
}
