/*
 * Holds a resource search query with institution codes and lists of resource types to include or
 * exclude. It turns them into an anonymous payload where each type list becomes lowercase names,
 * or null when empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Search.RequestModels
{
    public class SearchResourceParameters
    {
        /// <summary>
        /// Both type lists start empty rather than null, so ChosenTypesToString can loop over them
        /// without a null check.
        /// </summary>
        public List<SearchResouceTypeEnum> ExcludeTypes { get; set; } = new List<SearchResouceTypeEnum>();

        public List<SearchResouceTypeEnum> IncludeTypes { get; set; } = new List<SearchResouceTypeEnum>();

        public SearchResourceParameters(string text, List<string> institutionCode)
        {
            InstitutionCode = institutionCode;
            Query = text;
        }

        public object ToApiObject()
        {
            return new
            {
                ExcludeTypes = ChosenTypesToString(ExcludeTypes),
                Query,
                InstitutionCode,
                IncludeTypes = ChosenTypesToString(IncludeTypes),
            };
        }
       
        public string Query { get; set; }

        public List<string> InstitutionCode { get; set; }

        /// <summary>
        /// Lowercases each member name, so Location becomes location. An empty list returns null
        /// rather than an empty list.
        /// </summary>
        private List<string> ChosenTypesToString(List<SearchResouceTypeEnum> resouceTypeEnums)
        {
            var types = new List<string>();
            foreach (var type in resouceTypeEnums) {
                types.Add(Enum.GetName(type.GetType(), type).ToLower());
            }
            if (!types.Any())
            {
                return null;
            }
            return types;
        }

        public enum SearchResouceTypeEnum
        {
            Location = 0x1
        }
    }
}
