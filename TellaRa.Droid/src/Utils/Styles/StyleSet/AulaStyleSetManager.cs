using System.Collections.Generic;
using System.Linq;
using TellaRa.Droid.Utils.Styles.StyleSet.AulaStyleSetConfiguration;

namespace TellaRa.Droid.Utils.Styles.StyleSet
{
    /// <summary>
    /// Picks the style set that applies to the signed-in profile: the first one in the list that
    /// says it is responsible.
    /// </summary>
    public static class AulaStyleSetManager
    {
        private static readonly List<BaseAulaStyleSet> _styleSets = new List<BaseAulaStyleSet>
        {
            new DefaultAulaStyleSet()
        };

        public static BaseAulaStyleSet ResponsibleSet => _styleSets.First(styleSet => styleSet.IsResponsible());
    }
}
