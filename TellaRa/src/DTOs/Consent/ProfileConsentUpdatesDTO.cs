using TellaRa.Enums.Consents;
using TellaRa.ViewModels.Consent;

namespace TellaRa.DTOs.Consent;

/// <summary>
/// The answers of one institution profile that the user changed, in the form the server takes.
/// </summary>
public class ProfileConsentUpdatesDTO
{
    public long InstitutionProfileId { get; set; }

    public List<ConsentUpdateDTO> InstitutionProfileConsentUpdates { get; set; }

    /// <summary>
    /// Only responses with a new answer go in: one that differs from the stored answer, or any
    /// answer to a pending consent, which has to be answered even when it keeps the old value.
    /// </summary>
    public ProfileConsentUpdatesDTO(SingleInstitutionProfileConsentViewModel profileConsent)
    {
        InstitutionProfileId = profileConsent.InstitutionProfile?.InstitutionProfileId ?? 0;
        InstitutionProfileConsentUpdates = (profileConsent.ConsentResponsesViewModel ?? new List<SingleConsentResponseViewModel>())
            .Where(x => x.NewConsentResponseAnswer != null &&
                        (x.NewConsentResponseAnswer != x.ConsentResponseAnswer || x.ConsentResponseStatus == Status.Pending))
            .Select(x => new ConsentUpdateDTO
            {
                ConsentId = x.ConsentId,
                Answer = ToApiString(x.NewConsentResponseAnswer.Value)
            })
            .ToList();
    }

    /// <summary>
    /// The reverse of the answer mapping in ConsentMapper.
    /// </summary>
    public static string ToApiString(ConsentAnswerEnum answer)
    {
        return answer switch
        {
            ConsentAnswerEnum.Accepted => "accepted",
            ConsentAnswerEnum.Declined => "declined",
            ConsentAnswerEnum.Class => "class_or_stue",
            ConsentAnswerEnum.Year => "year_and_sfo",
            ConsentAnswerEnum.Institution => "institution",
            ConsentAnswerEnum.NotAtAll => "not_at_all",
            _ => null
        };
    }

    public class ConsentUpdateDTO
    {
        public int ConsentId { get; set; }
        public string Answer { get; set; }
    }
}
