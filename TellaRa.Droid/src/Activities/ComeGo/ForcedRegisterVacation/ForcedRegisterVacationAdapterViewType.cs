namespace TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation
{
    /// <summary>
    /// The cell view types of the forced vacation registration list: a day to answer, or a closed day.
    /// </summary>
    public enum ForcedRegisterVacationAdapterViewType
    {
        Default,
        CloseDay
    }
}
