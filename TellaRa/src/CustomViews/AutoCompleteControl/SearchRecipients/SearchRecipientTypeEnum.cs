using System;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    /// <summary>
    /// Mask of what a recipient search lets the user select: profiles by role, whole groups, and
    /// the role subgroups of a group.
    /// </summary>
    [Flags]
    public enum SearchRecipientTypeEnum
    {
        None = 0,
        Children = 1 << 0,
        Child = Children,
        Guardian = 1 << 1,
        Employee = 1 << 2,
        Otp = 1 << 3,
        Group = 1 << 4,
        SubGroupChildren = 1 << 5,
        SubGroupGuardian = 1 << 6,
        SubGroupEmployee = 1 << 7,

        Profile = Children | Guardian | Employee | Otp,
        SubGroup = SubGroupChildren | SubGroupGuardian | SubGroupEmployee,

        AllInChild = Children | SubGroupChildren,
        AllInGuardian = Guardian | SubGroupGuardian,
        AllInEmployee = Employee | SubGroupEmployee,
        AllInOpt = Otp,
        AllInDefault = Profile | Group | SubGroup
    }
}
