/*
 * Wraps an institution as a selectable list item, built either from a stored message draft or from
 * a live Institution. Equality, hashing and the == and != operators all rest on
 * InstitutionProfileId alone, so two items with different names or mailboxes still match when
 * their profile ids agree.
 */
using System;
using TellaRa.SQLiteData.Models.MessageDrafts;
using System.Runtime.CompilerServices;
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels;

public class InstitutionViewModel : SelectionControl, IEquatable<InstitutionViewModel>
{
    public InstitutionViewModel()
    {
    }

    public InstitutionViewModel(DraftInstitution draft)
    {
        InstitutionCode = draft.InstitutionCode;
        InstitutionProfileId = draft.InstitutionProfileId;
        Name = draft.Name;
        IsSelected = draft.IsSelected;
        MailboxId = draft.MailboxId;
    }
    
    public InstitutionViewModel(Institution institution, bool isSelected = false)
    {
        InstitutionCode = institution.InstitutionCode;
        InstitutionProfileId = institution.InstitutionProfileId;
        Name = institution.Name;
        IsSelected = isSelected;
        // A missing mailbox id is stored as 0, since MailboxId is not nullable.
        MailboxId = institution.MailboxId ?? 0;
    }

    public string Name { get; set; }
    public string InstitutionCode { get; set; }
    public long InstitutionProfileId { get; set; }
    public long MailboxId { get; set;  }

    /// <summary>
    /// The selection control reads and writes Name through Text, so setting Text renames the
    /// institution.
    /// </summary>
    public override string Text { get => Name; set => Name = value; }
    
    public override bool Equals(object obj)
    {
        return Equals(obj as InstitutionViewModel);
    }

    public bool Equals(InstitutionViewModel other)
    {
        if (other is null)
        {
            return false;
        }

        // Name, InstitutionCode, MailboxId and IsSelected play no part in the comparison.
        return InstitutionProfileId == other.InstitutionProfileId;
    }

    /// <summary>
    /// Hashes InstitutionProfileId, the same field Equals compares. Two items count as equal
    /// only when their profile ids match.
    /// </summary>
    public override int GetHashCode()
    {
        return InstitutionProfileId.GetHashCode();
    }
    
    public static bool operator ==(InstitutionViewModel left, InstitutionViewModel right)
    {
        // Two nulls are equal; a single null is unequal; otherwise the profile-id comparison
        // decides.
        if (ReferenceEquals(left, right)) return true;
        if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;

        return left.Equals(right);
    }

    public static bool operator !=(InstitutionViewModel left, InstitutionViewModel right)
    {
        return !(left == right);
    }
}
