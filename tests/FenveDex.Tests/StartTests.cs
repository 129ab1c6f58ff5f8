using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;

namespace FenveDex.Tests;

[Collection("site")]
public class StartTests
{
    private readonly Site site;
    public StartTests(Site site) { this.site = site; }

    private async Task<string> CreateAccount(string email, string password)
    {
        using var scope = site.Host.Services.CreateScope();
        var users = scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>();
        var user = new IdentityUser { UserName = email, Email = email, EmailConfirmed = true };
        Assert.True((await users.CreateAsync(user, password)).Succeeded);
        return user.Id;
    }

    [Fact]
    public async Task AdminSignsInReachesAdminAndSignsOut()
    {
        var browser = site.Browser();
        var wrong = await browser.Login(Site.AdminEmail, "wrong-password", "/admin");
        Assert.Equal(HttpStatusCode.OK, wrong.StatusCode);
        Assert.Contains("Sorry, your login ID or password is incorrect.", await wrong.Content.ReadAsStringAsync());

        var login = await browser.Login(Site.AdminEmail, Site.AdminPassword, "/admin");
        Assert.Equal("/admin", Browser.Location(login));
        Assert.Equal(HttpStatusCode.OK, (await browser.Get("/admin")).StatusCode);

        Assert.Equal("/", Browser.Location(await browser.Get("/logout")));
        Assert.StartsWith(site.BaseUrl + "/login", Browser.Location(await browser.Get("/admin")));
    }

    [Fact]
    public async Task ForgottenPasswordMailResetsThePassword()
    {
        await CreateAccount("reset@example.com", "Initial123");
        var browser = site.Browser();

        var empty = await browser.Post("/forgot-password", new() { ["email"] = "" });
        Assert.Contains("You must supply an email", await empty.Content.ReadAsStringAsync());

        var sent = await browser.Post("/forgot-password", new() { ["email"] = "reset@example.com" });
        Assert.Equal("/forgot-password-confirmed", Browser.Location(sent));
        var mail = site.Smtp.WaitFor("reset@example.com");
        var link = Regex.Match(mail, @"/reset-password\?code=[A-Za-z0-9_\-]+&(amp;)?key=[0-9a-f\-]+").Value.Replace("&amp;", "&");

        var reset = await browser.Post("/reset-password", new()
        {
            ["Code"] = WebUtility.HtmlDecode(Regex.Match(await browser.Text(link), "id=\"Code\" name=\"Code\" value=\"([^\"]*)\"").Groups[1].Value),
            ["Key"] = Regex.Match(link, "key=(.*)").Groups[1].Value,
            ["Password"] = "Changed456",
        }, link);
        Assert.Equal("/", Browser.Location(reset));

        Assert.Equal("/", Browser.Location(await site.Browser().Login("reset@example.com", "Changed456")));
        Assert.Null(Browser.Location(await site.Browser().Login("reset@example.com", "Initial123")));
    }

    [Fact]
    public async Task CompiledPagesAndNoAccess()
    {
        var browser = site.Browser();
        Assert.Contains("Legal Notice for", await browser.Text("/legal-notice"));
        Assert.Contains("Privacy Policy for", await browser.Text("/privacy"));

        await CreateAccount("plain@example.com", "Plain1234");
        await browser.Login("plain@example.com", "Plain1234");
        var denied = await browser.Get("/admin/settings");
        Assert.StartsWith(site.BaseUrl + "/admin/no-access", Browser.Location(denied));
        Assert.Contains("We are unable to verify your credentials", await browser.Text(Browser.Location(denied)));
    }

    [Fact]
    public async Task SecondStartSeedsNothingTwice()
    {
        int Count() { using var db = site.Db(); return db.Roles.Count() * 10000 + db.Domains.Count() * 100 + db.DefaultSettings.Count(); }
        var before = Count();
        var admins = site.Db().Users.Count(u => u.UserName == Site.AdminEmail);
        var second = site.Start("http://127.0.0.1:" + Site.FreePort());
        // Hangfire keeps its storage and logging in statics: the stopped host is left undisposed
        // and the storage handed back to the first host.
        await second.StopAsync();
        Hangfire.JobStorage.Current = site.Host.Services.GetRequiredService<Hangfire.JobStorage>();
        Assert.Equal(before, Count());
        Assert.Equal(40201, before);
        Assert.Equal(1, admins);
        Assert.Equal(1, site.Db().Users.Count(u => u.UserName == Site.AdminEmail));
    }
}
