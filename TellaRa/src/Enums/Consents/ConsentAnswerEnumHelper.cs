namespace TellaRa.Enums.Consents;

public static class ConsentAnswerEnumHelper {
    /// <summary>
    /// The priority of <see cref="ConsentAnswerEnum"/> answers. In case that the parent/guardian selected different answers
    /// in consent group, we should select biggest scope among them and that is based on the priority we have here.
    /// </summary>
    private static List<ConsentAnswerEnum> BigConsentAnswerPriority => new List<ConsentAnswerEnum> {
        ConsentAnswerEnum.Institution, ConsentAnswerEnum.Year, ConsentAnswerEnum.Class, ConsentAnswerEnum.NotAtAll
    };

    /// <summary>
    /// The most strict possible consent answer. used as default value when there is no consent answer desired
    /// </summary>
    public static ConsentAnswerEnum DefaultConsentAnswerEnum => BigConsentAnswerPriority.Last();

    /// <summary>
    /// Get next <see cref="ConsentAnswerEnum"/> answer that is more restrictive based on <param name ="notAllowedEnum">Consent answer
    /// that is not valid</param>
    /// </summary>
    /// <param name="notAllowedEnum"></param>
    public static ConsentAnswerEnum GetNextConsentAnswerThatIsMoreStrict(this ConsentAnswerEnum notAllowedEnum) {
        // NotAtAll is last in the priority list and has no stricter successor, so it returns
        // itself.
        if (notAllowedEnum == DefaultConsentAnswerEnum) {
            return notAllowedEnum;
        }
            
        // The list is ordered from widest to narrowest scope. For example, Year is at index 1, so
        // index 2 gives Class.
        var notAllowedEnumIndex = BigConsentAnswerPriority.IndexOf(notAllowedEnum);
        return BigConsentAnswerPriority.ElementAt(notAllowedEnumIndex + 1);
    }
};
