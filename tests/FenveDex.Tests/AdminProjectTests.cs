/*
 * End-to-end tests of the admin project pages. They drive the running site through an admin
 * Browser taken from the shared Site fixture, then check the outcome in two ways: through rendered
 * pages or redirects, and directly in the database. Requests go out as form posts or JSON, and
 * each test reads either the redirect Location or the response body. Rows are reloaded through
 * Load with a fresh no-tracking context, so assertions see what the server committed. Every test
 * creates its own projects and finds rows by the ids it created, because the fixture and its
 * database are shared with the other classes in the "site" collection.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;

namespace FenveDex.Tests;

/// <summary>
/// Joins the "site" xUnit collection, so the shared Site fixture is injected through the
/// constructor and these tests never run in parallel with other classes in that collection.
/// </summary>
[Collection("site")]
public class AdminProjectTests
{
    private readonly Site site;
    public AdminProjectTests(Site site) { this.site = site; }

    /// <summary>
    /// Eagerly loads the four child collections the tests inspect, using a context that is disposed
    /// before returning. Returns null once the project row is gone, which the final delete check
    /// relies on.
    /// </summary>
    private Project Load(int id) { using var db = site.Db(); return db.Projects.Include(p => p.ProjectContents).Include(p => p.ArtistProfiles).Include(p => p.ProjectInfoSections).Include(p => p.Users).AsNoTracking().FirstOrDefault(p => p.ProjectId == id); }

    /// <summary>
    /// Takes the project id from a redirect such as "/admin/project/42#users-tab". Splitting on '/'
    /// gives "", "admin", "project", "42#users-tab"; index 3, cut at '#', yields 42. A Location of
    /// any other shape throws here.
    /// </summary>
    private static int IdFrom(HttpResponseMessage response) => int.Parse(Browser.Location(response).Split('/')[3].Split('#')[0]);

    [Fact]
    public async Task ProjectsAreAddedCopiedArchivedRestoredAndDeleted()
    {
        var admin = await site.Admin();
        // An empty projectIdToCopy makes this a plain add, and the redirect Location carries the
        // new project's id.
        var added = await admin.Post("/admin/project/add", new() { ["Name"] = "Added project", ["StreamType"] = "UserAccounts", ["DomainId"] = "1", ["ProjectTags"] = "festival", ["projectIdToCopy"] = "" }, "/admin/project/add");
        var project = Load(IdFrom(added));
        // Opacity 100 and the W. Europe timezone are expected as defaults, since neither field is
        // posted.
        Assert.Equal(100, project.XMLEncodingOpacity);
        Assert.Equal("W. Europe Standard Time", project.TimezoneLocale);
        Assert.Contains("festival", await admin.Text("/admin/project/tags"));
        Assert.Contains("Added project", await admin.Text("/admin"));

        // Seeds one row of each child kind directly, so the copy below has something of each kind
        // to duplicate.
        using (var db = site.Db())
        {
            db.ProjectContents.Add(new ProjectContent { ProjectId = project.ProjectId, Name = "Login_Title", Language = "English", Content = "Welcome" });
            db.ArtistProfiles.Add(new ArtistProfile { ProjectId = project.ProjectId, Name = "Band" });
            db.ProjectInfoSections.Add(new ProjectInfoSection { ProjectId = project.ProjectId, Title = "About" });
            db.SaveChanges();
        }
        // The source project is named both in the posted projectToCopyId field and in the
        // projectIdToCopy query of the page URL.
        var copied = await admin.Post("/admin/project/add", new() { ["Name"] = "Copied project", ["StreamType"] = "UserAccounts", ["DomainId"] = "1", ["projectToCopyId"] = project.ProjectId.ToString(), ["projectIdToCopy"] = "" }, "/admin/project/add?projectIdToCopy=" + project.ProjectId);
        var copy = Load(IdFrom(copied));
        // The copy must get its own Key and one child of each kind with the same values.
        Assert.NotEqual(project.Key, copy.Key);
        Assert.Equal("Welcome", copy.ProjectContents.Single().Content);
        Assert.Equal("Band", copy.ArtistProfiles.Single().Name);
        Assert.Equal("About", copy.ProjectInfoSections.Single().Title);
        // The source still has exactly one artist profile, so copying created new rows rather than
        // moving the originals.
        Assert.Single(Load(project.ProjectId).ArtistProfiles);

        var viewer = await site.User(copy);
        // Delete is expected to fail with status 500 while the project is not archived, so the
        // viewer's data survives this attempt.
        Assert.Equal(HttpStatusCode.InternalServerError, (await admin.Post($"/admin/project/{copy.ProjectId}/delete", new(), "/admin")).StatusCode);
        // Archive takes a comma-separated id list: the GET shows a confirmation naming the
        // projects, and the POST archives them all and redirects to /admin.
        var ids = project.ProjectId + "," + copy.ProjectId;
        Assert.Contains("Copied project", await admin.Text($"/admin/project/{ids}/archive"));
        Assert.Equal("/admin", Browser.Location(await admin.Post($"/admin/project/{ids}/archive", new(), $"/admin/project/{ids}/archive")));
        var archived = Load(copy.ProjectId);
        Assert.True(archived.IsArchived);
        // After archiving, the project's user row keeps the email viewer.Key + "@example.com",
        // while the next line shows the login account itself is removed.
        Assert.Equal(viewer.Key + "@example.com", archived.Users.Single().Email);
        using (var db = site.Db()) Assert.False(db.Users.Any(u => u.Id == viewer.UserId));
        Assert.Contains("Copied project", await admin.Text("/admin?showArchived=true"));

        // Delete accepts only POST: a GET answers 405 and the project row stays.
        Assert.Equal(HttpStatusCode.MethodNotAllowed, (await admin.Get($"/admin/project/{copy.ProjectId}/delete")).StatusCode);
        Assert.NotNull(Load(copy.ProjectId));
        await admin.Post($"/admin/project/{project.ProjectId}/restore", new(), "/admin?showArchived=true");
        Assert.False(Load(project.ProjectId).IsArchived);
        // Once archived, the copy can be deleted, and the redirect returns to the archived list.
        Assert.Equal("/admin?showArchived=true", Browser.Location(await admin.Post($"/admin/project/{copy.ProjectId}/delete", new(), "/admin?showArchived=true")));
        Assert.Null(Load(copy.ProjectId));
    }

    [Fact]
    public async Task DefaultSettingsAreSaved()
    {
        var admin = await site.Admin();
        // Every default-setting field is posted, but only EventDuration is checked afterwards: in
        // the re-rendered input and in the DefaultSettings table, which Single expects to hold
        // exactly one row.
        var fields = new Dictionary<string, string> { ["DefaultSettingId"] = "1", ["GPUSetting"] = "2,6,6,4", ["XMLEncodingOpacity"] = "100", ["XMLEncodingLocationAlignH"] = "hcenter", ["XMLEncodingLocationAlignV"] = "vcenter", ["QRPixels480"] = "3", ["QRPixels720"] = "6", ["QRPixels1080"] = "10", ["IPAddressUserLockDurationInMinutes"] = "120", ["EventDuration"] = "95" };
        var saved = await (await admin.Post("/admin/settings", fields, "/admin/settings")).Content.ReadAsStringAsync();
        Assert.Contains("Settings updated", saved);
        Assert.Contains("value=\"95\"", await admin.Text("/admin/settings"));
        using var db = site.Db();
        Assert.Equal(95, db.DefaultSettings.Single().EventDuration);
    }

    [Fact]
    public async Task ProjectEditSavesAndGuardsAccess()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.UserAccounts);
        var edit = "/admin/project/" + project.ProjectId;
        var saved = await admin.Post(edit, new() { ["Name"] = "Renamed", ["EventDuration"] = "45", ["ChatSetting"] = "GroupChat" }, edit);
        Assert.Contains("Project updated", await saved.Content.ReadAsStringAsync());
        var loaded = Load(project.ProjectId);
        // Name, duration and chat setting are compared as one tuple, so a mismatch reports all
        // three values at once.
        Assert.Equal(("Renamed", 45, ChatSetting.GroupChat), (loaded.Name, loaded.EventDuration.Value, loaded.ChatSetting));

        // Auto-logout needs IsDynamicEvent; the refused save shows an error and leaves
        // UserLockType at IPAddressLock.
        var refused = await admin.Post(edit, new() { ["UserLockType"] = "DynamicEventAutoLogout", ["IsDynamicEvent"] = "false" }, edit);
        Assert.Contains("Cannot use auto-logout unless Dynamic event is enabled", await refused.Content.ReadAsStringAsync());
        Assert.Equal(UserLockType.IPAddressLock, Load(project.ProjectId).UserLockType);

        var projectAdmin = await site.User(project);
        var userView = $"/admin/project/{project.ProjectId}/users/{projectAdmin.ProjectUserId}";
        // Toggling admin makes this project user an admin of this project only. The signed-in
        // browser can then open this project's edit page, but another project's page redirects to
        // /admin/no-access.
        await admin.Post(userView + "/toggle-admin", new(), userView);
        var browser = await site.SignedIn(projectAdmin);
        Assert.Contains("Renamed", await browser.Text(edit));
        Assert.Equal("/admin/no-access", Browser.Location(await browser.Get("/admin/project/" + site.Project(StreamType.UserAccounts).ProjectId)));

        // Another project's artist info sections are out of reach through this project's routes.
        var other = new ArtistProfile { ProjectId = site.Project(StreamType.Anonymous).ProjectId, Name = "Other band", ArtistProfileInfoSections = new List<ArtistProfileInfoSection> { new() { Title = "Theirs" } } };
        // SaveChanges fills in the generated ids that the foreign route and section id below are
        // built from.
        using (var db = site.Db()) { db.ArtistProfiles.Add(other); db.SaveChanges(); }
        var foreign = $"{edit}/artist-profile/{other.ArtistProfileId}/info-section";
        var section = other.ArtistProfileInfoSections.Single().ArtistProfileInfoSectionId;
        // The project admin tries add, edit and remove against the foreign profile through their
        // own project's path. Responses are ignored; only the database state afterwards is
        // checked.
        await browser.Post(foreign + "/add", new() { ["Title"] = "Mine" });
        await browser.Post($"{foreign}/{section}", new() { ["Title"] = "Changed" });
        await browser.Get($"{foreign}/{section}/remove");
        // Single also proves that no "Mine" section was added, and the title shows the existing
        // section was neither changed nor removed.
        using (var db = site.Db()) Assert.Equal("Theirs", db.ArtistProfileInfoSection.Single(s => s.ArtistProfileId == other.ArtistProfileId).Title);
    }

    [Fact]
    public async Task CustomStringsAndLanguagesReachTheViewerPage()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.Anonymous);
        // The contents endpoint takes JSON fields name, language and content, and answers with a
        // JSON object whose success property must be true.
        var saved = await admin.Http.PostAsJsonAsync($"/project/{project.ProjectId}/contents/add", new { name = "Watch_Stream_Will_Begin", language = "English", content = "Doors open soon" });
        Assert.True(JsonDocument.Parse(await saved.Content.ReadAsStringAsync()).RootElement.GetProperty("success").GetBoolean());
        Assert.Contains("Doors open soon", await site.Browser().Text("/stream/" + project.Key));
        await admin.Http.PostAsJsonAsync($"/project/{project.ProjectId}/contents/add", new { name = "Login_Title", language = "English", content = "Members only" });
        // Login_Title appears when returnUrl points at the project's stream or at its admin page
        // with an encoded query. A non-numeric project id in returnUrl still renders the login
        // form.
        Assert.Contains("Members only", await site.Browser().Text("/login?returnUrl=%2Fstream%2F" + project.Key));
        Assert.Contains("Members only", await site.Browser().Text($"/login?returnUrl=%2Fadmin%2Fproject%2F{project.ProjectId}%3Ftab%3Dusers"));
        Assert.Contains("<form", await site.Browser().Text("/login?returnUrl=%2Fadmin%2Fproject%2Fabc"));

        var contentId = Load(project.ProjectId).ProjectContents.Single(c => c.Name == "Watch_Stream_Will_Begin").ProjectContentId;
        // Removing the custom string drops it from the response, and the stream page falls back to
        // the built-in "Stream will begin when the timer ends" text.
        Assert.DoesNotContain("Doors open soon", await (await admin.Post($"/project/{project.ProjectId}/contents/{contentId}/remove", new())).Content.ReadAsStringAsync());
        Assert.Contains("Stream will begin when the timer ends", await site.Browser().Text("/stream/" + project.Key));

        // addedLanguages is a comma list; each added language shows up as a language= link on the
        // stream page.
        await admin.Post($"/admin/project/{project.ProjectId}/languages/add", new() { ["addedLanguages"] = "German,French" });
        Assert.Contains("language=German", await site.Browser().Text("/stream/" + project.Key));
        await admin.Http.PostAsJsonAsync($"/project/{project.ProjectId}/contents/add", new { name = "Watch_Stream_Will_Begin", language = "German", content = "Bald geht es los" });
        var german = site.Browser();
        // /language redirects to returnUrl. The same Browser, keeping its cookies, then gets the
        // German text.
        Assert.Equal("/stream/" + project.Key, Browser.Location(await german.Get("/language?language=German&returnUrl=/stream/" + project.Key)));
        Assert.Contains("Bald geht es los", await german.Text("/stream/" + project.Key));
        // The same route with removedLanguages drops only German, and French stays linked.
        await admin.Post($"/admin/project/{project.ProjectId}/languages/add", new() { ["removedLanguages"] = "German" });
        var page = await site.Browser().Text("/stream/" + project.Key);
        Assert.DoesNotContain("language=German", page);
        Assert.Contains("language=French", page);
    }

    [Fact]
    public async Task ArtistProfilesAndInfoSectionsAreKept()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.Anonymous, p => p.IsTALRERIOProject = true);
        var root = "/admin/project/" + project.ProjectId;
        // An add without Name is refused, and the returned page mentions the Name field.
        Assert.Contains("Name", await (await admin.Post(root + "/artist-profile/add", new() { ["Description"] = "no name" })).Content.ReadAsStringAsync());
        var added = await admin.Post(root + "/artist-profile/add", new() { ["Name"] = "The Band", ["Hashtags"] = "rock live" });
        // The add redirect's Location is the new artist's edit page, reused below as the prefix
        // for its info-section routes.
        var artist = Browser.Location(added);
        foreach (var form in new[] { root + "/artist-profile/add", root + "/info-section/add", artist + "/info-section/add", artist })
        {
            Assert.Contains("<form method=\"post\"", await admin.Text(form));
        }
        Assert.Contains("Profile updated", await (await admin.Post(artist, new() { ["Name"] = "The Band Renamed" })).Content.ReadAsStringAsync());

        // A non-numeric OrderBy is refused, with the field named in the response.
        Assert.Contains("OrderBy", await (await admin.Post(root + "/info-section/add", new() { ["Title"] = "Bad", ["OrderBy"] = "x" })).Content.ReadAsStringAsync());
        await admin.Post(root + "/info-section/add", new() { ["Title"] = "Programme", ["Content"] = "Part one", ["OrderBy"] = "1" });
        await admin.Post(artist + "/info-section/add", new() { ["Title"] = "Members", ["Content"] = "Four", ["OrderBy"] = "1" });
        var page = await site.Browser().Text("/stream/" + project.Key);
        Assert.Contains("The Band Renamed", page);
        Assert.Contains("Programme", page);
        // Hashtags posted as "rock live" are rendered as "#rock #live".
        Assert.Contains("#rock #live", page);

        int sectionId, artistSectionId;
        // The section ids come from the database, because the add routes are not read for them.
        using (var db = site.Db())
        {
            sectionId = db.ProjectInfoSections.Single(s => s.ProjectId == project.ProjectId).ProjectInfoSectionId;
            artistSectionId = db.ArtistProfileInfoSection.Single(s => s.ArtistProfile.ProjectId == project.ProjectId).ArtistProfileInfoSectionId;
        }
        await admin.Post($"{root}/info-section/{sectionId}", new() { ["Title"] = "Programme 2" });
        await admin.Post($"{artist}/info-section/{artistSectionId}", new() { ["Title"] = "Members 2" });
        using (var db = site.Db())
        {
            Assert.Equal("Programme 2", db.ProjectInfoSections.Find(sectionId).Title);
            Assert.Equal("Members 2", db.ArtistProfileInfoSection.Find(artistSectionId).Title);
        }
        // Removal uses GET for the artist section, the project section and then the profile;
        // afterwards the project must have no profiles or sections left.
        await admin.Get($"{artist}/info-section/{artistSectionId}/remove");
        await admin.Get($"{root}/info-section/{sectionId}/remove");
        await admin.Get(artist + "/remove");
        var emptied = Load(project.ProjectId);
        Assert.Empty(emptied.ArtistProfiles);
        Assert.Empty(emptied.ProjectInfoSections);
    }
}
