/*
 * Drives the signed-in app through the contacts list and the groups tab with scripted taps. Each
 * test checks both the screen text that Run returns and the requests the backend recorded. Each
 * test starts its own app from the community data and disposes it through using. Checks on
 * requests read Last(), so they see the newest call after the earlier loads.
 */
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.ContactsList;
using TellaRa.Droid.Activities.ContactsList.OverView;
using TellaRa.Tests.App;

namespace TellaRa.Tests.Community;

/// <summary>The contacts tab (list, sort, filter, group, a contact's phone and mail) and the groups tab.</summary>
public class ContactsAndGroupsTests
{
    [Fact]
    public void TheContactListShowsTheChosenGroupSortedByNameAndAsksAgainWhenSortedFilteredOrAnotherGroupIsChosen()
    {
        using var app = TestApp.Start("Community/community.json").SignIn();
        var list = app.Run("tap Contacts");
        // The group button shows 3.A as the group chosen on opening.
        Assert.Contains("[bt_group]* \"3.A\"", list);
        // Order is checked by position in the screen text: Asta Berg, then Karl Hansen, then Mads
        // Dahl, which is sorted by name.
        Assert.True(list.IndexOf("Asta Berg") < list.IndexOf("Karl Hansen") && list.IndexOf("Karl Hansen") < list.IndexOf("Mads Dahl"));

        app.Run("tap bt_filter");
        // Choosing the birthday sort must send a new list request with field=birthday, and in this
        // data Mads Dahl then comes before Karl Hansen.
        app.Run("tap CONTACT_LIST_SORT_BIRTHDAY");
        var byBirthday = app.Run("wait 1000");
        Assert.Equal("birthday", TestApp.Backend.RequestsFor("profiles.getContactList").Last()["field"]);
        Assert.True(byBirthday.IndexOf("Mads Dahl") < byBirthday.IndexOf("Karl Hansen"));

        // Gives the birthday reload time before the panel is opened again.
        app.Run("wait 1000");
        app.Run("tap bt_filter");
        // The employee filter goes out as filter=employee, and the list then holds Lise Lærer but
        // no longer Karl Hansen.
        app.Run("tap CONTACT_LIST_FILTER_EMPLOYEE");
        var employees = app.Run("wait 1000");
        Assert.Equal("employee", TestApp.Backend.RequestsFor("profiles.getContactList").Last()["filter"]);
        Assert.Contains("\"Lise Lærer", employees);
        Assert.DoesNotContain("Karl Hansen", employees);

        app.Run("wait 1000");
        app.Run("tap bt_group");
        // A child's section starts at the edge and its groups are indented one step under it.
        var left = app.Phone.OnMain(() => TestApp.Views(app.Phone.Top.Window.DecorView).Where(v => v.Id == Droid.Resource.Id.tv_filter_text).ToDictionary(v => ((TextView)v).Text, v => v.Left));
        // ToDictionary throws if two filter rows share a text, so every row name must be unique on
        // screen. On failure the message lists each row with its left edge.
        Assert.True(left["Alma"] == 0 && left["3.A"] > 0, string.Join(", ", left));
        // Picking 1.B asks for the list again by group id 302, and its member Olga Nielsen shows.
        app.Run("tap \"1.B\"");
        var otherGroup = app.Run("wait 1000");
        Assert.Equal("302", TestApp.Backend.RequestsFor("profiles.getContactList").Last()["groupId"]);
        Assert.Contains("Olga Nielsen", otherGroup);
    }

    [Fact]
    public void ASortPanelThatAndroidBringsBackByItsTypeMakesWayAndTheListStillSorts()
    {
        using var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("tap Contacts");
        // Android recreates a fragment from its type name alone, e.g. after the dark mode changed.
        app.Phone.OnMain(() => ((FragmentActivity)app.Phone.Top).SupportFragmentManager.Fragments.OfType<ContactListOverviewFragment>().Single()
            .ChildFragmentManager.BeginTransaction().Add(Droid.Resource.Id.ll_sort_and_filter,
                Fragment.Instantiate(app.Phone.Top, typeof(ContactListOverviewSortingAndFilteringFragment).AssemblyQualifiedName)).Commit());

        // The sort is driven through the panel only after the added one was committed.
        app.Run("tap bt_filter");
        app.Run("tap CONTACT_LIST_SORT_BIRTHDAY");
        app.Run("wait 1000");
        Assert.Equal("birthday", TestApp.Backend.RequestsFor("profiles.getContactList").Last()["field"]);
    }

    [Fact]
    public void ALetterTouchedInTheFastScrollBarIsTheOneShownSelected()
    {
        // Loads the community data as JSON so that extra contacts can be added to the contact list
        // reply.
        var data = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(TestApp.Data("Community/community.json")));
        var contacts = (Newtonsoft.Json.Linq.JArray)data["methods"]["profiles.getContactList"];
        // More than ten contacts sorted by name bring the letter bar: A to K and M.
        foreach (var letter in "BCDEFGHIJ")
        {
            // DeepClone copies every other field of the first contact, so only the names differ
            // and the original entry stays untouched.
            var contact = contacts[0].DeepClone();
            // Each clone gets the same first and full name, e.g. B gives Bente, so nine new
            // letters B to J join the list.
            contact["firstName"] = contact["fullName"] = letter + "ente";
            contacts.Add(contact);
        }
        // A separate run file leaves the shared community data unchanged for the other tests.
        File.WriteAllText(TestApp.Data("Community/community.letters.run.json"), data.ToString());
        using var app = TestApp.Start("Community/community.letters.run.json").SignIn();
        app.Run("tap Contacts");
        // The tap on index 2 of the letter bar, which starts at A, must select C.
        app.Run("tap tvChar#2");
        var selected = app.Phone.OnMain(() => TestApp.Views(app.Phone.Top.Window.DecorView).OfType<TextView>()
            .Where(v => v.Id == Droid.Resource.Id.tvChar && v.Selected).Select(v => v.Text).ToList());
        // Assert.Single fails if the touched letter left another letter selected too.
        Assert.Equal("C", Assert.Single(selected));
    }

    [Fact]
    public void AContactsPhoneAndMailLeaveTheAppAsIntents()
    {
        using var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("tap Contacts");
        // Opening the contact's row leads to MasterDataActivity, whose phone and mail fields are
        // then tapped.
        app.Run("tap \"Karl Hansen ( - Nordby Skole) (3.A)\"");
        Assert.Equal("MasterDataActivity", app.Top);

        app.Run("tap mobilePhone");
        // The call entry of the phone menu must leave the app as a DIAL intent with the tel:
        // number.
        Assert.Contains("left the app: android.intent.action.DIAL tel:11223344", app.Run("menu \"SPECIAL_TEXT_CALL 11223344\""));
        app.Run("tap email");
        app.Run("menu \"SPECIAL_TEXT_SEND_EMAIL karl@example.org\"");
        // The mail entry leaves through a chooser intent, found among the intents recorded in
        // ActivityStack.Sent.
        Assert.Contains(ActivityStack.Sent, intent => intent.Action == "android.intent.action.CHOOSER");
    }

    [Fact]
    public void TheGroupsTabListsTheGroupsAndAGroupOpensWithItsMembers()
    {
        using var app = TestApp.Start("Community/community.json").SignIn();
        app.Run("tap MENU");
        var groups = app.Run("tap GROUPS_LABEL");
        Assert.Contains("\"3.A\"", groups);
        Assert.Contains("\"1.B\"", groups);

        // The first row opens GroupMembershipActivity for group 301, whose members include Karl
        // Hansen and an EMPLOYEE role.
        var members = app.Run("row recycler_view 0");
        Assert.Equal("GroupMembershipActivity", app.Top);
        Assert.Equal("301", TestApp.Backend.RequestsFor("groups.getMembershipsLight").Last()["groupId"]);
        Assert.Contains("\"Karl Hansen\"", members);
        Assert.Contains("\"EMPLOYEE\"", members);
    }
}
