namespace TellaRa.Interfaces.Calendar;

/// <summary>
/// A landscape entity that stands for one or more institution profiles.
/// </summary>
public interface IProfileLandscapeEntityViewModel : ILandscapeEntity
{
    List<long> InstProfileIds { get; }
}
