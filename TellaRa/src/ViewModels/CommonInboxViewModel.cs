/*
 * Copies a common inbox DTO into a view model, turning its folder and participant sequences into
 * lists; the parameterless constructor leaves every property at its default so callers can fill
 * them afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Messages;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using Newtonsoft.Json;

namespace TellaRa.ViewModels
{
    public class CommonInboxViewModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public List<Folder> Folders { get; set; }
        public List<MessagingParticipantDto> Participants { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public CommonInboxType CommonInboxType { get; set; }

        public CommonInboxViewModel()
        {
        }

        /// <summary>
        /// Folders and Participants go through ToList, so this model gets new lists of its own, and
        /// a null sequence on the DTO makes ToList throw an ArgumentNullException.
        /// </summary>
        public CommonInboxViewModel(CommonInboxesDto commonInboxDto)
        {
            this.Id = commonInboxDto.Id;
            this.Name = commonInboxDto.Name;
            this.Address = commonInboxDto.Address;
            this.Folders = commonInboxDto.Folders.ToList();
            this.Participants = commonInboxDto.Participants.ToList();
            this.InstitutionCode = commonInboxDto.InstitutionCode;
            this.InstitutionName = commonInboxDto.InstitutionName;
            this.CommonInboxType = commonInboxDto.CommonInboxType;
        }
    }
}
