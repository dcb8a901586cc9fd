/*
 * Lists the possible sort types and exposes the one currently chosen.
 */
using System.Collections.Generic;

namespace TellaRa.Interfaces;

public interface ISortViewModel
{
    List<ISort> PossibleSortTypes { get; set; }
    ISort ChosenSortType {get;}
}
