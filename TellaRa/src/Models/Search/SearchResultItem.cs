/*
 * Base for every search result type, holding the shared document, institution and municipality
 * fields. SearchResultType works out the enum from the DocType string on each read.
 */
using TellaRa.Enums.Document;
using TellaRa.Utils;
using TellaRa.Enums.Search;

namespace TellaRa.Models.Search;

public class SearchResultItem
{
			public string DocId { get; set; }
			public string DocType { get; set; }
			public string InstitutionCode { get; set; }
			public string InstitutionName { get; set; }
			public string MunicipalityCode { get; set; }
			public string MunicipalityName { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }

			public SearchResultItem() {}

			/// <summary>
			/// Copies the shared fields from a media result, but MunicipalityName is not copied and
			/// stays null.
			/// </summary>
			public SearchResultItem(SearchResultMediaItem dto)
			{
				DocId = dto.DocId;
				DocType = dto.DocType;
				InstitutionCode = dto.InstitutionCode;
				InstitutionName = dto.InstitutionName;
				MunicipalityCode = dto.MunicipalityCode;
				Name = dto.Name;
				Description = dto.Description;
			}
			
			
			public SearchResultItemType SearchResultType => GlobalSearchUtils.GenerateSearchResultItemTypeFromString(DocType);
		}
