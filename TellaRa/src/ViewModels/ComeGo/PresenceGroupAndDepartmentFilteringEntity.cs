/*
 * Wraps institutions, departments and groups as rows of a selection list for the presence filter.
 * Each wrapper reports its display text, an indent level (1 for an institution, 2 for a
 * department, 3 for a group) and whether it can be selected. Only group rows are selectable. A
 * group row stands either for one group or for a whole department.
 */
using TellaRa.Models.ComeGo;
using TellaRa.Utils;
using System.Linq;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo {
    #region base wrapper
    /// <summary>
    /// Shared base for the filter rows. A subclass that doesn't override Selectable or IndentLevel
    /// reports false and 0.
    /// </summary>
    public class PresenceGroupAndDepartmentFilteringEntity : SelectionControl {
        public virtual bool Selectable { get; }
        public virtual int IndentLevel { get; }
    }
    #endregion

    #region institution wrapper
    /// <summary>
    /// Heading row for an institution; it can't be selected and only supplies the institution name.
    /// </summary>
    public class PresenceGroupAndDepartmentFilteringInstitutionWrapper : PresenceGroupAndDepartmentFilteringEntity {
        PresenceFilterResultModel _institution;
        public PresenceGroupAndDepartmentFilteringInstitutionWrapper(PresenceFilterResultModel inst) {
            _institution = inst;
        }

        public override bool Selectable =>
            false;



        public override int IndentLevel =>
            1;

        public override bool IsSelected { get; set; }

        /// <summary>
        /// The null-conditional gives a null label instead of an exception when the wrapper was
        /// built with a null model.
        /// </summary>
        public override string Text => _institution?.InstitutionName;
    }
    #endregion

    #region department wrapper
    /// <summary>
    /// Heading row for a department, labelled with the name of its main group.
    /// </summary>
    public class PresenceGroupAndDepartmentFilteringDepartmentWrapper : PresenceGroupAndDepartmentFilteringEntity {
        private PresenceFilterDepartmentModel _department;
        public PresenceGroupAndDepartmentFilteringDepartmentWrapper(PresenceFilterDepartmentModel department) {
            _department = department;
        }

        public override bool Selectable =>
            false;

        public override int IndentLevel =>
            2;

        public override bool IsSelected { get; set; }

        public override string Text =>
            _department.MainGroup.Name;
    }
    #endregion

    #region group wrapper
    /// <summary>
    /// The one selectable row type. It holds either a single group or all groups of a department
    /// (FilterForAllDepartment set), together with the department id and institution code.
    /// </summary>
    public class PresenceGroupAndDepartmentFilteringGroupWrapper : PresenceGroupAndDepartmentFilteringEntity {
        public PresenceFilterGroupModel[] Groups;
        public string InstCode { get; }

        public long DepartmentId;
        public bool FilterForAllDepartment;
        public string DepartmentName { get; set; }

        /// <summary>
        /// Single-group form: Groups has exactly one element, and FilterForAllDepartment stays
        /// false.
        /// </summary>
        public PresenceGroupAndDepartmentFilteringGroupWrapper(long departmentId, PresenceFilterGroupModel group, string instCode) {
            Groups = new[] { group };
            DepartmentId = departmentId;
            InstCode = instCode;
        }

        /// <summary>
        /// Whole-department form: takes every group of the department and sets
        /// FilterForAllDepartment.
        /// </summary>
        public PresenceGroupAndDepartmentFilteringGroupWrapper(long departmentId, string departmentName, PresenceFilterGroupModel[] groups, string instCode) {
            DepartmentId = departmentId;
            DepartmentName = departmentName;
            Groups = groups;
            InstCode = instCode;
            FilterForAllDepartment = true;
        }

        public override bool Selectable =>
            true;

        public override int IndentLevel =>
            3;

        public override bool IsSelected { get; set; }


        /// <summary>
        /// In the list, a whole-department row reads as the translated "ALL" under its department
        /// heading.
        /// </summary>
        public override string Text {
            get {
                if (!FilterForAllDepartment) {
                    return Groups[0].Name;
                }
                else {
                    return "ALL".Translate();
                }
            }
        }

        /// <summary>
        /// On the filter button, a whole-department choice shows the department name instead of
        /// "ALL", because the heading row isn't visible there.
        /// </summary>
        public string FilterBtnDisplayText {
            get {
                if (!FilterForAllDepartment) {
                    return Groups[0].Name;
                }
                return DepartmentName;
            }
        }

        /// <summary>
        /// Rows are equal when their department ids match. A single-group row then also needs a
        /// non-empty Groups on both sides and the same first group Id. A whole-department row only
        /// needs the other row to be whole-department as well.
        /// </summary>
        public override bool Equals(object obj) {
            var wrapper = obj as PresenceGroupAndDepartmentFilteringGroupWrapper;
            if (wrapper != null) {
                if (wrapper.DepartmentId == DepartmentId) {
                    // if also the department matches, test if the group matches
                    if (!FilterForAllDepartment) {
                        return Groups.Any() && wrapper.Groups.Any() && Groups[0].Id == wrapper.Groups[0].Id;
                    }
                    else {
                        return FilterForAllDepartment == wrapper.FilterForAllDepartment;
                    }
                }
                else {
                    return false;
                }
            }
            else {
                // Any object that isn't a group wrapper is compared with the base class's Equals.
                return base.Equals(obj);
            }
        }

    }
    #endregion
}
