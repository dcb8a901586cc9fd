namespace TellaRa.DTOs.Calendar.Vacation
{
    /// <summary>
    /// A child's answer to a vacation registration. Unknown is the default, before any status is read.
    /// </summary>
    public enum VacationResponseStatusEnum
    {
        Unknown,
        IsComing,
        IsNotComing,
        PendingAnswer
    }
}
