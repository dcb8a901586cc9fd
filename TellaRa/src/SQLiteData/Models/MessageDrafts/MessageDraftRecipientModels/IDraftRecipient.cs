/*
 * Declares the settable data a message draft keeps for each recipient, including its recipient
 * type and whether it is blocked or removable.
 */
using TellaRa.Enums;

namespace TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels
{
    public interface IDraftRecipient
    {
        string InstitutionCode { get; set; }
        string DisplayNameHolder { get; set; }
        RecipientType Type { get; set; }
        bool CommunicationBlock { get; set; }
        bool Removable { get; set; }
    }
}
