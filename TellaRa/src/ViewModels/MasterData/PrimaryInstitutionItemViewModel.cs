/*
 * Holds an institution name as selectable text, plus an optional institution profile id.
 */
using System;
namespace TellaRa.ViewModels.MasterData
{
    public class PrimaryInstitutionItemViewModel : SelectionControl, IEquatable<PrimaryInstitutionItemViewModel>
    {
        public PrimaryInstitutionItemViewModel(string institutionName, long? instutionProfileId)
        {
            Text = institutionName;
            InstitutionProfileId = instutionProfileId;
        }
        public long? InstitutionProfileId { get; set; }
        /// <summary>
        /// Equality looks at Text only, so two items with the same name but different profile ids
        /// are equal.
        /// </summary>
        public bool Equals(PrimaryInstitutionItemViewModel other)
        {
            return other.Text == Text;
        }
    }
}
