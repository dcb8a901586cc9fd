/*
 * Filter options for presence screens: an institution with its departments, each of which has
 * selectable filtering groups. Departments and groups derive from SelectionControl, override its
 * Text, and compare equal by their group id.
 */
using System;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels;

namespace TellaRa.Models.ComeGo
{
    public class PresenceFilterResultModel
    {
        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public PresenceFilterDepartmentModel[] Departments { get; set; }
    }

    public class PresenceFilterDepartmentModel : SelectionControl, IEquatable<PresenceFilterDepartmentModel>
    {
        public long Id { get; set; }

        /// <summary>
        /// Reads through to MainGroup, so MainGroup must be set first; writing replaces MainGroup
        /// with a new one carrying only the id, dropping the previous Name that Text shows.
        /// </summary>
        public long DepartmentGroupId
        {
            get => MainGroup.Id;
            set
            {
                MainGroup = new MainGroup
                {
                    Id = value
                };
            }
        }

        public override string Text => MainGroup.Name;

        public PresenceFilterGroupModel[] FilteringGroups
        {
            // A missing array reads as a new empty array, so callers can enumerate without null
            // checks.
            get => _filteringGroups ?? new PresenceFilterGroupModel[0];
            set
            {
                _filteringGroups = value;
            }
        }

        private PresenceFilterGroupModel[] _filteringGroups { get; set; }

        public MainGroup MainGroup { get; set; }

        public override bool Equals(object obj) => obj is PresenceFilterDepartmentModel model && Equals(model);

        /// <summary>
        /// Departments are equal when their main group ids match, regardless of Id.
        /// </summary>
        public bool Equals(PresenceFilterDepartmentModel other) => other.MainGroup.Id == MainGroup.Id;
    }

    public class PresenceFilterGroupModel : SelectionControl, IEquatable<PresenceFilterGroupModel>
    {
        public override string Text => Name;

        public long Id { get; set; }

        public string Name { get; set; }

        public override bool Equals(object obj) => obj is PresenceFilterGroupModel model && Equals(model);

        public bool Equals(PresenceFilterGroupModel other) => other.Id == Id;
    }
}
