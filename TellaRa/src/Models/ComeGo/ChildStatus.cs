/*
 * Presence state of one child, either set property by property or copied from a status DTO.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Models.ComeGo
{
    public class ChildStatus
    {
        public ChildStatus()
        {
        }

        public ChildStatus(ChildStatusDTO statusDTO)
        {
            // The DTO's UniStudentId becomes the institution profile identifier here.
            InstitutionProfileId = statusDTO.UniStudentId;
            UniStudent = statusDTO.UniStudent;
            State = statusDTO.State;
        }

        public long InstitutionProfileId { get; set; }

        public PresenceStatusEnum State { get; set; }

        public ComeGoUniStudentProfile UniStudent { get; set; }
    }
}
