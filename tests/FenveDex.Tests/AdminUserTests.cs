/*
 * Tests for the admin pages that manage a project's users and their mails. They also cover the XML
 * and QR export, viewer reports and data clearing, admin accounts and fonts, and dynamic-event
 * pushes. Each test drives the site through an admin Browser and verifies rows through site.Db,
 * with site.Update used to put rows into states that no form produces. Users returns a project's
 * users ordered by ProjectUserId, so list positions follow insertion order. Tests that depend on
 * background work, such as SMTP messages or SignalR pushes, poll for up to five seconds before
 * asserting.
 */
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;
using FenveDex.Core.Models;

namespace FenveDex.Tests;

[Collection("site")]
public class AdminUserTests
{
    private readonly Site site;
    public AdminUserTests(Site site) { this.site = site; }

    /// <summary>
    /// Ordering by ProjectUserId makes users[0], users[1] and users[2] match the order in which the
    /// users were added.
    /// </summary>
    private List<ProjectUser> Users(Project project) { using var db = site.Db(); return db.ProjectUsers.AsNoTracking().Where(u => u.ProjectId == project.ProjectId).OrderBy(u => u.ProjectUserId).ToList(); }

    private async Task<HttpResponseMessage> Upload(Browser browser, string url, string csv)
    {
        // Sends the CSV text as a multipart file field named "file" with filename users.csv,
        // posted through the raw HttpClient.
        var form = new MultipartFormDataContent { { new StringContent(csv), "file", "users.csv" } };
        return await browser.Http.PostAsync(url, form);
    }

    [Fact]
    public async Task UsersAreAddedImportedEditedAndRemoved()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.UserAccountsWithIndividualStreams);
        var root = $"/admin/project/{project.ProjectId}/users";
        var form = new Dictionary<string, string> { ["FullName"] = "Ada", ["Email"] = "ada@example.com", ["Password"] = "Ada12345" };
        // A successful add redirects to the project page's users tab; repeating the same email is
        // refused as a duplicate.
        Assert.Equal($"/admin/project/{project.ProjectId}#users-tab", Browser.Location(await admin.Post(root + "/add", form, root + "/add")));
        Assert.Contains("This user already exists on this project", await (await admin.Post(root + "/add", form, root + "/add")).Content.ReadAsStringAsync());

        var imported = await (await Upload(admin, root + "/add-csv", "Name,Email,Password,EmailGreeting\nBob,bob@example.com,Bob12345,Hi Bob\nNobody,not-an-email,,\nCy,cy@example.com,,\n")).Content.ReadAsStringAsync();
        Assert.Contains("<span class=\"users-added\">2</span>", imported);
        Assert.Contains("Line 2", imported);

        var users = Users(project);
        Assert.Equal(new[] { "Ada", "Bob", "Cy" }, users.Select(u => u.FullName));
        Assert.Equal(new[] { 1, 1, 1 }, users.Select(u => u.Server));
        // GPUs are sorted before comparing, so only the set {0, 1, 2} is checked, not which user
        // got which GPU.
        Assert.Equal(new[] { 0, 1, 2 }, users.Select(u => u.GPU).OrderBy(g => g));
        Assert.Contains("Bob", await admin.Text(root));

        var bob = users[1];
        var view = $"{root}/{bob.ProjectUserId}";
        Assert.Contains("data:image/png;base64,", await admin.Text(view));
        // Posts Ada's UserId together with the other fields; the tuple below shows Bob's UserId is
        // unchanged by this.
        await admin.Post(view, new() { ["FullName"] = "Robert", ["Server"] = "1", ["GPU"] = "1", ["UserId"] = users[0].UserId }, view);
        await admin.Get(view + "/toggle-moderator");
        await admin.Post(view + "/toggle-admin", new(), view);
        // Sets an IP lock directly in the database, so clear-ip-lock has something to reset; it is
        // expected to null IPAddress.
        site.Update(db => db.ProjectUsers.Find(bob.ProjectUserId), u => { u.IPAddress = "10.0.0.9"; u.IPAddressLastSetOnLogin = DateTimeOffset.Now; });
        await admin.Get(view + "/clear-ip-lock");
        bob = Users(project)[1];
        Assert.Equal(("Robert", true, true, null, users[1].UserId), (bob.FullName, bob.IsModerator, bob.IsAdmin, bob.IPAddress, bob.UserId));

        // The user CSV includes the password that was supplied for Bob.
        var usersCsv = await admin.Text($"/admin/project/{project.ProjectId}/users/download-csv");
        Assert.Contains("bob@example.com", usersCsv);
        Assert.Contains("Bob12345", usersCsv);
        var passwords = await admin.Text($"/admin/project/{project.ProjectId}/user-csv?reset=false");
        // Cy had no supplied password, so user-csv with reset=false is expected to list a
        // generated 12-character alphanumeric one. Logging in with it redirects to "/".
        var cyPassword = Regex.Match(passwords, "Cy,cy@example.com,([A-Za-z0-9]{12}),").Groups[1].Value;
        Assert.Equal(12, cyPassword.Length);
        Assert.Equal("/", Browser.Location(await site.Browser().Login("cy@example.com", cyPassword)));

        // Removing Ada deletes both her project row and her login account.
        await admin.Get($"{root}/{users[0].ProjectUserId}/remove");
        Assert.Equal(new[] { "Robert", "Cy" }, Users(project).Select(u => u.FullName));
        using (var db = site.Db()) Assert.False(db.Users.Any(u => u.Id == users[0].UserId));

        var testUsers = await admin.Text($"/admin/project/{project.ProjectId}/create-test-users?count=3");
        // The test-user listing must hold exactly three quoted pairs of 12 hex characters joined
        // by a colon.
        Assert.Equal(3, Regex.Matches(testUsers, "\"[0-9a-f]{12}:[0-9a-f]{12}\"").Count);
    }

    [Fact]
    public async Task InvitesAndTestMailsAreSent()
    {
        var admin = await site.Admin();
        // The open time is 20:00 in W. Europe Standard Time. In May that zone is on UTC+2, so the
        // calendar invite must say DTSTART 18:00Z.
        var project = site.Project(StreamType.UserAccounts, p => { p.OpenDate = new DateTime(2030, 5, 1, 20, 0, 0); p.EventDuration = 60; p.TimezoneLocale = "W. Europe Standard Time"; });
        var dora = await site.User(project);
        // reset=true sends one invite containing a newly generated password, which is read from
        // the <strong> element.
        var sent = await admin.Text($"/admin/project/{project.ProjectId}/send-emails?reset=true");
        Assert.Contains("<span class=\"emails-sent\">1</span>", sent);
        var invite = site.Smtp.WaitFor(dora.Email);
        Assert.Contains("event.ics", invite);
        Assert.Contains("DTSTART:20300501T180000Z", invite);
        var password = Regex.Match(invite, "<strong>([A-Za-z0-9]{12})</strong>").Groups[1].Value;
        Assert.Equal("/play/" + project.Key, Browser.Location(await site.Browser().Login(dora.Email, password, "/play/" + project.Key)));

        // The message count taken here lets latest hold only the three mails sent next. The loop
        // waits up to five seconds for them to arrive.
        var count = site.Smtp.Messages.Count;
        Assert.Contains("<span class=\"emails-sent\">1</span>", await admin.Text($"/admin/project/{project.ProjectId}/send-emails-supplied-passwords"));
        Assert.Contains("Test email sent", await admin.Text($"/admin/project/{project.ProjectId}/test-email"));
        Assert.Contains("Sent", await admin.Text("/admin/test-email"));
        for (var i = 0; i < 50 && site.Smtp.Messages.Count < count + 3; i++) Thread.Sleep(100);
        var latest = site.Smtp.Messages.Skip(count).ToList();
        // The supplied-password mail repeats Dora's current password. The project test mail goes
        // to the admin with "dummy-password", and the general test mail goes to the admin as well.
        Assert.Contains(latest, m => m.Contains(dora.Email) && m.Contains(password));
        Assert.Contains(latest, m => m.Contains(Site.AdminEmail) && m.Contains("dummy-password"));
        Assert.Contains(latest, m => m.Contains(Site.AdminEmail) && m.Contains("Test email sent"));
    }

    [Fact]
    public async Task XmlGeneratorZipHasAnXmlPerServerAndThreeQrCodesPerUser()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.UserAccountsWithIndividualStreams);
        var root = $"/admin/project/{project.ProjectId}";
        for (var i = 0; i < 19; i++)
        {
            await admin.Post(root + "/users/add", new() { ["FullName"] = "U" + i, ["Email"] = $"u{i}-{project.Key}@example.com" }, root + "/users/add");
        }
        // With 19 users added, the generator is expected to spread them over two servers.
        Assert.Contains("2 servers", await admin.Text(root + "/xml-generator"));
        var zip = await admin.Post(root + "/xml-generator/zip-file", new(), root + "/xml-generator");
        using var archive = new ZipArchive(await zip.Content.ReadAsStreamAsync());
        var names = archive.Entries.Select(e => e.FullName).ToList();
        Assert.Contains("server1/Server1.xml", names);
        Assert.Contains("server2/Server2.xml", names);
        // 57 PNG entries means three QR images for each of the 19 users.
        Assert.Equal(57, names.Count(n => n.EndsWith(".png")));
        var users = Users(project);
        Assert.All(users, u => Assert.Contains($"server{u.Server}/qr/{u.Key}_720.png", names));
        using var reader = new StreamReader(archive.GetEntry("server2/Server2.xml").Open());
        var xml = reader.ReadToEnd();
        var onServer2 = users.Where(u => u.Server == 2).ToList();
        // Server2.xml must hold three Encode elements per user placed on server 2, and each of
        // those users' keys as a Name.
        Assert.Equal(3 * onServer2.Count, Regex.Matches(xml, "<Encode>").Count);
        Assert.All(onServer2, u => Assert.Contains("<Name>" + u.Key + "</Name>", xml));
    }

    [Fact]
    public async Task ReportsAndClearData()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.Anonymous, p => { p.ChatSetting = ChatSetting.GroupChat; p.NickNameSetting = NickNameSetting.SamePage; });
        var viewer = site.Browser();
        // Two loads from one browser plus one from a second browser give 3 views, of which 2 are
        // unique.
        await viewer.Text("/stream/" + project.Key);
        await viewer.Text("/stream/" + project.Key);
        await site.Browser().Text("/stream/" + project.Key);
        using (var db = site.Db())
        {
            var user = new ProjectUser { ProjectId = project.ProjectId, FullName = "Asker", IsTemporaryUser = true };
            db.ProjectUsers.Add(user);
            db.SaveChanges();
            // One visible question containing an HTML entity and one hidden question, both from a
            // temporary user.
            db.Questions.Add(new Question { ProjectId = project.ProjectId, UserId = user.ProjectUserId, Content = "Q &amp; A?" });
            db.Questions.Add(new Question { ProjectId = project.ProjectId, UserId = user.ProjectUserId, Content = "gone", IsHidden = true });
            db.SaveChanges();
        }
        var root = $"/admin/project/{project.ProjectId}";
        var chat = await admin.Text(root + "/download-chat");
        // The chat export decodes "&amp;" to "&" and marks hidden messages with "(DELETED)".
        Assert.Contains("Asker: Q & A?", chat);
        Assert.Contains("Asker (DELETED): gone", chat);

        var metrics = System.Text.Json.JsonDocument.Parse(await admin.Text(root + "/metrics")).RootElement;
        Assert.Equal(3, metrics.GetProperty("views").GetInt32());
        Assert.Equal(2, metrics.GetProperty("uniqueViews").GetInt32());
        Assert.Equal(50, metrics.GetProperty("nicknameRegistrationsPercentage").GetDouble());
        Assert.Equal(100, metrics.GetProperty("totalQuestionsPercentage").GetDouble());
        var csv = await admin.Text(root + "/download-metrics");
        Assert.StartsWith("Views,UniqueViews,NicknameRegistrations,NicknameRegistrationsPercentage", csv);
        // The first four values match the header: 3 views, 2 unique views, 1 nickname
        // registration, and 50 percent.
        Assert.Contains("3,2,1,50,1,50,2,100", csv);
        Assert.Contains("QuestionTime,Questions", csv);
        // The time-watched export must be a header line plus two data lines.
        Assert.Equal(2 + 1, (await admin.Text(root + "/download-time-watched")).Trim().Split('\n').Length);

        // Mode 1 clears only the messages; mode 2 then also clears the temporary users and the
        // views.
        Assert.Contains("2 messages, 1 temporary users, 3 views", await admin.Text(root + "/clear-data"));
        await admin.Post(root + "/clear-data", new() { ["mode"] = "1" });
        Assert.Contains("0 messages, 1 temporary users, 3 views", await admin.Text(root + "/clear-data"));
        await admin.Post(root + "/clear-data", new() { ["mode"] = "2" });
        Assert.Contains("0 messages, 0 temporary users, 0 views", await admin.Text(root + "/clear-data"));
    }

    [Fact]
    public async Task AdminUsersAndFonts()
    {
        var admin = await site.Admin();
        Assert.Equal("/admin/admin-users", Browser.Location(await admin.Post("/admin/admin-users/add", new() { ["Email"] = "second@example.com", ["Password"] = "Second123" }, "/admin/admin-users/add")));
        var second = site.Browser();
        Assert.Equal("/admin", Browser.Location(await second.Login("second@example.com", "Second123", "/admin")));
        Assert.Contains("second@example.com", await admin.Text("/admin/admin-users"));

        var viewer = await site.User(site.Project(StreamType.UserAccounts));
        // Granting admin to an existing viewer account, by its UserName, with a new password lets
        // that account log in to /admin with the new password.
        await admin.Post("/admin/admin-users/add", new() { ["Email"] = viewer.User.UserName, ["Password"] = "Promoted123" }, "/admin/admin-users/add");
        Assert.Equal("/admin", Browser.Location(await site.Browser().Login(viewer.Email, "Promoted123", "/admin")));

        string secondId;
        using (var db = site.Db()) secondId = db.Users.Single(u => u.UserName == "second@example.com").Id;
        // Admin accounts are removed by their Identity user id.
        await admin.Post("/admin/admin-users/remove/" + secondId, new(), "/admin/admin-users/remove/" + secondId);
        Assert.DoesNotContain("second@example.com", await admin.Text("/admin/admin-users"));

        Assert.Equal("/admin/fonts", Browser.Location(await admin.Post("/admin/fonts/add", new() { ["Name"] = "Serif Test", ["Url"] = "serif.ttf", ["Size"] = "24" }, "/admin/fonts/add")));
        Assert.Contains("Serif Test", await admin.Text("/admin/fonts"));
        int fontId;
        using (var db = site.Db()) fontId = db.Fonts.Single(f => f.Name == "Serif Test").FontId;
        await admin.Post("/admin/fonts/remove/" + fontId, new(), "/admin/fonts/remove/" + fontId);
        Assert.DoesNotContain("Serif Test", await admin.Text("/admin/fonts"));
    }

    [Fact]
    public async Task DynamicEventPagesFollowTheAdminAndLogViewTime()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.Anonymous, p => { p.IsDynamicEvent = true; p.LogViewTime = true; });
        var viewer = site.Browser();
        Assert.Contains("dynamic-event.js", await viewer.Text("/stream/" + project.Key));

        var updates = new List<DynamicEvent>();
        // Subscribes to the dynamic-event hub as an anonymous client. The lock is there because
        // updates arrive on the connection's own threads while the test reads the list.
        await using var hub = new HubConnectionBuilder().WithUrl(site.BaseUrl + "/hubs/dynamic-event").Build();
        hub.On<DynamicEvent>("EventUpdate", e => { lock (updates) updates.Add(e); });
        await hub.StartAsync();
        // JoinEvent returns the current event state, which starts with end-of-event off.
        Assert.False((await hub.InvokeAsync<DynamicEvent>("JoinEvent", project.Key)).IsEndOfEventEnabled);
        var edit = "/admin/project/" + project.ProjectId;
        // Saving the project pushes one EventUpdate carrying the new flag and image; the loop
        // waits up to five seconds for it.
        await admin.Post(edit, new() { ["IsEndOfEventEnabled"] = "true", ["EndOfEventImage"] = "http://images.localhost/end.png" }, edit);
        for (var i = 0; i < 50 && updates.Count == 0; i++) Thread.Sleep(100);
        Assert.True(updates.Single().IsEndOfEventEnabled);
        Assert.Equal("http://images.localhost/end.png", updates.Single().EndOfEventImage);

        // The stream page sets a view cookie named "_v-" plus the project key, and the hub calls
        // identify the view by it.
        var cookie = viewer.Cookies.GetCookies(new Uri(site.BaseUrl))["_v-" + project.Key].Value;
        // Back-dates the view by three minutes. Two UpdateViewTime calls must then leave exactly
        // one TimeLog row, which is exported with the cookie value.
        site.Update(db => db.ProjectViews.Single(v => v.ProjectId == project.ProjectId), v => v.Time = DateTimeOffset.Now.AddMinutes(-3));
        await hub.InvokeAsync("UpdateViewTime", project.Key, "", cookie);
        await hub.InvokeAsync("UpdateViewTime", project.Key, "", cookie);
        using (var db = site.Db()) Assert.Equal(1, db.ProjectViews.Count(v => v.ProjectId == project.ProjectId && v.ViewType == ProjectViewType.TimeLog));
        Assert.Contains($"{cookie},", await admin.Text($"/admin/project/{project.ProjectId}/download-time-watched"));
    }
}
