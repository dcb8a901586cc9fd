/*
 * Profile-check result whose recipient lists hold individual profile recipients only.
 */
using TellaRa.ViewModels;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedProfileCommunicationResult : BaseBlockedGenericCommunicationResult<ProfileRecipientViewModel>
    {
    }
}
