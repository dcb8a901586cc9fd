using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Enums
{
    public static class AdditionalMasterDataResponseAnswerTypeEnumHelpers
    {
        /// <summary>
        /// Keys are matched case-sensitively, so "YesNo" from the server falls back to Text.
        /// </summary>
        private static Dictionary<string, AdditionalMasterDataResponseAnswerTypeEnum> AnswerTypeDictionary =
            new Dictionary<string, AdditionalMasterDataResponseAnswerTypeEnum>()
            {
                // The values are taken 1:1 from Aula servers.
                {"yesno", AdditionalMasterDataResponseAnswerTypeEnum.YesNo},
                {"phonenumber", AdditionalMasterDataResponseAnswerTypeEnum.PhoneNumber},
                {"text", AdditionalMasterDataResponseAnswerTypeEnum.Text},
            };

        /// <summary>
        /// Map answerType string values, retreived via the Aula API and converts it into a AdditionalMasterDataResponseAnswerTypeEnum.
        /// </summary>
        /// <param name="answerType">The answerType value that could be null, and will return a <see cref="AdditionalMasterDataResponseAnswerTypeEnum.Text"/> value instead</param>
        /// <returns> a AdditionalMasterDataResponseAnswerTypeEnum based on the provided answerType value</returns>
        public static AdditionalMasterDataResponseAnswerTypeEnum ToAnswerTypeEnum(string answerType)
        {
            // Null and unknown strings both map to Text, so an unrecognised answer type shows as
            // free text.
            return answerType != null && AnswerTypeDictionary.ContainsKey(answerType) ? AnswerTypeDictionary[answerType] : AdditionalMasterDataResponseAnswerTypeEnum.Text;
        }

        /// <summary>
        /// Returns the value AnswerType value/string, that the Aula API is expecting accordingly to the given AdditionalMasterDataResponseAnswerTypeEnum.
        /// </summary>
        /// <param name="answerType">the AdditionalMasterDataResponseAnswerTypeEnum</param>
        /// <returns>a string value that the Aula API is expecting</returns>
        public static string ToAnswerTypeString(this AdditionalMasterDataResponseAnswerTypeEnum answerType)
        {
            // Each enum value has exactly one key, so the reverse lookup is unique; a value not in
            // the table gives null.
            return AnswerTypeDictionary.ContainsValue(answerType) ? AnswerTypeDictionary.FirstOrDefault(x => x.Value == answerType).Key : null;
        }

    }
}
