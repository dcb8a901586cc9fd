/*
 * Contract for a message cell that toggles its more-option control and updates itself for a chosen
 * option.
 */
using TellaRa.Enums.Messages.ThreadDetails;

namespace TellaRa.ViewModels.MessageThreads;

public interface IMessageCellViewInterface
{
    void ConfigMessageMoreOption(bool shouldShowMoreOption);
    void UpdateSingleCell(MessageMoreOption action);
}
