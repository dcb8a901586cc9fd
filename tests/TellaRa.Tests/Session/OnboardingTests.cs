/*
 * Takes a profile that has not been onboarded through each onboarding step on the simulated phone.
 * It then checks that every answer reached the backend once the main page opens. The steps run in
 * order: conditions, PIN, privacy policy, update, contact visibility, additional data and
 * notifications.
 */
using TellaRa.Tests.App;

namespace TellaRa.Tests.Session;

public class OnboardingTests
{
    [Fact]
    public void AProfileNotOnboardedIsTakenThroughEveryStepWhoseAnswersAreSentBeforeTheMainPage()
    {
        using var app = TestApp.Start("Session/onboarding.json");
        app.Run("tap loginGuardianBtn");
        app.Run("tap appOnboardingAcceptCondition");
        app.Run("type appOnboardingPinField 123456");
        app.Run("type appOnboardingPinFieldReentry 654321");
        // Mismatched PIN entries stop the flow with an error dialog. After the dialog is
        // dismissed, the reentry is corrected to match.
        Assert.Contains("MOBILE_APP_ONBOARDING_ERROR_PIN_MISMATCH", app.Run("tap nextOnboardingButton"));
        app.Run("tap customDialogConfirmBtn");
        app.Run("type appOnboardingPinFieldReentry 123456");

        // The next button takes one tap a second.
        Next(app, "Persondatapolitik for Nordby SFO");
        app.Run("tap aulaCheckBox");
        Next(app, "STEP_TITLE_UPDATE");
        Next(app, "Mine kontaktoplysninger må vises");
        app.Run("tap AllOnRadioBtn");
        Next(app, "Telefon til afhentning");
        app.Run("tap threeStateSwitchOn");
        app.Run("type AdditionMasterDataViewResponseEdit 22334455");
        Next(app, "STEP_TITLE_NOTIFICATIONS");
        // The last step leads to MainActivity instead of a text, so it does not use Next.
        app.Run("wait 1000");
        app.Run("tap nextOnboardingButton");
        Assert.True(app.Phone.WaitFor(() => app.Top == "MainActivity"), app.Screen);

        // The master data update is sent once, for profile 10.
        Assert.Equal("10", Assert.Single(TestApp.Backend.RequestsFor("profiles.updateProfileMasterData"))["institutionProfilesMasterData[0][profileId]"]);
        var consents = Assert.Single(TestApp.Backend.RequestsFor("consents.updateConsentResponses"));
        // Both consent answers of the first profile were sent as accepted.
        Assert.Equal(new[] { "accepted", "accepted" }, consents.All("instProfileConsentUpdates[0][institutionProfileConsentUpdates][0][answer]")
            .Concat(consents.All("instProfileConsentUpdates[0][institutionProfileConsentUpdates][1][answer]")));
        var answers = Assert.Single(TestApp.Backend.RequestsFor("profiles.updateAdditionalDataResponses"));
        // The yes/no answer belongs to the first profile's additional data and the phone number to
        // the second.
        Assert.Equal(("true", "22334455"), (answers["instProfilesAdditionalDataResponses[0][additionalDataResponses][0][yesNoResponse]"],
            answers["instProfilesAdditionalDataResponses[1][additionalDataResponses][0][response]"]));
        Assert.Single(TestApp.Backend.RequestsFor("notifications.setNotificationSettingsForActiveProfile"));
        Assert.Single(TestApp.Backend.RequestsFor("profiles.markOnboardingCompleted"));
    }

    /// <summary>
    /// Waits out the one-second limit, taps next and waits until the next step's text shows. On
    /// failure it reports the screen.
    /// </summary>
    private static void Next(TestApp app, string nextStepShows)
    {
        app.Run("wait 1000");
        app.Run("tap nextOnboardingButton");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows(nextStepShows)), app.Screen);
    }
}
