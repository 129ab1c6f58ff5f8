/*
 * Tests the question and chat hub end to end using SignalR clients. A Client records every pushed
 * message and removal. Viewers are temporary ProjectUsers inserted directly and identified by
 * their ChatKey. Moderators are signed-in users whose browser cookies are handed to their hub
 * connection. Eventually polls for pushes that arrive asynchronously.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using FenveDex.Core;

namespace FenveDex.Tests;

[Collection("site")]
public class ChatTests
{
    private readonly Site site;
    public ChatTests(Site site) { this.site = site; }

    /// <summary>Test helper: a hub connection that records what it receives.</summary>
    private sealed class Client : IAsyncDisposable
    {
        public HubConnection Hub;
        /// <summary>
        /// Concurrent queues, because hub handlers enqueue on the connection's threads while the
        /// test reads.
        /// </summary>
        public ConcurrentQueue<JsonElement> Messages = new();
        public ConcurrentQueue<int[]> Removed = new();

        public static async Task<Client> Connect(Site site, Browser browser = null)
        {
            var client = new Client();
            // Browser cookies are copied only when a browser is given; otherwise the connection is
            // anonymous.
            client.Hub = new HubConnectionBuilder().WithUrl(site.BaseUrl + "/hubs/question", o => { if (browser != null) o.Cookies = browser.Cookies; }).Build();
            client.Hub.On<JsonElement>("MessageReceived", m => client.Messages.Enqueue(m));
            client.Hub.On<int[]>("RemoveMessages", ids => client.Removed.Enqueue(ids));
            await client.Hub.StartAsync();
            return client;
        }

        public async Task<JsonElement> Join(Project project, string chatKey) => await Hub.InvokeAsync<JsonElement>("JoinRoom", project.Key, chatKey);
        /// <summary>
        /// Hub argument order is project key, chat key, reply target, then text.
        /// </summary>
        public async Task<JsonElement> Send(Project project, string chatKey, string text, int? responseTo = null) => await Hub.InvokeAsync<JsonElement>("SendMessage", project.Key, chatKey, responseTo, text);
        /// <summary>
        /// Compares against the content as pushed, which is HTML-encoded by the server.
        /// </summary>
        public bool Got(string text) => Messages.Any(m => m.GetProperty("content").GetString() == text);
        public ValueTask DisposeAsync() => Hub.DisposeAsync();
    }

    private static void Eventually(Func<bool> condition)
    {
        // Up to 50 checks 100 ms apart, about five seconds, then one final assert so a timeout
        // fails the test.
        for (var i = 0; i < 50 && !condition(); i++) Thread.Sleep(100);
        Assert.True(condition());
    }

    private ProjectUser Viewer(Project project, string name)
    {
        using var db = site.Db();
        // Creates a temporary viewer straight in the database; the saved entity supplies the
        // ChatKey and Key the tests use.
        var user = new ProjectUser { ProjectId = project.ProjectId, FullName = name, IsTemporaryUser = true };
        db.ProjectUsers.Add(user);
        db.SaveChanges();
        return user;
    }

    private async Task<(ProjectUser, Browser)> Moderator(Project project)
    {
        var moderator = await site.User(project);
        return (moderator, await site.SignedIn(moderator));
    }

    /// <summary>
    /// The reply to SendMessage carries the stored message's id as questionId.
    /// </summary>
    private int QuestionId(JsonElement sent) => sent.GetProperty("questionId").GetInt32();

    [Fact]
    public async Task PrivateChatReachesModeratorsAndAnswersReachTheAsker()
    {
        var project = site.Project(StreamType.Anonymous, p => p.ChatSetting = ChatSetting.PrivateChat);
        var (moderator, browser) = await Moderator(project);
        var asker = Viewer(project, "asker");
        var other = Viewer(project, "other");
        await using var mod = await Client.Connect(site, browser);
        await using var a = await Client.Connect(site);
        await using var o = await Client.Connect(site);
        Assert.Equal("success", (await mod.Join(project, moderator.ChatKey)).GetProperty("success").GetString());
        await a.Join(project, asker.ChatKey);
        await o.Join(project, other.ChatKey);

        var question = await a.Send(project, asker.ChatKey, "When <does> it start?");
        // In private chat the moderator receives the question HTML-encoded.
        Eventually(() => mod.Got("When &lt;does&gt; it start?"));
        var answer = await mod.Send(project, moderator.ChatKey, "At eight", QuestionId(question));
        Eventually(() => a.Got("At eight"));
        // Waits before the negative checks. The other viewer must receive nothing, and the asker
        // gets only the answer, not their own question.
        await Task.Delay(300);
        Assert.Empty(o.Messages);
        Assert.False(a.Got("When &lt;does&gt; it start?"));
        using var db = site.Db();
        // The stored answer points back at the question through ResponseToId.
        Assert.Equal(QuestionId(question), db.Questions.Single(q => q.Content == "At eight").ResponseToId);

        var page = await browser.Text("/moderator/" + project.Key);
        Assert.Contains("user-thread", page);
        Assert.Contains("asker", page);

        await mod.Hub.InvokeAsync<JsonElement>("SendRemoveMessage", project.Key, moderator.ChatKey, QuestionId(question));
        // Removing a question also removes its answer: one RemoveMessages push carries both ids.
        Eventually(() => mod.Removed.Any(ids => ids.Contains(QuestionId(question)) && ids.Contains(QuestionId(answer))));
    }

    [Fact]
    public async Task GroupChatModerationRemovesMutesAndErases()
    {
        var project = site.Project(StreamType.Anonymous, p => p.ChatSetting = ChatSetting.GroupChat);
        // A child room linked through ParentProjectId, which the parent's moderator page must link
        // to.
        var room = site.Project(StreamType.Anonymous, p => { p.ChatSetting = ChatSetting.GroupChat; p.ParentProjectId = project.ProjectId; });
        var (moderator, browser) = await Moderator(project);
        var talker = Viewer(project, "talker");
        var listener = Viewer(project, "listener");
        await using var mod = await Client.Connect(site, browser);
        await using var t = await Client.Connect(site);
        await using var l = await Client.Connect(site);
        await mod.Join(project, moderator.ChatKey);
        await t.Join(project, talker.ChatKey);
        await l.Join(project, listener.ChatKey);

        var hello = await t.Send(project, talker.ChatKey, "hello all");
        Eventually(() => l.Got("hello all") && mod.Got("hello all") && t.Got("hello all"));
        // A whitespace-only message is rejected with a null reply.
        Assert.Equal(JsonValueKind.Null, (await t.Hub.InvokeAsync<JsonElement>("SendMessage", project.Key, talker.ChatKey, null, "  ")).ValueKind);

        var page = await browser.Text("/moderator/" + project.Key);
        Assert.Contains("hello all", page);
        Assert.Contains("/moderator/" + room.Key, page);

        await mod.Hub.InvokeAsync<JsonElement>("SendRemoveMessage", project.Key, moderator.ChatKey, QuestionId(hello));
        Eventually(() => l.Removed.Any(ids => ids.Contains(QuestionId(hello))));
        // Removal hides the message in the database rather than deleting it.
        using (var db = site.Db()) Assert.True(db.Questions.Find(QuestionId(hello)).IsHidden);

        // While the talker is muted, new messages are still saved but hidden. Unmuting lets
        // messages reach the listener again.
        await mod.Hub.InvokeAsync<JsonElement>("MuteUser", project.Key, talker.Key);
        var muted = await t.Send(project, talker.ChatKey, "muted words");
        using (var db = site.Db()) Assert.True(db.Questions.Find(QuestionId(muted)).IsHidden);
        await mod.Hub.InvokeAsync<JsonElement>("UnMuteUser", project.Key, talker.Key);
        var back = await t.Send(project, talker.ChatKey, "back again");
        Eventually(() => l.Got("back again"));

        // MuteAndEraseMessages hides earlier messages as well and leaves the user muted.
        await mod.Hub.InvokeAsync<JsonElement>("MuteAndEraseMessages", project.Key, talker.Key);
        Eventually(() => l.Removed.Any(ids => ids.Contains(QuestionId(back))));
        using (var db = site.Db())
        {
            Assert.True(db.ProjectUsers.Find(talker.ProjectUserId).IsMuted);
            Assert.True(db.Questions.Find(QuestionId(back)).IsHidden);
        }

        // A signed-in user without the moderator flag is redirected from the moderator page to the
        // stream.
        Assert.Equal("/stream/" + project.Key, Browser.Location(await (await site.SignedIn(await NonModerator(project))).Get("/moderator/" + project.Key)));
    }

    /// <summary>A user in the moderator role whose project row is not a moderator.</summary>
    private async Task<ProjectUser> NonModerator(Project project)
    {
        var user = await site.User(project);
        // Clears IsModerator after site.User has created the user.
        site.Update(db => db.ProjectUsers.Find(user.ProjectUserId), u => u.IsModerator = false);
        return user;
    }

    [Fact]
    public async Task ClosedChatAnswersWithAnError()
    {
        var project = site.Project(StreamType.Anonymous, p => p.ChatSetting = ChatSetting.None);
        var viewer = Viewer(project, "closed");
        await using var client = await Client.Connect(site);
        // A project with chat set to None refuses to join.
        Assert.Equal("This chat is closed.", (await client.Join(project, viewer.ChatKey)).GetProperty("error").GetString());
        // Chat stays closed for an archived project even with GroupChat set, for both joining and
        // sending.
        site.Update(db => db.Projects.Find(project.ProjectId), p => { p.ChatSetting = ChatSetting.GroupChat; p.IsArchived = true; });
        Assert.Equal("This chat is closed.", (await client.Join(project, viewer.ChatKey)).GetProperty("error").GetString());
        Assert.Equal("This chat is closed.", (await client.Send(project, viewer.ChatKey, "anyone?")).GetProperty("error").GetString());
    }
}
