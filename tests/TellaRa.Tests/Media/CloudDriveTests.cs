/*
 * Runs the Google Drive and OneDrive screens through the app and checks the drive listings, the
 * tokens and the attachment requests the backend records. StartSignedIn points the fixed host in
 * the cloud data at the backend's host, applies an optional change and writes the result to a run
 * file before starting. OpenDriveFromAlbum builds on it by going through the gallery's first album
 * to the chosen drive. Shows polls the screen until a text appears and returns the screen for
 * further checks.
 */
using Android.App;
using Android.Content;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Media;

/// <summary>
/// The cloud drives, run through the app as a guardian with the drives' rights (Data/Media/cloud.json):
/// the drive's screen signs in at the drive, browses its folders and hands the chosen file on as
/// its caller asks.
/// </summary>
public class CloudDriveTests
{
    /// <summary>The cloud data, its addresses pointed at this run's stand-in (and changed as given).</summary>
    private static TestApp StartSignedIn(Func<string, string> change = null)
    {
        // Replace runs before change, so a change already sees the backend's host in place.
        var data = File.ReadAllText(TestApp.Data("Media/cloud.json")).Replace("127.0.0.1:5411", TestApp.Backend.Host);
        // Only the run file is written, so cloud.json itself stays as it is for later runs.
        File.WriteAllText(TestApp.Data("Media/cloud.run.json"), change == null ? data : change(data));
        return TestApp.Start("Media/cloud.run.json").SignIn();
    }

    /// <summary>Signs in, opens the first album and chooses the drive among the album's import sources.</summary>
    private static TestApp OpenDriveFromAlbum(string drive, Func<string, string> change = null)
    {
        var app = StartSignedIn(change);
        app.Run("tap \"Gallery\"");
        app.Run("row gallery_list 0");
        app.Run("tap addMediasButton");
        // The drive is picked by the name of its dialog entry, GOOGLE_DRIVE or ONE_DRIVE.
        app.Run("dialog " + drive);
        return app;
    }

    private static string Shows(TestApp app, string text)
    {
        // If the text never shows up within WaitFor, the test fails with the whole screen in the
        // message.
        Assert.True(app.Phone.WaitFor(() => app.Phone.Screen().Contains(text)), "no " + text + " on the screen:\n" + app.Screen);
        return app.Screen;
    }

    [Fact]
    public void PictureFromGoogleDriveIsImportedIntoTheAlbumAfterTheDriveSignInAndBrowsing()
    {
        using var app = OpenDriveFromAlbum("GOOGLE_DRIVE");
        // The root listing shows the Billeder folder with the text file beside it.
        Assert.Contains("\"laeseplan.txt\"", Shows(app, "\"Billeder\""));
        app.Run("tap \"Billeder\"");
        Shows(app, "\"Sommer\"");
        app.Run("tap \"Sommer\"");
        Shows(app, "\"kage.png\"");
        // Back from Sommer returns to the Billeder listing, which holds baal.png.
        Assert.Contains("\"baal.png\"", app.Run("back"));
        app.Run("tap \"skov.png\"");
        // Choosing skov.png adds one row to the import list before the toolbar's right action
        // imports it.
        Shows(app, "[rv_import_new] list (1 rows)");
        app.Run("tap tv_toolbar_right");

        var create = Assert.Single(TestApp.Backend.RequestsFor("files.createAttachments"));
        // The import creates one image attachment in album 502 and then uploads it with a PUT to
        // its upload path.
        Assert.Equal(("502", "image"), (create["media[0][albumId]"], create["media[0][mediaType]"]));
        Assert.EndsWith("skov.png", create["media[0][name]"]);
        Assert.Contains(TestApp.Backend.Requests, r => r.HttpMethod == "PUT" && r.Path == "/upload/621");
        var listings = TestApp.Backend.Requests.Where(r => r.Path == "/drive/v3/files").Select(r => r["q"]).ToList();
        // Each opened folder is listed once by its parent id, from root down to Sommer, in that
        // order.
        Assert.Equal(new[] { "'root' in parents", "'g-billeder' in parents", "'g-sommer' in parents" }, listings);
    }

    [Fact]
    public void OneDriveFileIsAttachedToANewMessageAsALink()
    {
        using var app = StartSignedIn();
        app.Run("tap \"Messages\"");
        Shows(app, "Parent meeting in May");
        // Gives the messages screen a second before the new-message button is tapped.
        Thread.Sleep(1000);
        app.Run("tap new_message_btn");
        Shows(app, "MESSAGE_NEW_THREAD_TITLE");
        app.Run("type etSubject Madplan");
        app.Run("type editorMainEditor Se madplanen.");
        app.Run("tap imageViewIcon");
        // The OneDrive link is picked from the attachment menu, and the ok in the dialog comes
        // before the drive's listing shows.
        app.Run("menu LINK_TO_ONE_DRIVE");
        app.Run("dialog ok");
        app.Run("tap \"Billeder\"");
        Shows(app, "\"kage.png\"");
        Assert.Contains("\"skema.pdf\"", app.Run("back"));
        app.Run("tap \"skema.pdf\"");
        // The chosen file shows on the new message with a remove icon before any recipient is
        // picked.
        Assert.Contains("\"skema.pdf\" [RemoveIcon]", Shows(app, "CreateMessageActivity"));

        app.Run("tap SearchRecipientTextView");
        app.Run("type textSearch Anne");
        Shows(app, "Anne Holm");
        app.Run("tap \"Anne Holm\"");
        app.Run("tap add_c4k_pin_activity_toolbar_continueButton");
        app.Run("tap btSend");
        Shows(app, "MessageThreadActivity");
        var link = Assert.Single(TestApp.Backend.RequestsFor("files.createAttachments"));
        Assert.Equal(("o-skema", "OneDrive"), (link["links[0][externalFileId]"], link["links[0][service]"]));
        // The link carries the same access token that authorized the latest drive root request as
        // a Bearer header.
        Assert.Equal("Bearer " + link["links[0][accessToken]"], TestApp.Backend.Requests.Last(r => r.Path == "/v1.0/me/drive/root").Authorization);
        // The new thread sends the id of the created attachment, 631.
        Assert.Equal("631", Assert.Single(TestApp.Backend.RequestsFor("messaging.startNewThread"))["message[attachmentIds][]"]);
    }

    [Fact]
    public void DriveFileChosenFromTheDocumentsTabIsDownloadedWithTheDriveToken()
    {
        using var app = StartSignedIn();
        app.Run("tap \"Documents\"");
        Shows(app, "commonFilesRecyclerView");
        var downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;
        // The files already in Downloads are noted first, so the file this test saves is the
        // single new one.
        var before = Directory.CreateDirectory(downloads).GetFiles().Select(f => f.FullName).ToList();
        app.Run("tap \"DOCUMENTS_TYPES_GOOGLE_FILES_LINK\"");
        Shows(app, "\"laeseplan.txt\"");
        app.Run("tap \"laeseplan.txt\"");
        // Choosing a file from the Documents tab closes the drive screen and returns to
        // MainActivity.
        Assert.True(app.Phone.WaitFor(() => app.Top == "MainActivity"), "the drive's screen stays:\n" + app.Screen);
        var listing = TestApp.Backend.Requests.Last(r => r.Path == "/drive/v3/files");
        // The download must use the same Authorization header as the listing.
        Assert.Equal(listing.Authorization, TestApp.Backend.Requests.Last(r => r.Path == "/drive/v3/files/g-plan").Authorization);
        // The text file is saved in the phone's downloads, under its name after a GUID.
        var saved = Assert.Single(Directory.GetFiles(downloads).Except(before));
        Assert.Matches("^[0-9a-f]{32}_laeseplan\\.txt$", Path.GetFileName(saved));
        Assert.Equal(File.ReadAllText(TestApp.Data("Media/files/laeseplan.txt")), File.ReadAllText(saved));

        // A PDF from OneDrive leaves through the document viewers' chooser.
        app.Run("tap \"DOCUMENTS_TYPES_ONEDRIVE_FILES_LINK\"");
        Shows(app, "\"skema.pdf\"");
        // Counting the sent intents before the tap lets the wait notice the new chooser.
        var sent = ActivityStack.Sent.Count;
        app.Run("tap \"skema.pdf\"");
        Assert.True(app.Phone.WaitFor(() => ActivityStack.Sent.Count > sent), "nothing left the app:\n" + app.Screen);
        var chooser = ActivityStack.Sent.Last();
        // The chooser wraps the viewing intent in EXTRA_INTENT, and that inner intent has the PDF
        // type and a content URI for the saved file.
        var pdf = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
        Assert.Equal(("android.intent.action.CHOOSER", "application/pdf"), (chooser.Action, pdf.Type));
        Assert.Matches("^content://.*/[0-9a-f]{32}_skema\\.pdf$", pdf.Data.ToString());
    }

    [Fact]
    public void RefusedDriveSignInShowsTheSignInFailureAndTheDriveScreenStays()
    {
        // With the OneDrive client id swapped out, the drive sign-in fails. No request may then go
        // to a path under /v1.0/ or to one ending in /token.
        using var app = OpenDriveFromAlbum("ONE_DRIVE", data => data.Replace("\"<onedrive-client-id>\"", "\"another-client\""));
        app.Run("dialog ok");
        Assert.Contains("message: \"MOBILE_LOGIN_ERROR_LOGIN_USER_ERROR\"", Shows(app, "MOBILE_LOGIN_ERROR_LOGIN_FAILED_TITLE"));
        app.Run("dialog ok");
        // Once the error is acknowledged, the drive screen stays on top.
        Assert.Equal("CloudIntegrationActivity", app.Top);
        Assert.DoesNotContain(TestApp.Backend.Requests, r => r.Path.StartsWith("/v1.0/") || r.Path.EndsWith("/token"));
    }
}
