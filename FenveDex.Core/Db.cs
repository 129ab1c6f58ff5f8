/*
 * The Entity Framework Core context for the application. It extends IdentityDbContext, so
 * Identity's user and role tables sit in the same database as these entity sets. Callers supply
 * the provider options; Strings.ProjectContents, for example, builds MySQL options from a
 * connection string and disposes the context after one query. OnModelCreating seeds exactly one
 * DefaultSetting row and enforces unique tag names.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace FenveDex.Core
{
    public class Db : IdentityDbContext
    {
        public DbSet<ArtistProfile> ArtistProfiles { get; set; } = null!;
        public DbSet<ArtistProfileInfoSection> ArtistProfileInfoSection { get; set; } = null!;
        public DbSet<DefaultSetting> DefaultSettings { get; set; } = null!;
        public DbSet<Domain> Domains { get; set; } = null!;
        public DbSet<EventBriteLog> EventBriteLogs { get; set; } = null!;
        public DbSet<Project> Projects { get; set; } = null!; 
        public DbSet<ProjectInfoSection> ProjectInfoSections { get; set; } = null!;
        public DbSet<ProjectUser> ProjectUsers { get; set; } = null!;
        public DbSet<ProjectView> ProjectViews { get; set; } = null!;
        public DbSet<Question> Questions { get; set; }= null!;
        public DbSet<ProjectAttendee> ProjectAttendee { get; set; } = null!;
        public DbSet<ProjectContent> ProjectContents { get; set; } = null!;
        public DbSet<Tag> Tags { get; set; } = null!;
        public DbSet<Language> Languages { get; set; } = null!;
        public DbSet<Font> Fonts { get; set; } = null!;
        public DbSet<SuperUserRole> SuperUserRoles { get; set; } = null!;


        /// <summary>
        /// No configuration happens here, so the provider and connection string come entirely from
        /// the options passed in.
        /// </summary>
        public Db(DbContextOptions<Db> options) : base(options)
        {

        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base call maps the Identity entities. The seed below uses the fixed key 1
            // because HasData requires explicit key values, and later migrations update that same
            // row when the seeded values change.
            base.OnModelCreating(modelBuilder);

            // create a single default setting
            modelBuilder.Entity<DefaultSetting>().HasData(new DefaultSetting
            {
                DefaultSettingId = 1,
                GPUSetting = "2,6,6,4",
                XMLEncodingOpacity = 100,
                XMLEncodingLocationX = 0,
                XMLEncodingLocationY = 0,
                XMLEncodingLocationAlignH = "hcenter",
                XMLEncodingLocationAlignV = "vcenter",
                QRPixels480 = 3,
                QRPixels720 = 6,
                QRPixels1080 = 10,
                Use720AAC = false,
                IPAddressUserLockDurationInMinutes = 120,
                EventDuration = 90,
            });

            // A second Tag with an existing Name is rejected by the database on save, not by any
            // check in code.
            modelBuilder.Entity<Tag>()
                .HasIndex(t => t.Name)
                .IsUnique();

        }

    }
}
