/*
 * View models for an institution profile's additional master data questions and the current user's
 * answers, with computed properties that pick the text to show and decide whether each answer is
 * valid. InstitutionProfileAdditionalMasterDataViewModel pairs the list of per-question responses
 * with the profile they belong to. Each SingleAdditionalMasterDataResponseViewModel holds a saved
 * answer and a pending new answer. Once ValidationFlag is set, assigning either text answer reruns
 * ValidatorManager, which reads the IsTrue-attributed properties.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.AdditionalMasterData
{
    public class InstitutionProfileAdditionalMasterDataViewModel
    {
        public List<SingleAdditionalMasterDataResponseViewModel> AdditionalDataResponses { get; set; }

        public SimpleInstitutionProfile InstitutionProfile { get; set; }

        public string ProfileName => InstitutionProfile?.Name ?? "";
        public string InstitutionName => InstitutionProfile?.InstitutionName ?? "";

        /// <summary>
        /// True only when the signed-in profile's InstitutionProfileIds contains this profile's id,
        /// and false when InstitutionProfile is null.
        /// </summary>
        public bool CurrentUserHasGlobalChangeRights =>
            InstitutionProfile != null &&
            ProfileManager.Instance.Profile.InstitutionProfileIds.Contains(InstitutionProfile.InstitutionProfileId);
    }

    public class SingleAdditionalMasterDataResponseViewModel: IViewModelValidation
    {
        /// <summary>
        /// Until this is set, assigning Response or NewResponse skips validation. It is excluded
        /// from JSON.
        /// </summary>
        [JsonIgnore] public bool ValidationFlag;
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        public int AdditionalDataId { get; set; }
        public bool CanCurrentProfileRespond { get; set; }
        public bool CanCurrentProfileRespondForChild { get; set; }
        public int? AdditionalDataResponseId { get; set; }
        public string AdditionalDataQuestion { get; set; }

        string _answerTypeString { get; set; }

        /// <summary>
        /// The JSON "answerType" value is kept as a string and converted back through the helpers
        /// on every get. The setter also updates IsYesNo, but IsYesNo has its own public setter, so
        /// a later direct assignment can break that link.
        /// </summary>
        [JsonProperty("answerType")]
        public AdditionalMasterDataResponseAnswerTypeEnum AnswerTypeString
        {
            get => AdditionalMasterDataResponseAnswerTypeEnumHelpers.ToAnswerTypeEnum(_answerTypeString);
            set
            {
                _answerTypeString = AdditionalMasterDataResponseAnswerTypeEnumHelpers.ToAnswerTypeString(value);
                IsYesNo = value == AdditionalMasterDataResponseAnswerTypeEnum.YesNo;
            }
        }

        public bool IsYesNo { get; set; }

        public DateTime? CreatedAt { get; set; }

        public string OptionalQuestionForNo { get; set; } // is shown on "nej" answer
        public string OptionalQuestionForYes { get; set; } // is shown on "ja" answer

        string _response { get; set; }
        string _newResponse { get; set; }

        /// <summary>
        /// An answer is required unless the profile may respond for a child and the current user is
        /// an employee. For example, an employee answering on a child's behalf is not required to
        /// fill it in.
        /// </summary>
        public bool IsCurrentUserRequiredToFillOutAdditionalMasterData =>
            !CanCurrentProfileRespondForChild || !ProfileManager.Instance.IsEmployee();

        public string Response
        {
            get => _response; set
            {
                _response = value;
                SingleAdditionalMasterDataValidate();
            }
        }

        public string NewResponse
        {
            get => _newResponse; set
            {
                _newResponse = value;
                SingleAdditionalMasterDataValidate();
            }
        }

        public bool CanEdit { get; set; }

        /// <summary>
        /// The pending answer wins over the saved one, and a null NewResponse falls back to
        /// Response.
        /// </summary>
        public string ValidationResponse => NewResponse ?? Response;


        public bool? YesNoResponse { get; set; }
        public bool? NewYesNoResponse { get; set; }

        public DateTime? UpdatedAt { get; set; }
        public string UpdaterName { get; set; }
        public InstitutionRole? UpdaterInstitutionRole { get; set; }
    
        /// <summary>
        /// The pending yes/no answer overrides the saved one. A yes shows a non-blank
        /// OptionalQuestionForYes, and a no shows a non-blank OptionalQuestionForNo. When both
        /// answers are null, the second test evaluates !(true), so neither question is visible.
        /// </summary>
        public bool IsOptionalVisible =>
            (!string.IsNullOrWhiteSpace(OptionalQuestionForYes) && ((NewYesNoResponse ?? YesNoResponse) == true)) ||
            (!string.IsNullOrWhiteSpace(OptionalQuestionForNo) && !(NewYesNoResponse ?? YesNoResponse ?? true));


        /// <summary>
        /// An unanswered question counts as no here, so OptionalQuestionForNo is returned.
        /// </summary>
        public string CurrentOptionalText =>
            !(NewYesNoResponse ?? YesNoResponse ?? false) ? OptionalQuestionForNo : OptionalQuestionForYes;

        /// <summary>
        /// Reads only the saved YesNoResponse and ignores NewYesNoResponse, so pending answers are
        /// not shown.
        /// </summary>
        public string GetAnswerForView
        {
            get
            {
                if (IsYesNo)
                {
                    if (YesNoResponse == true)
                    {
                        return AdditionalMasterDataViewModel.TEXT_ANSWER_YES;
                    }
            
                    if (YesNoResponse == false)
                    {
                        return AdditionalMasterDataViewModel.TEXT_ANSWER_NO;
                    }
            
                    return string.Empty;
                }

                return string.Empty;
            }
        }

        public string MainQuestionText => IsYesNo ? CurrentOptionalText : AdditionalDataQuestion;

        /// <summary>
        /// Passes automatically unless the question is editable and yes/no. In that case it needs a
        /// pending or saved answer, unless the user is not required to answer.
        /// </summary>
        [JsonIgnore]
        [IsTrue(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool IsValidYesNoAnswer => CanEdit && IsYesNo
            ? !IsCurrentUserRequiredToFillOutAdditionalMasterData || (NewYesNoResponse ?? YesNoResponse) != null
            : true;
        
        /// <summary>
        /// A blank phone answer passes only when the user is not required to answer. A non-blank
        /// answer must satisfy EntryManager.IsValidPhoneNumber.
        /// </summary>
        [IsTrue(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_NUMBER_ONLY")]
        public bool IsValidPhoneNumber => CanEdit && AnswerTypeString == AdditionalMasterDataResponseAnswerTypeEnum.PhoneNumber
            ? (string.IsNullOrWhiteSpace(NewResponse ?? Response) ? !IsCurrentUserRequiredToFillOutAdditionalMasterData :
              EntryManager.IsValidPhoneNumber(NewResponse ?? Response))
            : true;

        [IsTrue(ErrorMessageKey = "PROFILE_MASTERDATA_VALIDATION_ERROR_REQUIRED_INPUT")]
        public bool IsValidResponse => CanEdit && !IsYesNo
            ? !string.IsNullOrWhiteSpace(ValidationResponse) || !IsCurrentUserRequiredToFillOutAdditionalMasterData
            : true;
        
        public void SingleAdditionalMasterDataValidate()
        {
            if (ValidationFlag)
            {
                ValidatorManager.Validate(this, true);
            }
        }
    }
}
