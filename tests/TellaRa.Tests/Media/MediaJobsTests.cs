/*
 * Drives the gallery and secure-documents screens end to end through TestApp, checking both the
 * screen text and the form fields of the requests the backend records. Every test begins in
 * StartSignedIn, which points the media data's file addresses at this run's backend host, can edit
 * the parsed JSON, writes the result to media.run.json and then starts and signs in from that
 * file. StartInAlbum, ChooseDocument and Pick are shared steps built on a started app, and Body
 * reads the single request sent for a method. The run file is rewritten on each start, so a test
 * sees only its own edits.
 */
using Android.App;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Media;

/// <summary>
/// The gallery and documents jobs, run through the app as a guardian with media and secure-document
/// rights (Data/Media/media.json).
/// </summary>
public class MediaJobsTests
{
    /// <summary>The media data, its file addresses pointed at this run's stand-in, changed as the test asks.</summary>
    private static TestApp StartSignedIn(Action<JObject> change = null, bool staffApp = false)
    {
        // The host is replaced in the raw text so every address is changed before any parsing; the
        // edited copy goes to a separate run file and the source data stays as it is.
        var data = File.ReadAllText(TestApp.Data("Media/media.json")).Replace("127.0.0.1:5320", TestApp.Backend.Host);
        if (change != null)
        {
            // DateParseHandling.None keeps date strings as raw text; with Json.NET's default they
            // would be parsed into dates and could be written back by ToString in a different
            // form.
            var json = JsonConvert.DeserializeObject<JObject>(data, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            change(json);
            data = json.ToString();
        }
        File.WriteAllText(TestApp.Data("Media/media.run.json"), data);
        // SignIn is applied to the started app, so every caller gets a signed-in session built
        // from the edited data.
        return TestApp.Start("Media/media.run.json", staffApp).SignIn();
    }

    /// <summary>
    /// Assert.Single fails when the method was sent zero times or more than once, so each use also
    /// checks that the request went out exactly once.
    /// </summary>
    private static string Body(string method) => Assert.Single(TestApp.Backend.RequestsFor(method)).Body;

    /// <summary>Signs in and opens the gallery's first album (Sommerfest).</summary>
    private static TestApp StartInAlbum()
    {
        var app = StartSignedIn();
        app.Run("tap \"Gallery\"");
        app.Run("row gallery_list 0");
        return app;
    }

    /// <summary>Picks an action of the documents' more menu and the document in the row it then lists.</summary>
    private static string ChooseDocument(TestApp app, string action, int row)
    {
        // The order matters: open the more menu, pick the action, select the row's document, then
        // confirm with the toolbar's right button, whose returned text callers search for refusal
        // messages.
        app.Run("tap secureDocumentsMoreBtn");
        app.Run("tap " + action);
        app.Run("row secureDocumentsRecyclerView " + row);
        return app.Run("tap toolbar_generic_right_btn");
    }

    private static void Pick(TestApp app, string row, string text)
    {
        // The search text filters the picker; WaitFor gives the results time to appear before the
        // row is tapped, and on failure it reports the screen text.
        app.Run("type textSearch " + text);
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows(row)), app.Screen);
        app.Run("tap \"" + row + "\"");
        app.Run("tap add_c4k_pin_activity_toolbar_continueButton");
    }

    [Fact]
    public void GalleryListsAlbumsAndAnAlbumsMediaAPhotoOpensAndAVideoPlays()
    {
        using var app = StartSignedIn();
        var gallery = app.Run("tap \"Gallery\"");
        // This pattern spans lines: the list header with two rows, then row 0 and row 1 with the
        // two album titles in that order.
        Assert.Matches("\\[gallery_list\\] list \\(2 rows\\)\n.*#0 \"Sommerfest\".*\n.*#1 \"Skovtur 3.A\"", gallery);

        var album = app.Run("row gallery_list 0");
        Assert.Contains("\"SOMMERFEST\"", album);
        Assert.Contains("\"Kagebord\"", album);
        Assert.Contains("\"Dansen\"", album);

        // Row 1 of the album opens the overview page, and the test polls until the zoom control's
        // image view has a drawable, because the image loads after the page opens.
        app.Run("row rv_media 1");
        Assert.Equal("MediaOverviewActivity", app.Top);
        Assert.True(app.Phone.WaitFor(() => app.Phone.Top.FindViewById<AulaMediaZoomControl>(Droid.Resource.Id.aulaMediaControl).AulaImageView.Drawable != null));
        app.Run("back");

        app.Run("wait 1000");
        app.Run("row rv_media 2");
        app.Run("tap aulaMediaControl");
        Assert.Equal("FullscreenMediaPlayerActivity", app.Top);
        // The VideoView is read through OnMain, and its URI must end in the video's /files path,
        // so the player was given the backend's file address.
        var player = app.Phone.OnMain(() => app.Phone.Top.FindViewById<VideoView>(Droid.Resource.Id.media_player));
        Assert.True(player.IsPlaying);
        Assert.EndsWith("/files/dans.mp4", player.VideoUri.ToString());
    }

    [Fact]
    public void AlbumIsCreatedEditedAndDeletedWithItsMediaAndAnEmptyNameIsRefused()
    {
        using var app = StartSignedIn();
        app.Run("tap \"Gallery\"");
        app.Run("tap createMediaButton");
        app.Run("tap txtRightTitle");
        // Saving with no title shows a refusal dialog before anything is sent; its message is
        // checked, then the dialog is dismissed.
        Assert.Contains("message: \"GALLERY_ALBUM_TITLE_MISSING\"", app.Run("dialog ok"));
        app.Run("dialog ok");
        app.Run("type edt_title_value Udflugt");
        app.Run("tap autoCompleteTextField");
        app.Run("type textSearch 3");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("3.A (Nordby Skole) - 57 GROUPS_MEMBERS")), app.Screen);
        app.Run("tap \"3.A (Nordby Skole) - 57 GROUPS_MEMBERS\"");
        // This second tap picks the group's parent role, which the create request sends as groupId
        // 301 with portal role guardian.
        app.Run("tap \"3.A (Nordby Skole) (PARENT)\"");
        app.Run("tap add_c4k_pin_activity_toolbar_continueButton");
        // Continue only closes the picker: no album is created until the title-bar save and its
        // dialog are confirmed.
        Assert.Empty(TestApp.Backend.RequestsFor("gallery.createAlbum"));
        app.Run("tap txtRightTitle");
        app.Run("dialog ok");
        var created = Assert.Single(TestApp.Backend.RequestsFor("gallery.createAlbum"));
        // The keys are form field names, so the group and its role are found under index 0 of
        // sharedWithGroups.
        Assert.Equal(("Udflugt", "301", "guardian"), (created["title"], created["sharedWithGroups[0][groupId]"], created["sharedWithGroups[0][portalRoles][]"]));

        // Row 0 is album 502, as the update body below shows; the rest of the test edits and
        // deletes that album.
        app.Run("row gallery_list 0");
        Assert.Contains("\"3.A (Nordby Skole) - 57 GROUPS_MEMBERS\"", app.Run("tap media_shared_with"));
        app.Run("back");
        app.Run("tap tv_titleRight");
        // Row 1 of the more-options list leads to editing the title here, and row 3 later leads to
        // deleting the album.
        app.Run("row rvMoreOptions 1");
        app.Run("type edt_title_value Sommerfest 2026");
        app.Run("tap txtRightTitle");
        // StartsWith is used because more form fields follow albumId, and the space in the new
        // title is percent-encoded as %20.
        Assert.StartsWith("title=Sommerfest%202026&albumId=502&", Body("gallery.updateAlbum"));

        // With multi-select on, tapping row 1 selects it instead of opening it, so DELETE removes
        // only media 601 and its title leaves the screen.
        app.Run("tap media_select_many_mode_switch");
        app.Run("row rv_media 1");
        app.Run("tap \"DELETE\"");
        app.Run("dialog ok");
        Assert.Equal(("mediaIds[]=601", false), (Body("gallery.deleteMedia"), app.Screen.Contains("\"Kagebord\"")));

        // Multi-select is switched off again before the album's more menu is used.
        app.Run("tap media_select_many_mode_switch");
        app.Run("tap tv_titleRight");
        app.Run("row rvMoreOptions 3");
        app.Run("dialog ok");
        Assert.Equal("albumIds[]=502", Body("gallery.deleteAlbums"));
        // Once the album is deleted, the app returns to MainActivity.
        Assert.Equal("MainActivity", app.Top);
    }

    [Fact]
    public void PersonIsTaggedOnAMediaAndUntaggedAgain()
    {
        using var app = StartInAlbum();
        app.Run("row rv_media 1");
        // The media already carries one tag, which the edit page lists before any change.
        Assert.Contains("\"Alma Berg (3.A)\"", app.Run("menu GALLERY_EDIT_TAGS"));
        app.Run("tap autoCompleteTextField");
        Pick(app, "Bo Berg (1.B)", "Bo");
        app.Run("tap toolbar_save");
        Assert.Equal("MediaOverviewActivity", app.Top);

        app.Run("menu GALLERY_EDIT_TAGS");
        app.Run("tap delete_container");
        app.Run("tap toolbar_save");
        // Each updateAttachments request sends the media's whole tag list: adding a person gives
        // 201 and 202, and removing one afterwards leaves only 202.
        var updates = TestApp.Backend.RequestsFor("files.updateAttachments").Select(r => r.All("media[0][tags][]")).ToList();
        Assert.Equal(new[] { new List<string> { "201", "202" }, new List<string> { "202" } }, updates);
        // Both requests name the same media, id 601.
        Assert.All(TestApp.Backend.RequestsFor("files.updateAttachments"), r => Assert.Equal("601", r["media[0][id]"]));
    }

    [Fact]
    public void TaggingAnAlbumsUploadedMediaOffersNoRotation()
    {
        using var app = StartInAlbum();
        // Row 1 of the album menu opens a screen listing the album's media in importMediasRv, and
        // the wait is for all three rows to load.
        app.Run("tap tv_titleRight");
        app.Run("row rvMoreOptions 1");
        Assert.True(app.Phone.WaitFor(() => app.Screen.Contains("[importMediasRv] list (3 rows)")), app.Screen);
        // With multi-select on, rows 0 and 1 are both chosen, and the tag screen then lists
        // exactly those two.
        app.Run("tap selectManySwitch");
        app.Run("row importMediasRv 0");
        app.Run("row importMediasRv 1");
        app.Run("tap \"ACCESS_ADD_TAGS\"");

        Assert.Contains("[RcvViewAlbumTagImages] list (2 rows)", app.Screen);
        // The whole view tree must contain neither rotate button, so media already in the album
        // cannot be rotated from this screen.
        Assert.DoesNotMatch("\\[btn_rotate_media_(right|left)\\]\n", app.Run("tree"));
    }

    [Fact]
    public void RefusedTagUpdateKeepsTheMediasEarlierTags()
    {
        // The data answers every updateAttachments call with status code 1 and HTTP 500, so each
        // tag save in this test fails.
        using var app = StartSignedIn(json => json["methods"]["files.updateAttachments"] = JObject.Parse("{\"$status\": {\"code\": 1, \"httpCode\": 500, \"message\": \"refused\"}}"));
        app.Run("tap \"Gallery\"");
        app.Run("row gallery_list 0");
        app.Run("row rv_media 1");
        app.Run("menu GALLERY_EDIT_TAGS");
        app.Run("tap autoCompleteTextField");
        Pick(app, "Bo Berg (1.B)", "Bo");
        app.Run("tap toolbar_save");
        // WaitFor only proves the request went out; the fixed wait then gives the app time to
        // handle the failed response before the screen is read.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("files.updateAttachments").Any()), app.Screen);
        app.Run("wait 500");
        // Goes back at most three times and stops once MediaOverviewActivity is on top, whatever
        // number of screens the failure left open.
        for (var i = 0; i < 3 && app.Top != "MediaOverviewActivity"; i++) app.Run("back");
        // The earlier tag is still listed, so the refused update did not replace the tags shown.
        Assert.Contains("\"Alma Berg (3.A)\"", app.Run("menu GALLERY_EDIT_TAGS"));
    }

    [Fact]
    public void PickedMediaAreUploadedIntoTheAlbumAndOtherFilesAreLeftOut()
    {
        using var app = StartInAlbum();
        // The add sheet offers both the media picker and file browsing.
        var sheet = app.Run("tap addMediasButton");
        Assert.Contains("\"MEDIA_PICKER\"", sheet);
        Assert.Contains("\"FILES_BROWSING\"", sheet);
        // The three data files are handed to the picker by full path; the text file is there to be
        // left out.
        app.Run("pick " + string.Join(" ", new[] { "kage.png", "laeseplan.txt", "dans.mp4" }.Select(name => TestApp.Data("Media/files/" + name))));
        app.Run("dialog FILES_BROWSING");
        // The warning names the left-out text file, and after OK the import list holds only the
        // two media rows.
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("WARNING_MODAL")), app.Screen);
        Assert.Contains("message: \"laeseplan.txt\"", app.Screen);
        Assert.Contains("[rv_import_new] list (2 rows)", app.Run("dialog ok"));
        app.Run("tap tv_toolbar_right");

        // One createAttachments request carries both media in pick order, each with album id 502.
        var create = Assert.Single(TestApp.Backend.RequestsFor("files.createAttachments"));
        Assert.Equal(new[] { "kage.png", "dans.mp4" }, new[] { create["media[0][name]"], create["media[1][name]"] });
        Assert.Equal("502", create["media[0][albumId]"]);
        // Each file is then PUT to its own upload path in pick order, and a single
        // completeMultipartUploading request names both file ids, so completion happens once for
        // the whole batch.
        var uploads = TestApp.Backend.Requests.Where(r => r.HttpMethod == "PUT").Select(r => r.Path).ToList();
        Assert.Equal(new[] { "/upload/621", "/upload/622" }, uploads);
        var complete = Assert.Single(TestApp.Backend.RequestsFor("files.completeMultipartUploading"));
        Assert.Equal(new[] { "621", "622" }, new[] { complete["files[0][fileId]"], complete["files[1][fileId]"] });
        Assert.Equal("AlbumDetailsActivity", app.Top);
    }

    [Fact]
    public void DocumentAttachmentsOpenInTheAppOrLeaveItAndAnExportIsDownloaded()
    {
        using var app = StartSignedIn();
        app.Run("tap \"Documents\"");
        // Row 1 opens a document whose page shows its text and its attachments.
        app.Run("row secureDocumentsRecyclerView 1");
        Assert.Contains("\"Alma arbejder med læsning.\"", app.Screen);

        // The PDF leaves the app through a chooser, as the returned text records, while the text
        // file is fetched from the backend's /files path instead.
        Assert.Contains("-- left the app: android.intent.action.CHOOSER", app.Run("tap \"skema.pdf\""));
        app.Run("tap \"laeseplan.txt\"");
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.Requests.Any(r => r.Path == "/files/laeseplan.txt")));

        app.Run("back");
        app.Run("wait 1000");
        app.Run("tap secure_file_download_btn");
        // The test relies on the archive request having gone out before the tracking request it
        // waits for, so Body can require exactly one archive request, for document 702.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("documents.trackCreateArchiveForMultipleSecureDocumentsRequest").Any()), app.Screen);
        Assert.Equal("secureDocumentIds[]=702", Body("documents.createArchiveForMultipleSecureDocuments"));
        Assert.Contains("DOCUMENTS_SECURE_EXPORT_DIALOG_TITLE", app.Run("wait 500"));
        app.Run("dialog customDialogConfirmBtn");
        // Confirming the export dialog downloads the file a second time, so the backend must see
        // two requests for the same path; on failure the message lists every request.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.Requests.Count(r => r.Path == "/files/laeseplan.txt") == 2), string.Join("\n", TestApp.Backend.Requests) + app.Screen);
    }

    [Fact]
    public void SecureDocumentsAreSortedFilteredSharedUnassociatedAndCreated()
    {
        using var app = StartSignedIn();
        // By default one document is listed first; sorting by the shared-overview title entry puts
        // another first, and the last list request sorts on the title field.
        Assert.Contains("#0 \"Referat fra forældremøde\"", app.Run("tap \"Documents\""));
        app.Run("tap secureDocumentSortBtn");
        app.Run("tap \"DOCUMENTS_SHARED_OVERVIEW_TABLE_TITLE\"");
        Assert.True(app.Phone.WaitFor(() => app.Screen.Contains("#0 \"Handleplan for Alma\"")), app.Screen);
        Assert.Equal("title", TestApp.Backend.RequestsFor("documents.getSecureDocuments").Last()["sortings[0][field]"]);
        app.Run("tap secureDocumentFilterBtn");
        // Filtering on LOCKED leaves a single row.
        app.Run("tap \"LOCKED\"");
        Assert.True(app.Phone.WaitFor(() => app.Screen.Contains("list (1 rows)")), app.Screen);

        // Sharing document 701 sends the picked profile, id 151, at index 2 of
        // sharedInstitutionProfiles.
        ChooseDocument(app, "secureDocumentMultipleShareLinearLayout", 1);
        app.Run("tap autoCompleteTextField");
        Pick(app, "Per Dahl (1.B)", "Per");
        app.Run("tap secure_document_share_with_form_activity_confirm_btn");
        var share = Assert.Single(TestApp.Backend.RequestsFor("documents.updateSharings"));
        Assert.Equal(("151", "701"), (share["sharedInstitutionProfiles[2][institutionProfileId]"], share["documentIds[]"]));
        // Row 2 cannot be shared because that document is locked, so a refusal shows instead and
        // is cancelled.
        Assert.Contains("message: \"DOCUMENTS_CANNOT_SHARE_WTH_LOCKED_DOCUMENTS\"", ChooseDocument(app, "secureDocumentMultipleShareLinearLayout", 2));
        app.Run("dialog cancel");

        // Removing the association for row 1 sends only document 701.
        ChooseDocument(app, "secureDocumentMultipleRemoveAssociationLinearLayout", 1);
        Assert.Equal("documentIds[]=701", Body("documents.removeOwnSharings"));

        app.Run("tap secureDocumentsIndexCreateBtn");
        // Saving a new note with no associated child is refused before any request.
        Assert.Contains("message: \"DOCUMENTS_MISSING_ASSOCIATED_CHILDREN\"", app.Run("tap toolbar_generic_right_btn"));
        app.Run("dialog ok");
        app.Run("type internal_document_form_title Plan for Bo");
        app.Run("tap internal_document_form_associated");
        Pick(app, "Bo Berg (1.B)", "Bo");
        app.Run("tap toolbar_generic_right_btn");
        var created = Assert.Single(TestApp.Backend.RequestsFor("documents.createInternalSecureDocument"));
        // The created note sends the typed title and the picked child's profile id, 202.
        Assert.Equal(("Plan for Bo", "202"), (created["title"], created["regardingInstitutionProfileIds[]"]));
    }

    [Fact]
    public void OwnSecureNoteIsEditedFromItsTextWithoutTags()
    {
        // Handleplan for Alma is the guardian's own note here, so its page offers editing.
        using var app = StartSignedIn(data => data["methods"]["documents.getInternalSecureDocument?id=701"]["creator"]["id"] = 100);
        app.Run("tap \"Documents\"");
        app.Run("row secureDocumentsRecyclerView 1");
        // The edit form opens filled with the note's current text.
        Assert.Contains("[internal_document_form_content] field \"Alma arbejder med læsning.\"", app.Run("tap bt_edit_toolbar"));
        app.Run("type internal_document_form_content Alma arbejder med læsning og skrivning.");
        app.Run("tap toolbar_generic_right_btn");
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor("documents.updateInternalSecureDocument").Any()), app.Screen);
        // The update sends the whole new text in content.
        Assert.Equal("Alma arbejder med læsning og skrivning.", Assert.Single(TestApp.Backend.RequestsFor("documents.updateInternalSecureDocument"))["content"]);
    }

    [Fact]
    public void AnEmployeeScrollsASecureDocumentsRevisionHistoryToItsEndAndTheNextPageFollows()
    {
        // Only an employee sees the revisions: the data's user signs in to the staff app as one.
        using var app = StartSignedIn(data =>
        {
            var methods = data["methods"];
            // The signed-in profile becomes an employee, and the employee profile-context entry is
            // filled from the guardian one with its portalRole set to employee.
            methods["profiles.getProfilesByLogin"]["profiles"][0]["portalRole"] = "employee";
            methods["profiles.getProfileContext?portalrole=employee"] = methods["profiles.getProfileContext?portalrole=guardian"];
            methods["profiles.getProfileContext?portalrole=employee"]["portalRole"] = "employee";
        }, staffApp: true);
        // A row as listed, its time (at +01:00 in the data) in the phone's zone.
        static string Row(int row, int day, string time, string by, string change) =>
            $"#{row} \"Handleplan for Alma\" \"DOCUMENTS_REVISION_DATE_TEXT {day}. mar. 2026, kl. {DateTimeOffset.Parse($"2026-03-{day:00}T{time}:00+01:00").LocalDateTime:HH:mm}\" " +
            $"\"DOCUMENTS_REVISION_USER_TEXT {by}\" \"DOCUMENTS_REVISION_CHANGE_TYPE_TEXT DOCUMENTS_REVISION_FILE_{change}\"";
        // Row converts the data's +01:00 time to the phone's local zone, so the check holds in any
        // time zone; for example 14:20 at +01:00 reads 13:20 on a phone set to UTC.
        app.Run("tap \"Documents\"");
        var history = app.Run("tap secure_file_view_revision_btn#1");
        // The first page holds ten rows, newest first, from a request at offset 0.
        Assert.Contains("[secure_document_revision_list] list (10 rows)", history);
        Assert.Contains(Row(0, 12, "14:20", "Lene Holm", "EDITED"), history);
        Assert.Contains(Row(9, 3, "10:00", "Lene Holm", "EDITED"), history);
        Assert.Equal("0", Assert.Single(TestApp.Backend.RequestsFor("documents.getDocumentRevisions"))["offset"]);

        // Scrolling to the end loads the next page: the second request asks for document 701 at
        // offset 10 with limit 10, and its rows follow as rows 10 and 11, ending with the
        // creation.
        app.Run("scroll secure_document_revision_list");
        Assert.True(app.Phone.WaitFor(() => app.Phone.Shows("Anna Lund")), app.Screen);
        var next = TestApp.Backend.RequestsFor("documents.getDocumentRevisions")[1];
        Assert.Equal(("701", "10", "10"), (next["documentId"], next["offset"], next["limit"]));
        history = app.Screen;
        Assert.Contains(Row(10, 2, "07:50", "Anna Lund", "EXPORTED"), history);
        Assert.Contains(Row(11, 1, "09:00", "Lene Holm", "CREATED"), history);
    }
}
