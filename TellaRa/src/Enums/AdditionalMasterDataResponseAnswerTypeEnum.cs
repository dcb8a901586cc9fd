namespace TellaRa.Enums
{
    /// <summary>
    /// How an additional master data question is answered; the server's codes are in
    /// AdditionalMasterDataResponseAnswerTypeEnumHelpers.
    /// </summary>
    public enum AdditionalMasterDataResponseAnswerTypeEnum
    {
        Text,
        YesNo,
        PhoneNumber
    }
}
