/*
 * Bundles a resource search text with the institution profile, institution code, optional
 * categories and a date window.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.Models.Resources.RequestModels
{
    public class GetResourceParameters
    {
        /// <summary>
        /// Defaults span the whole DateTime range until a caller narrows them.
        /// </summary>
        public DateTime? Start { get; set; } = DateTime.MinValue;
        public DateTime? End { get; set; } = DateTime.MaxValue;

        public GetResourceParameters(string text, long institutionProfileId, string institutionCode)
        {
            Query = text;
            InstitutionCode = institutionCode;
            InstitutionProfileId = institutionProfileId;
        }

        public string Query { get; set; }

        public long InstitutionProfileId { get; set; }

        public string InstitutionCode { get; set; }

        public List<string> ResourceCategories { get; set; }
    }
}
