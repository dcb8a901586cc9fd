/*
 * UI session tests for the guardian's profile page and the screens reached from it. Most tests
 * begin with OpenProfilePage, which signs in from guardian.json and confirms the page shows the
 * guardian. Steps are text commands run against the app, and assertions check screen text or the
 * form parameters that TestApp.Backend recorded per API method. A "wait 1000" step comes before a
 * second tap on the same screen. Two tests add a fragment the way Android rebuilds it from its
 * type name and check that the visible page still holds.
 */
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Onboarding.Policy;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Session;

/// <summary>
/// The signed-in guardian's profile page (the profile bar's picture) and what it leads to. A
/// screen takes one tap a second (HandlingStressClickHelper), so a second tap on it waits.
/// </summary>
public class ProfileAndSettingsTests
{
    /// <summary>
    /// The caller owns the returned app and disposes it with using.
    /// </summary>
    private static TestApp OpenProfilePage()
    {
        var app = TestApp.Start("Session/guardian.json").SignIn();
        Assert.Contains("[profilePageName] \"Gitte Berg\"", app.Run("tap profilebar_settings"));
        return app;
    }

    [Fact]
    public void MasterDataEditRefusesLettersInAPhoneNumberAndSendsTheChangedNumber()
    {
        using var app = OpenProfilePage();
        Assert.Contains("field \"12345678\"", app.Run("tap CONTACT_INFORMATION"));
        // The first toolbar tap switches to edit mode; the wait lets the next toolbar tap on this
        // screen be accepted.
        app.Run("tap toolbarRightBtn");
        app.Run("wait 1000");

        app.Run("type mobilePhone 99abc");
        app.Run("tap toolbarRightBtn");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("PROFILE_MASTERDATA_VALIDATION_ERROR_GENERAL")), app.Screen);
        // Letters fail validation on the phone, so no update request may be recorded.
        Assert.Empty(TestApp.Backend.RequestsFor("profiles.updateProfileMasterData"));

        app.Run("tap customDialogConfirmBtn");
        app.Run("wait 1000");
        app.Run("type mobilePhone 99887766");
        app.Run("tap toolbarRightBtn");
        // Saving is asynchronous, so the test polls until exactly one update arrives before
        // reading it.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("profiles.updateProfileMasterData").Count == 1), app.Screen);
        var update = TestApp.Backend.RequestsFor("profiles.updateProfileMasterData")[0];
        // The list is sent as indexed form keys; 100 is the guardian's institution profile id.
        Assert.Equal(("100", "99887766"), (update["institutionProfilesMasterData[0][institutionProfileId]"], update["institutionProfilesMasterData[0][mobilePhoneNumber]"]));
    }

    [Fact]
    public void AdditionalMasterDataAnswerIsSentAndTheRevisionHistoryListsWhoAnswered()
    {
        using var app = OpenProfilePage();
        Assert.Contains("\"ADDITIONAL_ANSWER_NO\"", app.Run("tap PROFILE_MENU_ADDITIONALDATA"));
        // The same toolbar button first starts editing and then saves.
        app.Run("tap ProfileAdditionalMasterdToolbarRightBtn");
        app.Run("type AdditionMasterDataViewResponseEdit Gluten");
        app.Run("tap ProfileAdditionalMasterdToolbarRightBtn");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("ADDITIONAL_MASTER_DATA_REVISION_HISTORY")), app.Screen);
        var update = Assert.Single(TestApp.Backend.RequestsFor("profiles.updateAdditionalDataResponses"));
        // 42 is the question's additionalDataId, and the typed text becomes its response.
        Assert.Equal(("42", "Gluten"), (update["instProfilesAdditionalDataResponses[0][additionalDataResponses][0][additionalDataId]"],
            update["instProfilesAdditionalDataResponses[0][additionalDataResponses][0][response]"]));

        var history = app.Run("tap profileAddMasterdataRevisionHistoryTextView");
        Assert.Equal("AdditionalDataRevisionPageActivity", app.Top);
        // The answer's update time (10:00 at +01:00 in the data) in the phone's zone.
        Assert.Contains($"Lene Lærer onsdag d. 10. jan., kl. {DateTimeOffset.Parse("2024-01-10T10:00:00+01:00").LocalDateTime:HH:mm}", history);
    }

    [Fact]
    public void AdditionalMasterDataAnswerTypedBackToTheSavedTextIsNotSent()
    {
        using var app = OpenProfilePage();
        app.Run("tap PROFILE_MENU_ADDITIONALDATA");
        app.Run("tap ProfileAdditionalMasterdToolbarRightBtn");
        app.Run("type AdditionMasterDataViewResponseEdit Gluten");
        // Typing the text that is already saved after an intermediate change leaves nothing
        // changed, so saving sends no request.
        app.Run("type AdditionMasterDataViewResponseEdit Nødder");
        app.Run("tap ProfileAdditionalMasterdToolbarRightBtn");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("ADDITIONAL_MASTER_DATA_REVISION_HISTORY")), app.Screen);
        Assert.Empty(TestApp.Backend.RequestsFor("profiles.updateAdditionalDataResponses"));
    }

    [Fact]
    public void ConsentAndNotificationSettingChangesAreSent()
    {
        using var app = OpenProfilePage();
        app.Run("tap CONTACT_INFORMATION");
        Assert.Contains("\"Mine kontaktoplysninger må vises\" \"CONSENT_ON\"", app.Run("tap SHARING_INFORMATION"));
        app.Run("tap appToolbar_rightButton");
        // Turning the three-state switch off sends the answer "declined" for consent 1.
        app.Run("tap threeStateSwitchOff");
        app.Run("tap appToolbar_rightButton");
        var consent = Assert.Single(TestApp.Backend.RequestsFor("consents.updateConsentResponses"));
        Assert.Equal(("1", "declined"), (consent["instProfileConsentUpdates[0][institutionProfileConsentUpdates][0][consentId]"],
            consent["instProfileConsentUpdates[0][institutionProfileConsentUpdates][0][answer]"]));

        app.Run("back");
        // The master data screen ignores back while it loads again.
        app.Run("wait 1000");
        app.Run("back");
        app.Run("tap PROFILE_MENU_DEVICES");
        // Media notifications start unchecked in the Messages settings.
        Assert.Contains("\"NOTIFICATION_SETTINGS_MEDIA\" [ ]", app.Run("tap Messages"));
        app.Run("tap NOTIFICATION_SETTINGS_MEDIA");
        app.Run("tap toolbar_save");
        var settings = Assert.Single(TestApp.Backend.RequestsFor("notifications.setNotificationSettingsForActiveProfile"));
        // Checking media sets notifyGallery to true, and the scheduled time 1800 is sent along
        // with it.
        Assert.Equal(("true", "1800"), (settings["notifyGallery"], settings["scheduledTime"]));
        Assert.Equal("SettingsOverviewActivity", app.Top);
    }

    [Fact]
    public void DeviceSettingsListTheDevicesAndPutTheChosenStartPageAndShortcutOnTheTabBar()
    {
        using var app = OpenProfilePage();
        app.Run("tap PROFILE_MENU_DEVICES");
        Assert.Contains("\"Tablet\"", app.Run("tap History"));
        // Choosing Gallery as the start page asks for a restart before it takes effect.
        Assert.Contains("APP_PROFILE_SETTINGS_FRONT_PAGE_SETTINGS_ASK_FOR_RESTART", app.Run("tap GALLERY_TITLE"));
        app.Run("dialog ok");

        app.Run("restart");
        // After the restart the app asks for the PIN instead of a full login.
        app.Run("type et_pin 123456");
        app.Run("tap btnEnterPin");
        Assert.True(app.Phone.WaitFor(() => app.Top == "MainActivity"), app.Screen);
        // Gallery now sits before Overview; the optional quoted number allows for a badge count
        // between the tabs.
        Assert.Matches("\"Gallery\"\\s+(\"\\d+\"\\s+)?\"Overview\"", app.Screen);

        app.Run("tap profilebar_settings");
        app.Run("tap PROFILE_MENU_DEVICES");
        // Editing the shortcuts and choosing Groups under Messages adds a Groups tab after
        // Overview.
        app.Run("tap editGenies");
        app.Run("tap Messages");
        app.Run("tap GROUPS_LABEL");
        // A person goes back screen by screen, each once it shows.
        foreach (var screen in new[] { "SettingsOverviewActivity", "ProfilePageActivity", "MainActivity" })
        {
            app.Run("back");
            // Each back is taken only once the expected screen is on top, so taps do not land on a
            // screen that is still closing.
            Assert.True(app.Phone.WaitFor(() => app.Top == screen), app.Screen);
        }
        var tabs = new System.Text.RegularExpressions.Regex("\"Gallery\"\\s+(\"\\d+\"\\s+)?\"Overview\"\\s+(\"\\d+\"\\s+)?\"GROUPS_LABEL\"");
        Assert.True(app.Phone.WaitFor(() => tabs.IsMatch(app.Screen)), app.Screen);
    }

    [Fact]
    public void ANewProfilePictureIsUploadedAndSetForTheProfile()
    {
        // The data's upload address names the stand-in, whose port this run chose.
        var data = Path.Combine(Path.GetTempPath(), "tellara-session-picture.json");
        // The profile data's HOST placeholder is replaced with the backend's host for this run and
        // written to a temp file that the app starts from.
        File.WriteAllText(data, File.ReadAllText(TestApp.Data("Session/guardian.json")).Replace("HOST", TestApp.Backend.Host));
        using var app = TestApp.Start(data).SignIn();
        app.Run("tap profilebar_settings");
        // The file is queued for the system picker before the change-picture tap opens it.
        app.Run("pick " + TestApp.Data("Media/files/skov.png"));
        app.Run("tap profilePageChangePicture");
        Assert.Contains("MASTER_DATA_PROFILE_PICTURE_SAVE", app.Run("menu PHOTO_CAPTURE"));

        app.Run("tap right_btn_tb");
        Assert.True(app.Phone.WaitFor(() => app.Top == "ProfilePageActivity"), app.Screen);
        var update = Assert.Single(TestApp.Backend.RequestsFor("profiles.updateProfilePicture"));
        // The picture update names profile 100 and media 88.
        Assert.Equal(("100", "88"), (update["institutionProfileId"], update["mediaId"]));
    }

    [Fact]
    public void GeneralTermsListTheInstitutionsPoliciesAndLogOutEndsOnTheLoginScreen()
    {
        using var app = OpenProfilePage();
        // Both institutions' policies are joined into one line, including the double space the
        // screen shows.
        Assert.Contains("Persondatapolitik for Nordby Skole(Nordby Skole)  og Persondatapolitik for Nordby SFO", app.Run("tap PROFILE_MENU_GENERALTERMS"));
        app.Run("back");
        app.Run("wait 1000");

        app.Run("tap PROFILE_LOG_OUT_TEXT");
        app.Run("dialog positive");
        Assert.Equal("LoginActivity", app.Top);
        // Logging out unregisters the device for notifications.
        Assert.NotEmpty(TestApp.Backend.RequestsFor("notifications.unregisterDevice"));
    }

    [Fact]
    public void APolicyPageThatAndroidBringsBackByItsTypeMakesWayForTheGeneralTerms()
    {
        using var app = OpenProfilePage();
        app.Run("tap PROFILE_MENU_GENERALTERMS");
        // Android recreates a fragment from its type name alone, e.g. after the dark mode changed.
        app.Phone.OnMain(() => ((FragmentActivity)app.Phone.Top).SupportFragmentManager.BeginTransaction().Add(Droid.Resource.Id.policy_fragment,
            Fragment.Instantiate(app.Phone.Top, typeof(PolicyFragment).AssemblyQualifiedName)).Commit());

        // The general terms text is still on screen after the rebuilt policy fragment was added.
        Assert.Contains("Persondatapolitik for Nordby Skole(Nordby Skole)  og Persondatapolitik for Nordby SFO", app.Screen);
        // Only one fragment remains, so the rebuilt policy fragment does not stay alongside the
        // general terms.
        Assert.Single(app.Phone.OnMain(() => ((FragmentActivity)app.Phone.Top).SupportFragmentManager.Fragments));
    }
}
