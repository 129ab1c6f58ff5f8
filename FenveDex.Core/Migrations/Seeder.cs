/*
 * Fills an empty identity and application database with starting data: role names, two default
 * domains chosen by the live setting, and one admin account. Each method checks existing rows
 * first, so running it again adds nothing already present. SeedUsers assigns the admin role by
 * name, so SeedRoles must run before it for that assignment to succeed.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;

namespace FenveDex.Core.Migrations;

public class Seeder
{
    private Db db;
    private UserManager<IdentityUser> userManager;

    public Seeder(Db db, UserManager<IdentityUser> userManager)
    {
        this.db = db;
        this.userManager = userManager;
    }

    public async Task SeedRoles()
    {
        // Seed roles
        var roleStore = new RoleStore<IdentityRole>(db);

        // Admin and moderator are created only when no roles exist at all, while project-admin and
        // super-user each have their own name check and are added even to a non-empty table.
        if (!db.Roles.Any())
        {
            await roleStore.CreateAsync(new IdentityRole
            {
                Name = Roles.Admin, NormalizedName = Roles.Admin
            });
            await roleStore.CreateAsync(new IdentityRole
            {
                Name = Roles.Moderator, NormalizedName = Roles.Moderator
            });
        }

        if (!db.Roles.Any(p => p.Name == Roles.ProjectAdmin))
        {
            await roleStore.CreateAsync(new IdentityRole
            {
                Name = Roles.ProjectAdmin, NormalizedName = Roles.ProjectAdmin
            });
        }

        if (!db.Roles.Any(p => p.Name == Roles.SuperUser))
        {
            await roleStore.CreateAsync(new IdentityRole
            {
                Name = Roles.SuperUser, NormalizedName = Roles.SuperUser
            });
        }
    }

    public async Task SeedDomains()
    {
        if (!db.Domains.Any())
        {
            if (Env.Settings.IsLive)
            {
                db.Domains.Add(new Domain()
                {
                    DomainName = "www.streaming-portal.example"
                });
                db.Domains.Add(new Domain()
                {
                    DomainName = "guest-portal.example"
                });
            }
            else
            {
                db.Domains.Add(new Domain()
                {
                    DomainName = "localhost:5001"
                });
                db.Domains.Add(new Domain()
                {
                    DomainName = "guest-portal.example:5001"
                });
            }

            // Saving first gives the new domains their keys, so a domain can be read back and its
            // id assigned to every existing project.
            await db.SaveChangesAsync();

            var domain = db.Domains.First();

            foreach (var project in db.Projects.ToList())
            {
                project.DomainId = domain.DomainId;
            }

            await db.SaveChangesAsync();
        }
    }

    public async Task SeedUsers()
    {
        var user = new IdentityUser()
        {
            UserName = "admin@streaming-portal.example",
            Email = "admin@streaming-portal.example",
            EmailConfirmed = true,
            LockoutEnabled = false,
            SecurityStamp = Guid.NewGuid().ToString()
        };

        // The account object is built on every call but created only when the user table is empty;
        // the hash is set directly, so CreateAsync is called without a password.
        if (!db.Users.Any())
        {
            var hasher = new PasswordHasher<IdentityUser>();
            var hashed = hasher.HashPassword(user, "<initial-admin-password>");
            user.PasswordHash = hashed;

            var result = await userManager.CreateAsync(user);

            if (result.Succeeded)
            {
                await userManager.AddToRoleAsync(user, "admin");
                IList<string> roles = await userManager.GetRolesAsync(user);
                Console.WriteLine(string.Join(", ", roles));
            }
        }
    }
};
