/*
 * Read-only data for one message overview cell: display strings, state flags, related institutions
 * and display toggles.
 */
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.MessageThreads;

public interface IMessageOverviewCellData
{
    string Date { get; }
    string Recipients { get; }
    string Title { get; }
    /// <summary>
    /// LastMessage and IsDraft are delegates, so readers must invoke them to obtain the value.
    /// </summary>
    Func<string> LastMessage { get; }
    bool Checked { get; }
    bool Muted { get; }
    bool Marked { get; }
    bool ShouldShowUnreadToaster { get; }
    public List<Institution> RelatedInstitutions { get; }

    public Func<bool> IsDraft { get; }
    bool ShouldShowChild { get; }

    bool ShouldShowInstitution { get; }
}
