/*
 * Exposes a list of institution profile ids for types tied to several profiles.
 */
using System.Collections.Generic;

namespace TellaRa.Interfaces.Calendar;

public interface IHasMultipleInstitutionProfileIds
{
    List<long> InstProfileIds { get; }
}
