using System;

namespace TellaRa.DomainService.ComeGo.AbsencePage
{
    /// <summary>
    /// Rules the guardian's absence page rests on.
    /// </summary>
    public interface ComeGoAbsenceDomainServiceInterface
    {
        string GetPeriodString(DateTime startDate, DateTime endDate);
    }
}
