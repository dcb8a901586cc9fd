using TellaRa.ViewModels.AdditionalMasterData;

namespace TellaRa.DTOs.AdditionalMasterData;

/// <summary>
/// The additional master data answers of one institution profile, as they are saved.
/// </summary>
public class PostInstitutionProfileAdditionalMasterDataDTO
{
    public long InstitutionProfileId { get; set; }

    public List<AdditionalDataResponseDTO> AdditionalDataResponses { get; set; }

    /// <summary>
    /// Each answer goes in with the new value where the user gave one, else the stored one. With
    /// shouldFilterById only the answers the user changed go in, so an edit saves no more than it
    /// touched.
    /// </summary>
    public PostInstitutionProfileAdditionalMasterDataDTO(InstitutionProfileAdditionalMasterDataViewModel viewModel, bool shouldFilterById = false)
    {
        InstitutionProfileId = viewModel.InstitutionProfile?.InstitutionProfileId ?? 0;
        AdditionalDataResponses = (viewModel.AdditionalDataResponses ?? new List<SingleAdditionalMasterDataResponseViewModel>())
            .Where(x => !shouldFilterById || IsChanged(x))
            .Select(x => new AdditionalDataResponseDTO
            {
                AdditionalDataId = x.AdditionalDataId,
                AdditionalDataResponseId = x.AdditionalDataResponseId,
                Response = x.NewResponse ?? x.Response,
                YesNoResponse = x.IsYesNo ? x.NewYesNoResponse ?? x.YesNoResponse : null
            })
            .ToList();
    }

    public static bool IsChanged(SingleAdditionalMasterDataResponseViewModel response)
    {
        var textChanged = response.NewResponse != null && response.NewResponse != response.Response;
        var yesNoChanged = response.IsYesNo && response.NewYesNoResponse != null && response.NewYesNoResponse != response.YesNoResponse;
        return textChanged || yesNoChanged;
    }

    public class AdditionalDataResponseDTO
    {
        public int AdditionalDataId { get; set; }
        public int? AdditionalDataResponseId { get; set; }
        public string Response { get; set; }
        public bool? YesNoResponse { get; set; }
    }
}
