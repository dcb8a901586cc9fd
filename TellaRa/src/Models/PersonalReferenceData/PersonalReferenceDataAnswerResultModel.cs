/*
 * One person's answer row for a personal reference data question: display details such as picture,
 * name, short name and alias flag, plus a free-text or yes/no response and answer-status flags.
 */
using System.Net.Http;

using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.PersonalReferenceData
{
    public class PersonalReferenceDataAnswerResultModel
	{
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
		public string Name { get; set; }
		public string Response { get; set; }
		/// <summary>
		/// Null means no yes/no value, which is distinct from false.
		/// </summary>
		public bool? YesNoResponse { get; set; }
		public string ShortName { get; set; }
		public bool Alias { get; set; }
		public bool MissingResponse { get; set; }
		public bool ShouldAnswer { get; set; }
		public long InstitutionProfileId { get; set; }
		public string Metadata { get; set; }
	}
}
