using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using FenveDex.Core;
using FenveDex.Web;

namespace FenveDex.Tests;

[Collection("site")]
public class ViewerTests
{
    private readonly Site site;
    public ViewerTests(Site site) { this.site = site; }

    private int Views(Project project) { using var db = site.Db(); return db.ProjectViews.Count(v => v.ProjectId == project.ProjectId); }

    [Fact]
    public async Task PlayShowsTheSharedStreamToItsViewers()
    {
        var project = site.Project(StreamType.UserAccounts, p => p.AnonymousStreamUrl = "http://stream.localhost/shared.m3u8");
        var unseen = site.Project(StreamType.UserAccounts, p => p.AnonymousStreamUrl = "http://stream.localhost/unseen.m3u8");
        Assert.Contains("http://stream.localhost/unseen.m3u8", await (await site.Admin()).Text("/play/" + unseen.Key));
        var viewer = await site.User(project);
        var browser = await site.SignedIn(viewer, "/play/" + project.Key);
        var page = await browser.Text("/play/" + project.Key);
        Assert.Contains("video-wrapper", page);
        Assert.Contains("http://stream.localhost/shared.m3u8", page);
        Assert.Equal(1, Views(project));

        var outsider = await site.SignedIn(await site.User(site.Project(StreamType.UserAccounts)));
        var refused = await outsider.Get("/play/" + project.Key);
        Assert.EndsWith("/play/" + project.Key, Browser.Location(refused));
        Assert.StartsWith(site.BaseUrl + "/login", Browser.Location(await outsider.Get("/play/" + project.Key)));

        site.Update(db => db.ProjectUsers.Find(viewer.ProjectUserId), u => u.IPAddress = "10.9.8.7");
        site.Update(db => db.Projects.Find(project.ProjectId), p => p.UserLockType = UserLockType.IPAddressLock);
        Assert.Contains("This account is already logged into another device.", await browser.Text("/play/" + project.Key));

        site.Update(db => db.Projects.Find(project.ProjectId), p => p.IsArchived = true);
        Assert.Equal("/closed-project", Browser.Location(await browser.Get("/play/" + project.Key)));
    }

    [Fact]
    public async Task WatchShowsTheViewersOwnStream()
    {
        var project = site.Project(StreamType.UserAccountsWithIndividualStreams);
        var viewer = await site.User(project);
        site.Update(db => db.ProjectUsers.Find(viewer.ProjectUserId), u => u.Server = 2);
        var browser = await site.SignedIn(viewer, "/watch/" + viewer.Key);
        Assert.Contains($"http://stream2.localhost/live/{project.Key}_{viewer.Key}/playlist.m3u8", await browser.Text("/watch/" + viewer.Key));

        var other = await site.SignedIn(await site.User(project));
        Assert.EndsWith("/watch/" + viewer.Key, Browser.Location(await other.Get("/watch/" + viewer.Key)));
        Assert.EndsWith("/watch/000000000000", Browser.Location(await browser.Get("/watch/000000000000")));
    }

    [Fact]
    public async Task StreamAsksForThePassword()
    {
        var project = site.Project(StreamType.Anonymous, p => p.AnonymousPassword = "secret");
        var browser = site.Browser();
        Assert.Equal("/enter/" + project.Key, Browser.Location(await browser.Get("/stream/" + project.Key)));
        var wrong = await browser.Post("/enter/" + project.Key, new() { ["Password"] = "nope" });
        Assert.Contains("Sorry, your login ID or password is incorrect.", await wrong.Content.ReadAsStringAsync());
        Assert.Equal("/stream/" + project.Key, Browser.Location(await browser.Post("/enter/" + project.Key, new() { ["Password"] = "secret" })));
        Assert.Contains("video-wrapper", await browser.Text("/stream/" + project.Key));
        Assert.Equal(1, Views(project));
    }

    [Fact]
    public async Task StreamWithChatAsksForANickname()
    {
        var project = site.Project(StreamType.Anonymous, p => { p.ChatSetting = ChatSetting.GroupChat; p.NickNameSetting = NickNameSetting.Default; });
        using (var db = site.Db())
        {
            db.ProjectUsers.Add(new ProjectUser { ProjectId = project.ProjectId, FullName = "taken", IPAddress = "10.1.1.1" });
            db.SaveChanges();
        }
        var browser = site.Browser();
        Assert.Equal("/choose-nickname/" + project.Key, Browser.Location(await browser.Get("/stream/" + project.Key)));
        var taken = await browser.Post("/choose-nickname/" + project.Key, new() { ["Name"] = "taken" });
        Assert.Contains("That nickname is being used", await taken.Content.ReadAsStringAsync());
        Assert.Equal("/stream/" + project.Key, Browser.Location(await browser.Post("/choose-nickname/" + project.Key, new() { ["Name"] = " fresh " })));
        Assert.Contains("group-chat", await browser.Text("/stream/" + project.Key));
        using (var db = site.Db()) Assert.True(db.ProjectUsers.Any(u => u.ProjectId == project.ProjectId && u.FullName == "fresh"));

        var picked = await site.Browser().Http.PostAsJsonAsync("/pick-nickname/" + project.Key, new { name = "ajax" });
        var json = JsonDocument.Parse(await picked.Content.ReadAsStringAsync()).RootElement;
        Assert.Equal(12, json.GetProperty("chatKey").GetString().Length);
        Assert.Equal(JsonValueKind.Array, json.GetProperty("chat").ValueKind);
        var refused = await site.Browser().Http.PostAsJsonAsync("/pick-nickname/" + project.Key, new { name = "taken" });
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

        site.Update(db => db.Projects.Find(project.ProjectId), p => p.AnonymousPassword = "secret");
        var outsider = site.Browser();
        Assert.Equal(HttpStatusCode.BadRequest, (await outsider.Http.PostAsJsonAsync("/pick-nickname/" + project.Key, new { name = "outsider" })).StatusCode);
        Assert.Equal("/choose-nickname/" + project.Key, Browser.Location(await outsider.Get("/stream/" + project.Key)));
        await outsider.Post("/enter/" + project.Key, new() { ["Password"] = "secret" });
        Assert.Equal(HttpStatusCode.OK, (await outsider.Http.PostAsJsonAsync("/pick-nickname/" + project.Key, new { name = "outsider" })).StatusCode);
    }

    [Fact]
    public async Task EventBriteStreamChecksTheTicket()
    {
        var project = site.Project(StreamType.EventBrite);
        using (var db = site.Db())
        {
            db.ProjectAttendee.Add(new ProjectAttendee { ProjectId = project.ProjectId, Email = "fan@example.com", OrderId = "111", EventBriteId = "1", EventId = "9" });
            db.SaveChanges();
        }
        var browser = site.Browser();
        Assert.Equal("/check-ticket/" + project.Key, Browser.Location(await browser.Get("/stream/" + project.Key)));
        var unknown = await browser.Post("/check-ticket/" + project.Key, new() { ["Email"] = "fan@example.com", ["OrderId"] = "222" });
        Assert.Contains("recognize that email address and order number", WebUtility.HtmlDecode(await unknown.Content.ReadAsStringAsync()));
        Assert.Equal("/stream/" + project.Key, Browser.Location(await browser.Post("/check-ticket/" + project.Key, new() { ["Email"] = "fan@example.com", ["OrderId"] = "111" })));
        Assert.Contains("video-wrapper", await browser.Text("/stream/" + project.Key));

        site.Update(db => db.ProjectAttendee.Single(a => a.ProjectId == project.ProjectId), a => a.IPAddress = "10.2.2.2");
        var inUse = await site.Browser().Post("/check-ticket/" + project.Key, new() { ["Email"] = "fan@example.com", ["OrderId"] = "111" });
        Assert.Contains("This ticket has already been used", await inUse.Content.ReadAsStringAsync());
        Assert.Equal("/check-ticket/" + project.Key, Browser.Location(await browser.Get("/stream/" + project.Key)));

        site.Update(db => db.Projects.Find(project.ProjectId), p => p.UserLockType = UserLockType.DynamicEventAutoLogout);
        site.Host.Services.GetRequiredService<IProjectCache>().Reset(project.Key);
        Assert.Equal("/stream/" + project.Key, Browser.Location(await site.Browser().Post("/check-ticket/" + project.Key, new() { ["Email"] = "fan@example.com", ["OrderId"] = "111" })));
    }
}
