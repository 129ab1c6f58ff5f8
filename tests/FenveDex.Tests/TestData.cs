using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using FenveDex.Core;
using FenveDex.Core.Models.MVC;
using FenveDex.Core.Services;

namespace FenveDex.Tests;

/// <summary>
/// Test helper: projects and users made the way the admin pages make them.
/// </summary>
public static class TestData
{
    public static Project Project(this Site site, StreamType type, Action<Project> setup = null)
    {
        using var db = site.Db();
        var project = new Project { Name = "Test " + Guid.NewGuid().ToString()[..6], StreamType = type, DomainId = 1, Created = DateTimeOffset.Now };
        setup?.Invoke(project);
        db.Projects.Add(project);
        db.SaveChanges();
        return project;
    }

    /// <summary>Adds a user through ProjectUserService with a password, as a CSV import does.</summary>
    public static async Task<ProjectUser> User(this Site site, Project project, string password = "Viewer123")
    {
        using var scope = site.Host.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ProjectUserService>();
        var email = Guid.NewGuid().ToString()[..8] + "@example.com";
        var result = await service.CreateUser(project, new UserAddModel { ProjectId = project.ProjectId, FullName = "Name " + email, Email = email, Password = password });
        Assert.True(result.Success, result.Error);
        return result.User;
    }

    public static async Task<Browser> SignedIn(this Site site, ProjectUser user, string returnUrl = "/", string password = "Viewer123")
    {
        var browser = site.Browser();
        Assert.Equal(returnUrl, Browser.Location(await browser.Login(user.Email, password, returnUrl)));
        return browser;
    }

    public static void Update<T>(this Site site, Func<Db, T> find, Action<T> change)
    {
        using var db = site.Db();
        change(find(db));
        db.SaveChanges();
    }
}
