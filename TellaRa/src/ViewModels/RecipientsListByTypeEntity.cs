/*
 * Pairs one section heading with its recipient rows, as produced by the recipients page grouping.
 */
using System.Collections.Generic;

namespace TellaRa.ViewModels
{
    public class RecipientsListByTypeEntity
    {
        public List<RecipientDisplayEntity> Entities;
        public string SectionName;

        public RecipientsListByTypeEntity(List<RecipientDisplayEntity> entities, string sectionName)
        {
            Entities = entities;
            SectionName = sectionName;
        }
    }
}
