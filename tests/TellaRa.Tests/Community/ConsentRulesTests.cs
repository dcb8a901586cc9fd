using TellaRa.Enums.Consents;
using TellaRa.ViewModels.Consent;

namespace TellaRa.Tests.Community;

public class ConsentRulesTests
{
    [Fact]
    public void ScopeSwitchesAreNestedAndANotAllowedScopeStepsDownToAStricterOne()
    {
        // The allowed answers leave out Institution. The saved answer Year sits between Class and
        // NotAtAll.
        var consent = new SingleConsentResponseViewModel
        {
            ConsentId = 7,
            ConsentResponseStatus = Status.Active,
            AllowedAnswers = new[] { ConsentAnswerEnum.Class, ConsentAnswerEnum.Year, ConsentAnswerEnum.NotAtAll },
            ConsentResponseAnswer = ConsentAnswerEnum.Year
        };
        // The switches are nested: Year turns on the first two and leaves the third off.
        Assert.True(consent.FirstLargeConsentSwitch);
        Assert.True(consent.SecondLargeConsentSwitch);
        Assert.False(consent.ThirdLargeConsentSwitch);

        // Institution is not allowed here, so switching it on falls back to Year.
        consent.InstitutionSwitchChanged(true);
        // A scope that is not among the allowed answers is not taken. The answer stays Year.
        Assert.Equal(ConsentAnswerEnum.Year, consent.NewConsentResponseAnswer);

        // Turning Class off drops to NotAtAll, which turns every switch off.
        consent.ClassSwitchChanged(false);
        Assert.Equal(ConsentAnswerEnum.NotAtAll, consent.NewConsentResponseAnswer);
        Assert.False(consent.FirstLargeConsentSwitch);
        Assert.False(consent.SmallConsentSwitch);

        // With no pending answer, an Other answer leaves the second switch undetermined (null).
        consent.NewConsentResponseAnswer = null;
        consent.ConsentResponseAnswer = ConsentAnswerEnum.Other;
        Assert.Null(consent.SecondLargeConsentSwitch);
    }
}
