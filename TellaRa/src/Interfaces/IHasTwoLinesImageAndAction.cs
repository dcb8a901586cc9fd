/*
 * Extends title and action with a second text line and an integer image resource id.
 */
namespace TellaRa.Interfaces;

public interface IHasTwoLinesImageAndAction : IHasTitleAndAction
{
    string SecondLine { get; }
    int ImageResourceId { get; }
}
