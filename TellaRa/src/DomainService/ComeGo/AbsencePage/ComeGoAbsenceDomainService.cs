/*
 * Adds nothing to its base, so absence pages get their period formatting from
 * ComeGoBaseDomainService.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.DomainService.ComeGo.AbsencePage
{
    public class ComeGoAbsenceDomainService : ComeGoBaseDomainService, ComeGoAbsenceDomainServiceInterface
    {
    }
}
