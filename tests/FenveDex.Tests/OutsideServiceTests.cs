using System.Text.Json;
using Amazon.S3;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using FenveDex.Core;

namespace FenveDex.Tests;

[Collection("site")]
public class OutsideServiceTests
{
    private readonly Site site;
    public OutsideServiceTests(Site site) { this.site = site; }

    private List<ProjectAttendee> Attendees(Project project) { using var db = site.Db(); return db.ProjectAttendee.AsNoTracking().Where(a => a.ProjectId == project.ProjectId).OrderBy(a => a.OrderId).ToList(); }

    [Fact]
    public async Task EventBriteSyncAddsEachOrderOnceAndCountsRefusedProjects()
    {
        var good = site.Project(StreamType.EventBrite, p => { p.EventBriteAPIKey = "key-700"; p.EventBriteEventId = "700"; });
        var refused = site.Project(StreamType.EventBrite, p => { p.EventBriteAPIKey = "wrong"; p.EventBriteEventId = "800"; });
        var admin = await site.Admin();
        Assert.Equal("Done", await admin.Text("/_test/eb"));
        Assert.Equal(new[] { "A1", "A2", "A3", "A4" }, Attendees(good).Select(a => a.OrderId));
        Assert.Equal("ben@example.com", Attendees(good)[1].Email);
        Assert.Empty(Attendees(refused));
        using (var db = site.Db())
        {
            var log = db.EventBriteLogs.OrderByDescending(l => l.EventBriteLogId).First();
            Assert.Contains(good.ProjectId.ToString(), log.ProjectsChecked);
            Assert.Contains(refused.ProjectId.ToString(), log.ProjectsChecked);
            Assert.Equal((4, 1), (log.AttendeesAdded, log.Errors));
            Assert.Contains("INVALID_AUTH", log.ErrorMessages);
            Assert.NotNull(log.Ended);
            Assert.NotNull(db.Projects.Find(good.ProjectId).EventBriteLastChecked);
        }
        site.Update(db => db.Projects.Find(refused.ProjectId), p => p.IsArchived = true);
        await admin.Text("/_test/eb");
        Assert.Equal(4, Attendees(good).Count);

        var partial = await admin.Text($"/admin/project/{good.ProjectId}/update-attendees");
        Assert.Contains("cleo@example.com", partial);
        var ana = Attendees(good)[0];
        site.Update(db => db.ProjectAttendee.Find(ana.ProjectAttendeeId), a => { a.TimeTicketUsed = DateTimeOffset.Now; a.IPAddress = "10.3.3.3"; });
        await admin.Get($"/admin/project/{good.ProjectId}/attendee/{ana.ProjectAttendeeId}/reset");
        Assert.Null(Attendees(good)[0].TimeTicketUsed);
        Assert.Null(Attendees(good)[0].IPAddress);
    }

    private async Task<JsonElement> Upload(Browser browser, string url, string fileName, string text, int? projectId = null)
    {
        var form = new MultipartFormDataContent { { new StringContent(text), "file", fileName } };
        if (projectId.HasValue) form.Add(new StringContent(projectId.ToString()), "projectId");
        var response = await browser.Http.PostAsync(url, form);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }

    private async Task<string> Stored(string key)
    {
        using var s3 = new AmazonS3Client("S3RVER", "S3RVER", new AmazonS3Config { ServiceURL = site.S3Url, ForcePathStyle = true });
        using var obj = await s3.GetObjectAsync("example-media-bucket", key);
        return await new StreamReader(obj.ResponseStream).ReadToEndAsync();
    }

    [Fact]
    public async Task UploadsAreStoredInTheBucket()
    {
        var admin = await site.Admin();
        var project = site.Project(StreamType.Anonymous);
        var image = await Upload(admin, "/admin/upload/s3", "poster.png", "png bytes", project.ProjectId);
        Assert.True(image.GetProperty("success").GetBoolean());
        Assert.Equal($"https://media-storage.example/silver-screen/media/{project.ProjectId}/poster.png", image.GetProperty("message").GetString());
        Assert.Equal("png bytes", await Stored($"silver-screen/media/{project.ProjectId}/poster.png"));
        Assert.True((await Upload(admin, "/admin/upload/s3", "stage.jpeg", "jpeg bytes", project.ProjectId)).GetProperty("success").GetBoolean());
        Assert.Equal("jpeg bytes", await Stored($"silver-screen/media/{project.ProjectId}/stage.jpeg"));
        Assert.Equal("File type not allowed", (await Upload(admin, "/admin/upload/s3", "poster.gif", "gif", project.ProjectId)).GetProperty("message").GetString());

        Assert.True((await Upload(admin, "/admin/upload/s3/css", "theme.css", "body{}", project.ProjectId)).GetProperty("success").GetBoolean());
        Assert.Equal("body{}", await Stored($"silver-screen/media/{project.ProjectId}/theme.css"));
        Assert.False((await Upload(admin, "/admin/upload/s3/css", "theme.png", "x", project.ProjectId)).GetProperty("success").GetBoolean());

        var font = await Upload(admin, "/admin/upload/s3/font", "brand.woff2", "font bytes");
        Assert.Equal("https://media-bucket.example/silver-screen/media/fonts/brand.woff2", font.GetProperty("url").GetString());
        Assert.Equal("font bytes", await Stored("silver-screen/media/fonts/brand.woff2"));
        await admin.Post("/admin/fonts/add", new() { ["Name"] = "Brand", ["Url"] = font.GetProperty("url").GetString(), ["Size"] = font.GetProperty("size").GetString() }, "/admin/fonts/add");
        Assert.Equal("Font already uploaded as: Brand", (await Upload(admin, "/admin/upload/s3/font", "brand.woff2", "again")).GetProperty("message").GetString());
        Assert.Equal("File type not allowed", (await Upload(admin, "/admin/upload/s3/font", "brand.exe", "x")).GetProperty("message").GetString());
    }

    [Fact]
    public async Task HangfireRunsTheTestJob()
    {
        var monitor = site.Host.Services.GetRequiredService<JobStorage>().GetMonitoringApi();
        var before = monitor.SucceededListCount();
        Assert.Equal("Done", await (await site.Admin()).Text("/_test/hf"));
        for (var i = 0; i < 100 && monitor.SucceededListCount() == before; i++) await Task.Delay(100);
        Assert.Equal(before + 1, monitor.SucceededListCount());
    }
}
