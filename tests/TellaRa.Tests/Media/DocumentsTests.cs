/*
 * Drives the documents tab as a guardian and checks the overview's sections, the common files list
 * with its paging and sorting, and what opening a file does. StartSignedIn points the file host in
 * the documents data at the backend, applies any change the test passes and writes the result to a
 * run file. Fetched tells whether a file was requested from the backend. Created records the class
 * names of the activities made while it is registered.
 */
using Android.App;
using Android.OS;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Media;

/// <summary>
/// The documents overview and its common files, run through the app as a guardian who may read
/// secure documents and attach drive files (Data/Media/documents.json).
/// </summary>
public class DocumentsTests
{
    /// <summary>The documents data, its file addresses pointed at this run's stand-in, with what the test changes in it.</summary>
    private static TestApp StartSignedIn(Func<string, string> change = null)
    {
        var data = File.ReadAllText(TestApp.Data("Media/documents.json")).Replace("127.0.0.1:5401", TestApp.Backend.Host);
        // With no change, or with a change that returns null, the data is written just as it was
        // read.
        File.WriteAllText(TestApp.Data("Media/documents.run.json"), change?.Invoke(data) ?? data);
        return TestApp.Start("Media/documents.run.json").SignIn();
    }

    /// <summary>
    /// True once any recorded request asked for /files/ followed by the name; it does not tell how
    /// often.
    /// </summary>
    private static bool Fetched(string file) => TestApp.Backend.Requests.Any(r => r.Path == "/files/" + file);

    /// <summary>Names the activities that the app creates.</summary>
    private sealed class Created : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        public List<string> Names { get; } = new();
        /// <summary>
        /// Only creation is recorded; the other callbacks are empty because the interface requires
        /// them.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Names.Add(activity.GetType().Name);
        public void OnActivityDestroyed(Activity activity) { }
        public void OnActivityPaused(Activity activity) { }
        public void OnActivityResumed(Activity activity) { }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        public void OnActivityStarted(Activity activity) { }
        public void OnActivityStopped(Activity activity) { }
    }

    [Fact]
    public void DocumentsTabListsItsPagesAndTheAllowedDrivesAndEachItemOpensItsPage()
    {
        using var app = StartSignedIn();
        var overview = app.Run("tap \"Documents\"");
        // The four sections must appear in this order: secure files, common files, the Google
        // link, the OneDrive link.
        Assert.Contains("\"DOCUMENTS_TYPES_SECURE_FILES_TITLE\"*\n  \"DOCUMENTS_TYPES_COMMON_FILES_TITLE\"*\n  \"DOCUMENTS_TYPES_GOOGLE_FILES_LINK\"*\n  \"DOCUMENTS_TYPES_ONEDRIVE_FILES_LINK\"*", overview);
        Assert.Contains("#1 \"Handleplan for Alma\"", overview);
        Assert.Contains("#0 \"Ordensregler\"", app.Run("tap \"DOCUMENTS_TYPES_COMMON_FILES_TITLE\""));
        Assert.Contains("#0 \"Referat fra forældremøde\"", app.Run("tap \"DOCUMENTS_TYPES_SECURE_FILES_TITLE\""));

        // The callback is registered only around the drive tap, so Names holds only the activities
        // that tap created.
        var created = new Created();
        ((Application)Application.Context).RegisterActivityLifecycleCallbacks(created);
        app.Run("tap \"DOCUMENTS_TYPES_GOOGLE_FILES_LINK\"");
        ((Application)Application.Context).UnregisterActivityLifecycleCallbacks(created);
        Assert.Contains("CloudIntegrationActivity", created.Names);
    }

    [Fact]
    public void WithoutTheDrivePermissionsTheOverviewShowsSecureDocumentsAndCommonFiles()
    {
        // Replacing the two drive permissions with other ones hides both drive links, and the
        // secure documents filter follows the common files directly.
        using var app = StartSignedIn(data => data.Replace("\"ATTACH_GOOGLE_DRIVE_FILE\"", "\"SHARE_MEDIA\"").Replace("\"ATTACH_ONEDRIVE_FILE\"", "\"WRITE_MESSAGE\""));
        var overview = app.Run("tap \"Documents\"");
        Assert.Contains("\"DOCUMENTS_TYPES_SECURE_FILES_TITLE\"*\n  \"DOCUMENTS_TYPES_COMMON_FILES_TITLE\"*\n  [secureDocumentFilterBtn]", overview);
        Assert.DoesNotContain("_FILES_LINK", overview);
    }

    [Fact]
    public void CommonFilesAreListedSortedAndOpenedAsAttachmentsAreButNotWhileScanned()
    {
        using var app = StartSignedIn();
        app.Run("tap \"Documents\"");
        var files = app.Run("tap \"DOCUMENTS_TYPES_COMMON_FILES_TITLE\"");
        // On the first page only the second row, Privatlivspolitik, carries NEW.
        Assert.Contains("#0 \"Ordensregler\" \"Nordby Skole\" \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED tirsdag 10. marts 2026\"\n"
            + "    #1 \"Privatlivspolitik (DOCUMENTS_DATA_POLICY)\" \"Nordby Skole\" \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED torsdag 15. januar 2026\" \"NEW\"\n"
            + "    #2 \"Skoleskema\"", files);
        var load = TestApp.Backend.RequestsFor("commonFiles.getCommonFiles").Last();
        // The first load asks for page 0, sorted by title ascending.
        Assert.Equal(("title", "asc", "0"), (load["sortType"], load["sortOrder"], load["page"]));
        // Scrolling to the end fetches page 1 and adds Trivselsplan and Udflugtsregler after
        // Skoleskema.
        Assert.Contains("#2 \"Skoleskema\" \"Nordby Skole\" \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED onsdag 1. april 2026\"\n"
            + "    #3 \"Trivselsplan\" \"Nordby Skole\" \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED fredag 20. februar 2026\"\n"
            + "    #4 \"Udflugtsregler\" \"Nordby Skole\" \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED mandag 20. april 2026\"", app.Run("scroll commonFilesRecyclerView"));
        Assert.Equal("1", TestApp.Backend.RequestsFor("commonFiles.getCommonFiles").Last()["page"]);
        // Two taps on the edited column sort by updatedTime descending and start over at page 0,
        // with Skoleskema first.
        app.Run("tap \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED\"");
        Assert.Contains("#0 \"Skoleskema\"", app.Run("tap \"DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED\""));
        load = TestApp.Backend.RequestsFor("commonFiles.getCommonFiles").Last();
        Assert.Equal(("updatedTime", "desc", "0"), (load["sortType"], load["sortOrder"], load["page"]));

        // Skoleskema opens nothing outside the app, while Ordensregler leaves through a chooser.
        Assert.DoesNotContain("left the app", app.Run("tap \"Skoleskema\""));
        Assert.Contains("-- left the app: android.intent.action.CHOOSER", app.Run("tap \"Ordensregler\""));
        app.Run("tap \"Privatlivspolitik (DOCUMENTS_DATA_POLICY)\"");
        // Privatlivspolitik downloads laeseplan.txt and deletes its two notifications, n1 and n2,
        // in one request.
        Assert.True(app.Phone.WaitFor(() => Fetched("laeseplan.txt")), app.Screen);
        var deleted = Assert.Single(TestApp.Backend.RequestsFor("notifications.deleteNotifications"));
        Assert.Equal(("n1", "n2"), (deleted["notifications[0][notificationId]"], deleted["notifications[1][notificationId]"]));
    }

    [Fact]
    public void ACommonFileWithoutAFileIsListedAndOpensNothing()
    {
        // The opening text of the page-0 entry is matched as is, whitespace included, so the
        // inserted file lands first in its list.
        const string page = "\"commonFiles.getCommonFiles?page=0\": {\n   \"totalCount\": 5,\n   \"commonFiles\": [";
        // The inserted common file has only an id, a title and a created time, and no file.
        using var app = StartSignedIn(data => data.Replace(page, page + "{ \"id\": 809, \"title\": \"Aarsplan\", \"created\": \"2026-03-12T09:00:00\" },"));
        app.Run("tap \"Documents\"");
        Assert.Contains("#0 \"Aarsplan\"", app.Run("tap \"DOCUMENTS_TYPES_COMMON_FILES_TITLE\""));
        Assert.DoesNotContain("left the app", app.Run("tap \"Aarsplan\""));
    }

    [Fact]
    public void ACommonFileFoundByTheGlobalSearchOpensTheSameFile()
    {
        using var app = StartSignedIn();
        app.Run("tap profilebar_searching");
        app.Run("type etGlobalSearchField politik");
        app.Run("tap btGlobalSearchSearch");
        var found = app.Run("tap \"SEARCH_RESULT_TYPE_COMMON_FILE (3)\"");
        // Both values come from the newest findGeneric request, which was sent when the common
        // file facet was tapped.
        Assert.Equal(("politik", "CommonFile"), (TestApp.Backend.RequestsFor("search.findGeneric").Last()["text"], TestApp.Backend.RequestsFor("search.findGeneric").Last()["docType"]));
        Assert.Contains("\"Privatlivspolitik\" \"Nordby Skole\" \"SERCH_CREATED 15. jan. 2026\"", found);

        // Search results open files the same way the list does: Skoleskema stays in the app and
        // Privatlivspolitik fetches laeseplan.txt.
        Assert.DoesNotContain("left the app", app.Run("tap \"Skoleskema\""));
        app.Run("tap \"Privatlivspolitik\"");
        Assert.True(app.Phone.WaitFor(() => Fetched("laeseplan.txt")), app.Screen);
    }
}
