/*
 * Builds the web app. The constructor stores the configuration and the Settings section in the
 * static Env. ConfigureServices registers the MySQL Db, Identity, MVC, sessions, SignalR,
 * in-memory Hangfire and the application services. Configure migrates and seeds the database, then
 * builds the request pipeline. Within Configure the schema must exist before seeding, and routing,
 * session and authentication come before the domain lookup and the endpoints.
 */
using System.Net.Mail;
using Hangfire;
using Hangfire.InMemory;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;
using FenveDex.Core.Migrations;
using FenveDex.Core.Services;
using FenveDex.Web.Hubs;

namespace FenveDex.Web
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Env.Config = configuration;
            Env.Settings = configuration.GetSection("Settings").Get<Settings>();
        }

        public void ConfigureServices(IServiceCollection services)
        {
            var config = Env.Config;
            // Settings is available both as injected options and as the static Env.Settings, and
            // both come from the same section.
            services.Configure<Settings>(config.GetSection("Settings"));

            var connectionString = config.GetConnectionString("zenvevik-fenvedex");
            // Detected once here: inside the options lambda it would connect for every new Db.
            var serverVersion = ServerVersion.AutoDetect(connectionString);
            services.AddDbContext<Db>(options => options.UseMySql(connectionString, serverVersion));

            services.AddIdentity<IdentityUser, IdentityRole>(options =>
                {
                    // Generated passwords hold letters and digits only.
                    options.Password.RequireNonAlphanumeric = false;
                })
                .AddEntityFrameworkStores<Db>()
                .AddDefaultTokenProviders();
            services.ConfigureApplicationCookie(options =>
            {
                // Unauthenticated requests to protected pages are redirected to /login, and
                // forbidden ones to /admin/no-access.
                options.LoginPath = "/login";
                options.AccessDeniedPath = "/admin/no-access";
            });

            // With the implicit Required suppressed, a non-nullable string property is validated
            // only when it carries an explicit Required attribute.
            services.AddControllersWithViews(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);
            services.AddDistributedMemoryCache();
            services.AddSession();
            services.AddSignalR();
            // Jobs are held in memory only, so queued or scheduled jobs are lost when the process
            // restarts.
            services.AddHangfire(hangfire => hangfire.UseInMemoryStorage());
            services.AddHangfireServer();

            // Transient, so every resolution gets a new SmtpClient; a missing Email:SmtpPort reads
            // as 0.
            services.AddTransient(_ => new SmtpClient(config.GetValue<string>("Email:SmtpHost"), config.GetValue<int>("Email:SmtpPort")));
            services.AddScoped<Emailer>();
            services.AddScoped<ViewRenderer>();
            services.AddScoped<UserService>();
            services.AddScoped<ProjectUserService>();
            services.AddScoped<ProjectAdminService>();
            services.AddScoped<XmlGenerator>();
            services.AddHttpClient<EventBriteService>();
            services.AddScoped<EventBriteTicketService>();
            services.AddScoped<DynamicEventService>();
            services.AddScoped<Seeder>();
            // Singleton, so one cache serves all requests and hub calls; it takes a Db per call
            // instead of holding one, because Db is scoped.
            services.AddSingleton<IProjectCache, ProjectCache>();
        }

        public void Configure(IApplicationBuilder app)
        {
            // Db and Seeder are scoped, so a scope is created for them and disposed once seeding
            // is done.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<Db>().Database.Migrate();
                var seeder = scope.ServiceProvider.GetRequiredService<Seeder>();
                // Configure is synchronous, so each seeding step is awaited by blocking, and each
                // finishes before the next starts.
                seeder.SeedRoles().GetAwaiter().GetResult();
                seeder.SeedDomains().GetAwaiter().GetResult();
                seeder.SeedUsers().GetAwaiter().GetResult();
            }

            app.UseStaticFiles();
            app.UseRouting();
            app.UseSession();
            app.UseAuthentication();
            app.UseAuthorization();

            // UserController reads the request's domain on every viewer page.
            app.Use(async (context, next) =>
            {
                var db = context.RequestServices.GetRequiredService<Db>();
                var host = context.Request.Host.Value;
                // Host.Value includes a port when one is given. For example, "site.example:5000"
                // does not match a domain stored as "site.example" and falls back to DomainId 1.
                // If that row is also missing, Items["Domain"] is null.
                context.Items["Domain"] = await db.Domains.FirstOrDefaultAsync(d => d.DomainName == host)
                    ?? await db.Domains.FirstOrDefaultAsync(d => d.DomainId == 1);
                await next();
            });

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
                // Hub paths are fixed here; clients must connect to exactly these URLs.
                endpoints.MapHub<QuestionHub>("/hubs/question");
                endpoints.MapHub<DynamicEventHub>("/hubs/dynamic-event");
            });
        }
    }
}
