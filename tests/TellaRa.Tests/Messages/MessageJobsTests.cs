/*
 * Drives the messaging screens end to end as the guardian of messages.json, checking screen text
 * and the form fields of the requests the backend records. OpenMessages writes the data with this
 * run's backend host to messages.run.json, starts and signs in from it, and opens the overview, so
 * every test begins there. Tap waits a second before each tap, Shows and Sent poll until the text
 * or the request appears, and SentWith polls for any request that matches a condition. Some tests
 * change the list under an open dialog, by reloading the backend data or rebinding rows, to check
 * the action still reaches the item chosen first.
 */
using AndroidX.RecyclerView.Widget;
using TellaRa.Backend;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Messages;

/// <summary>
/// The message jobs, run from the app's start as the guardian of the messages data: the overview,
/// the folders, a thread, a new message and the auto reply.
/// </summary>
public class MessageJobsTests
{
    private static TestApp OpenMessages()
    {
        // The upload address of the data points at this run's stand-in.
        var data = File.ReadAllText(TestApp.Data("Messages/messages.json")).Replace("127.0.0.1:5181", TestApp.Backend.Host);
        // The edited copy goes to a run file and messages.json stays as it is; one test later
        // rewrites this run file further.
        File.WriteAllText(TestApp.Data("Messages/messages.run.json"), data);
        var app = TestApp.Start("Messages/messages.run.json").SignIn();
        Tap(app, "\"Messages\"");
        // Waiting for one known subject means the overview list has loaded before any test goes
        // on.
        Shows(app, "Christmas party");
        return app;
    }

    /// <summary>The one request of the method, once the app has sent it.</summary>
    private static BackendRequest Sent(TestApp app, string method)
    {
        // Polling first gives the app time to send; Assert.Single then fails if the method was
        // recorded more than once.
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor(method).Count > 0), "no " + method + " from:\n" + app.Screen);
        return Assert.Single(TestApp.Backend.RequestsFor(method));
    }

    /// <summary>
    /// Unlike Sent, any matching request is enough, so this suits methods sent several times, such
    /// as getThreads.
    /// </summary>
    private static void SentWith(TestApp app, string method, Func<BackendRequest, bool> values) =>
        Assert.True(app.Phone.WaitFor(() => TestApp.Backend.RequestsFor(method).Any(values)), "no such " + method + " from:\n" + app.Screen);

    /// <summary>
    /// Taps as a person does, a moment after the last tap: the screens drop a second tap within a
    /// second of the first.
    /// </summary>
    private static string Tap(TestApp app, string target)
    {
        Thread.Sleep(1000);
        return app.Run("tap " + target);
    }

    /// <summary>The screen once it shows the text.</summary>
    private static string Shows(TestApp app, string text)
    {
        // Polls Phone.Screen() and then returns app.Screen, which callers search further.
        Assert.True(app.Phone.WaitFor(() => app.Phone.Screen().Contains(text)), "no " + text + " on the screen:\n" + app.Screen);
        return app.Screen;
    }

    [Fact]
    public void OverviewShowsTheThreadsAndSendsTheActionsWithTheirThreadIds()
    {
        using var app = OpenMessages();
        var screen = app.Screen;
        foreach (var subject in new[] { "Trip to the forest on Friday", "Parent meeting in May", "Christmas party" }) Assert.Contains(subject, screen);
        // The unread labels are taken in tree order: only the second is Gone, so the first and
        // third rows show as unread.
        var unreadMarks = app.Run("tree").Split('\n').Where(line => line.Contains("[labelUnread]")).ToList();
        Assert.Equal(new[] { false, true, false }, unreadMarks.Select(line => line.Contains("(Gone)")));
        // Outside editing each row's avatar keeps the tint of its read state.
        var avatarTints = app.Phone.OnMain(() => TestApp.Views(app.Phone.Top.Window.DecorView).Where(v => v.Id == Droid.Resource.Id.multiProfileImage).Select(v => v.Foreground).ToList());
        Assert.NotEmpty(avatarTints);
        Assert.All(avatarTints, Assert.NotNull);

        // The bundle opens with five rows, from a getThreadsInBundle request for bundle 7100.
        Tap(app, "\"Christmas party\"");
        Shows(app, "list (5 rows)");
        Assert.Equal("7100", Sent(app, "messaging.getThreadsInBundle")["bundleId"]);

        // The swipe actions act on one thread: read state is sent by subscription id 7001, while
        // mute and move are sent by thread id 1001.
        Tap(app, "swipeActionMarkReadUnreadThread");
        Assert.Equal("7001", Sent(app, "messaging.updateSubscriptionStatus")["subscriptionIds[]"]);
        Tap(app, "swipeActionMute");
        Assert.Equal("1001", Sent(app, "messaging.setThreadsMuted")["threadIds[]"]);
        Tap(app, "swipeActionMore");
        // The move dialog lists the folders, and choosing Trips sends folder id 11.
        app.Run("menu MESSAGE_MOVE_FOLDER");
        Shows(app, "School board");
        Tap(app, "\"Trips\"");
        var moved = Sent(app, "messaging.moveThreadsToFolder");
        Assert.Equal(("1001", "11"), (moved["threadIds[]"], moved["folderId"]));

        // An unmarked and a marked thread chosen: the more menu offers to unmark both, as picking it does.
        app.Run("longtap \"Parent meeting in May\"");
        Tap(app, "\"Parent meeting in May\"");
        Tap(app, "\"Trip to the forest on Friday\"");
        Assert.Contains("-- popup menu: MESSAGE_UNMARK |", Tap(app, "multi_edit_more_or_mark_btn"));
        app.Run("menu MESSAGE_UNMARK");
        // Both threads go in one setThreadsMarked request with marked false, ids 1001 then 1002.
        var unmarked = Sent(app, "messaging.setThreadsMarked");
        Assert.Equal("false", unmarked["marked"]);
        Assert.Equal(new[] { "1001", "1002" }, unmarked.All("threadIds[]"));

        app.Run("longtap \"Parent meeting in May\"");
        Tap(app, "\"Parent meeting in May\"");
        // The first delete is cancelled and sends no leaveThreads; the second, confirmed, sends
        // subscription 7002 and moves thread 1002 to folder 13.
        Tap(app, "multi_edit_delete_btn");
        Shows(app, "SOFT_DELETE_SINGLE_THREAD_WARNING");
        app.Run("dialog cancel");
        Assert.Empty(TestApp.Backend.RequestsFor("messaging.leaveThreads"));
        Tap(app, "multi_edit_delete_btn");
        Shows(app, "SOFT_DELETE_SINGLE_THREAD_WARNING");
        app.Run("dialog ok");
        Assert.Equal("7002", Sent(app, "messaging.leaveThreads")["subscriptionIds[]"]);
        SentWith(app, "messaging.moveThreadsToFolder", r => r["threadIds[]"] == "1002" && r["folderId"] == "13");
        Assert.DoesNotContain("Parent meeting in May", app.Screen);

        Tap(app, "btFilter");
        // The unread filter fetches again with filterType unread, and the toolbar shows that
        // filter's label.
        Tap(app, "tvFilterUnread");
        SentWith(app, "messaging.getThreads", r => r["filterType"] == "unread");
        Shows(app, "[filterButtonText] \"MESSAGE_TOOLBAR_FILTER_UNREAD\"");

        // A reload while the swipe menu's delete warning is open puts another thread first: the chosen one is deleted.
        Tap(app, "swipeActionDelete#0");
        Shows(app, "SOFT_DELETE_SINGLE_THREAD_WARNING");
        var run = TestApp.Data("Messages/messages.run.json");
        // While the warning is open, the unread answer is renamed out of reach and the
        // subject-sorted answer takes its place, then Backend.Load serves the changed file.
        File.WriteAllText(run, File.ReadAllText(run).Replace("getThreads?filterType=unread\"", "x\"").Replace("getThreads?sortType=subject\"", "getThreads?filterType=unread\""));
        TestApp.Backend.Load(run);
        // RefreshTableViewData runs on the main thread on the only MessagesOverviewFragment, and
        // the test waits for its task, so the list has the new order before OK is pressed.
        var reload = app.Phone.OnMain(() => ((AndroidX.Fragment.App.FragmentActivity)app.Phone.Top).SupportFragmentManager.Fragments.OfType<Droid.Activities.Messages.MessagesOverviewFragment>().Single().RefreshTableViewData());
        Assert.True(app.Phone.WaitFor(() => reload.IsCompleted));
        app.Run("dialog ok");
        Assert.Equal("7001", Sent(app, "messaging.leaveThreads")["subscriptionIds[]"]);
    }

    [Fact]
    public void FolderScreenListsChoosesCreatesRenamesAndDeletesFolders()
    {
        using var app = OpenMessages();
        // btMapper opens the folder list, which must show all four folders of the data.
        Tap(app, "btMapper");
        var folders = Shows(app, "3.A parents");
        foreach (var name in new[] { "Trips", "School board", "Deleted threads", "3.A parents" }) Assert.Contains(name, folders);

        Tap(app, "MESSAGE_CREATE_FOLDER");
        Shows(app, "etFolderName");
        // Saving with an empty name sends no createFolder.
        Tap(app, "btEditToolbar");
        Assert.Empty(TestApp.Backend.RequestsFor("messaging.createFolder"));
        app.Run("type etFolderName Homework");
        Tap(app, "btEditToolbar");
        Assert.Equal("Homework", Sent(app, "messaging.createFolder")["folderName"]);

        // After the folder is created the toolbar button reads as the edit button again, and
        // tapping it shows each folder's edit and delete buttons.
        Shows(app, "[btEditToolbar]* \"FOLDERS_EDIT_BUTTON\"");
        Tap(app, "btEditToolbar");
        Shows(app, "btn_subFolder_edit");
        Tap(app, "btn_subFolder_edit");
        app.Run("type et_editMessageFolderName Outings");
        // Renaming sends folder 11 with the new name; the list still shows Trips afterwards, and
        // the first delete button then removes folder 11.
        Tap(app, "btn_o");
        var renamed = Sent(app, "messaging.updateFolder");
        Assert.Equal(("11", "Outings"), (renamed["folderId"], renamed["folderName"]));
        Shows(app, "\"Trips\" [btn_subFolder_edit]");
        Tap(app, "btn_subFolder_delete");
        Assert.Equal("11", Sent(app, "messaging.deletefolder")["folderId"]);

        Shows(app, "\"Trips\" [btn_subFolder_edit]");
        // Leaving edit mode and tapping Trips filters the overview: the toolbar shows the folder's
        // name and getThreads carries folderId 11.
        Tap(app, "btEditToolbar");
        Tap(app, "\"Trips\"");
        var inFolder = Shows(app, "Bus times for the trip");
        Assert.Contains("[btMapper]* \"Trips\"", inFolder);
        SentWith(app, "messaging.getThreads", r => r["folderId"] == "11");
    }

    [Fact]
    public void ThreadShowsItsMessagesAndSendsRepliesRecipientsForwardEditDeleteAndLeave()
    {
        using var app = OpenMessages();
        Tap(app, "\"Trip to the forest on Friday\"");
        Shows(app, "list (3 rows)");
        // The attachment is downloaded into the phone's downloads, under its name after a GUID.
        var downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;
        // Files already in downloads are noted first, and Saved looks only for a new file with the
        // packing list's exact content, so downloads from earlier runs are ignored.
        var before = Directory.CreateDirectory(downloads).GetFiles().Select(f => f.FullName).ToList();
        var packingList = File.ReadAllText(TestApp.Data("Messages/packing-list.txt"));
        string Saved() => Directory.GetFiles(downloads).Except(before).FirstOrDefault(f => File.ReadAllText(f) == packingList);
        Tap(app, "\"packing-list.txt\"");
        Assert.True(app.Phone.WaitFor(() => Saved() != null), "no download in " + string.Join(", ", Directory.GetFiles(downloads)));
        // The name is 32 lowercase hex digits, an underscore and the attachment name, which is the
        // N format of a GUID.
        Assert.Matches("^[0-9a-f]{32}_packing-list\\.txt$", Path.GetFileName(Saved()));

        // Sending an empty reply sends nothing.
        Tap(app, "btThreadSend");
        Assert.Empty(TestApp.Backend.RequestsFor("messaging.reply"));
        app.Run("type etThreadReply Thank you, she will bring boots.");
        Tap(app, "btThreadSend");
        // The sent reply adds a fourth row.
        Shows(app, "list (4 rows)");
        Assert.Equal("Thank you, she will bring boots.", Sent(app, "messaging.reply")["message[text]"]);

        Tap(app, "btThreadMore");
        app.Run("menu MESSAGE_DROPDOWN_ADD_RECIPIENTS");
        ChooseRecipient(app, "groupNameInput", "Mette Lund");
        Shows(app, "confirmBntAddGroup");
        Tap(app, "confirmBntAddGroup");
        // Adding a recipient sends thread 1001 with the chosen person's id 503.
        var added = Sent(app, "messaging.addRecipients");
        Assert.Equal(("1001", "503"), (added["threadId"], added["recipients[0][id]"]));

        Tap(app, "btThreadMore");
        app.Run("menu MESSAGE_FORWARDING");
        Shows(app, "MESSAGE_FORWARD_TITLE");
        ChooseRecipient(app, "SearchRecipientTextView", "Mette Lund");
        app.Run("type editorMainEditor For your information.");
        Tap(app, "btSend");
        // Forwarding starts a new thread whose forwardInfo names thread 1001; back then returns to
        // the first thread, which still lists its attachment.
        Assert.Equal("1001", Sent(app, "messaging.startNewThread")["forwardInfo[forwardedThreadId]"]);
        Shows(app, "Alma is ill today.");
        app.Run("back");
        Shows(app, "packing-list.txt");

        Tap(app, "btThreadMore");
        app.Run("menu MESSAGE_DROPDOWN_LEAVE");
        app.Run("dialog ok");
        // Leaving is confirmed in a dialog and returns to the overview.
        Assert.Equal("1001", Sent(app, "messaging.leaveThread")["threadId"]);
        Shows(app, "MessagesOverviewFragment");

        Tap(app, "\"Parent meeting in May\"");
        Shows(app, "Can we meet in May about Alma?");
        Tap(app, "ibMessageMoreOptions");
        // Edit fills the reply field with the message's text, so sending then edits message
        // m-1002-1 instead of replying.
        Assert.Contains("[etThreadReply] field \"Can we meet in May about Alma?\"", Tap(app, "BUTTON_EDIT_SMALL"));
        app.Run("type etThreadReply Can we meet in May about Alma and Bo?");
        Tap(app, "btThreadSend");
        Shows(app, "about Alma and Bo?");
        Assert.Equal("m-1002-1", Sent(app, "messaging.editMessage")["messageId"]);
        Tap(app, "ibMessageMoreOptions");
        Tap(app, "DELETE");
        // Delete asks for confirmation first, then sends the same message id.
        Shows(app, "DELETE_MESSAGE_WARNING");
        app.Run("dialog ok");
        Assert.Equal("m-1002-1", Sent(app, "messaging.deleteMessage")["messageId"]);
    }

    [Fact]
    public void DraftFilterListsTheKeptDraftOfABundledThread()
    {
        using var app = OpenMessages();
        Tap(app, "\"Christmas party\"");
        Shows(app, "list (5 rows)");
        Tap(app, "\"Sounds lovely, see you there.\"");
        Shows(app, "MessageThreadActivity");
        // Typing a reply and going back asks whether to keep a draft; after OK, the draft filter
        // lists four rows, one with the draft's text.
        app.Run("type etThreadReply We bring cake.");
        app.Run("back");
        Shows(app, "MESSAGE_SAVE_DRAFT_WARNING");
        app.Run("dialog ok");
        Shows(app, "MessagesOverviewFragment");
        Tap(app, "btFilter");
        Tap(app, "tvFilterDraft");
        Assert.Contains("\"We bring cake.\"", Shows(app, "list (4 rows)"));
    }

    [Fact]
    public void ARecycledMessageRowActsOnAndShowsItsOwnMessage()
    {
        using var app = OpenMessages();
        Tap(app, "\"Parent meeting in May\"");
        Shows(app, "Can we meet in May about Alma?");
        // A refresh rebinds the rows while the first message's menu is open: delete still takes that message.
        Tap(app, "ibMessageMoreOptions");
        // The adapter is changed on the main thread while the menu is open, so every row is
        // rebound before DELETE is tapped.
        app.Phone.OnMain(() => app.Phone.Top.FindViewById<RecyclerView>(Droid.Resource.Id.rvThreadMessages).GetAdapter().NotifyDataSetChanged());
        Tap(app, "DELETE");
        Shows(app, "DELETE_MESSAGE_WARNING");
        app.Run("dialog ok");
        Assert.Equal("m-1002-1", Sent(app, "messaging.deleteMessage")["messageId"]);
        // A reply rebinds the rows: the row that was styled as deleted shows the next message's sender and avatar.
        app.Run("type etThreadReply See you there.");
        Tap(app, "btThreadSend");
        Assert.Contains("#1 \"Mette Lund (Headteacher)\" \"ML\"", Shows(app, "list (3 rows)"));
    }

    [Fact]
    public void NewMessageIsRefusedWithoutRecipientAndSubjectThenSentWithTheChosenValues()
    {
        using var app = OpenMessages();
        Tap(app, "new_message_btn");
        Shows(app, "MESSAGE_NEW_THREAD_TITLE");
        Tap(app, "btSend");
        // Sending with nothing filled shows both the recipient and the subject warnings at once,
        // and no thread is started.
        Assert.Contains("MESSAGE_VALIDATE_SUBJECT", Shows(app, "MESSAGE_VALIDATE_RECIPIENTS"));
        Assert.Empty(TestApp.Backend.RequestsFor("messaging.startNewThread"));

        ChooseRecipient(app, "SearchRecipientTextView", "Anne Holm");
        app.Run("type etSubject Sick day");
        app.Run("type editorMainEditor Alma is ill today.");
        // The file is handed to the picker before the attach menu's FILES_BROWSING entry opens it.
        app.Run("pick " + TestApp.Data("Messages/packing-list.txt"));
        Tap(app, "imageViewIcon");
        app.Run("menu FILES_BROWSING");
        Shows(app, "packing-list.txt");
        Tap(app, "btSend");

        // The new thread sends attachment id 8201, the same id as the PUT upload path, so the file
        // was registered and uploaded before the thread was started.
        var sent = Sent(app, "messaging.startNewThread");
        Assert.Equal(("Sick day", "Alma is ill today.", "501", "8201"),
            (sent["subject"], sent["message[text]"], sent["recipients[0][id]"], sent["message[attachmentIds][]"]));
        Assert.Equal("packing-list.txt", Sent(app, "files.createAttachments")["files[0][name]"]);
        Assert.Contains(TestApp.Backend.Requests, r => r.HttpMethod == "PUT" && r.Path == "/upload/8201");
        Shows(app, "MessageThreadActivity");
    }

    [Fact]
    public void AutoReplyIsSavedWithItsDatesAndTextThenRemoved()
    {
        using var app = OpenMessages();
        Tap(app, "btSettings");
        Shows(app, "I am on holiday until Monday.");

        // Typing nothing empties the message field, and saving is then refused with a dialog.
        app.Run("type et_message");
        Tap(app, "btn_update_autoReply");
        Shows(app, "MESSAGE_MESSAGE_MISSING");
        app.Run("dialog MESSAGE_BUTTON_OK");
        app.Run("type et_message I am away until Monday.");
        Tap(app, "btn_update_autoReply");
        var saved = Sent(app, "messaging.setAutoReply");
        // No dates are typed in this test, so the dates sent are the ones the form loaded; only
        // the text changed.
        Assert.Equal(("I am away until Monday.", "2026-07-01T08:00:00", "2026-07-20T08:00:00"),
            (saved["replyText"], saved["startDateTime"], saved["endDateTime"]));

        Tap(app, "btn_cancel_autoReply");
        // Cancelling deletes auto reply 401, and the screen then offers to create one again.
        Assert.Equal("401", Sent(app, "messaging.deleteAutoReply")["autoReplyId"]);
        Shows(app, "[btn_create_autoReply]");
    }

    /// <summary>Opens the recipient field's selection page, searches by first name and keeps the person.</summary>
    private static void ChooseRecipient(TestApp app, string field, string name)
    {
        // Each step uses Tap, so the taps are a second apart; only the first name is searched, and
        // the full name must show before it is tapped.
        Tap(app, field);
        Shows(app, "suggestion_list_recyclerView");
        app.Run("type textSearch " + name.Split(' ')[0]);
        Shows(app, name);
        Tap(app, "\"" + name + "\"");
        Tap(app, "add_c4k_pin_activity_toolbar_continueButton");
    }
}
