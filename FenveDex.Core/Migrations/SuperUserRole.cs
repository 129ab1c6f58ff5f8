/*
 * Adds a table of per-project boolean flags held for each identity user, as an Entity Framework
 * Core migration against MySQL. Up creates the SuperUserRoles table with its two foreign keys and
 * their indexes, and Down drops the whole table again. BuildTargetModel records the full model as
 * it stands once this migration is applied, and the migrations tooling compares against that
 * snapshot; it issues no SQL of its own. Because the new foreign keys point at AspNetUsers and
 * Projects, this migration can only succeed after the migrations that created those tables.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenveDex.Core.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to the Db context, so the tooling only applies
    /// it for that context. The Migration attribute supplies the ID that migrations are sorted by
    /// and that is written to the migrations history table once Up has run. Renaming that ID makes
    /// the tooling treat the migration as new and try to create the table a second time.
    /// </summary>
    [DbContext(typeof(Db))]
    [Migration("20230509133420_SuperUserRole")]
    public class SuperUserRole : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Column types are spelled out for MySQL: bool maps to tinyint(1) and the surrogate
            // key uses an identity (auto-increment) column. Every flag column is NOT NULL with no
            // default value, so an insert that leaves a flag out relies on the application to
            // supply false.
            migrationBuilder.CreateTable(
                name: $$"""SuperUserRoles""",
                columns: table => new
                {
                    SuperUserRoleId = table.Column<int>(type: $$"""int""", nullable: false)
                        .Annotation($$"""MySql:ValueGenerationStrategy""", MySqlValueGenerationStrategy.IdentityColumn),
                    UserId = table.Column<string>(type: $$"""varchar(255)""", nullable: true)
                        .Annotation($$"""MySql:CharSet""", $$"""utf8mb4"""),
                    ProjectId = table.Column<int>(type: $$"""int""", nullable: false),
                    Chat = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Contents = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    CustomStrings = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Emails = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    IFrame = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Images = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Languages = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Metrics = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Preview = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Settings = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Streams = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false),
                    Users = table.Column<bool>(type: $$"""tinyint(1)""", nullable: false)
                },
                constraints: table =>
                {
                    // The surrogate key SuperUserRoleId is the only key. Nothing here makes UserId
                    // and ProjectId unique together, so the same user can hold several rows for
                    // one project.
                    table.PrimaryKey($$"""PK_SuperUserRoles""", x => x.SuperUserRoleId);
                    // UserId is varchar(255) and not longtext because it must match the type of
                    // AspNetUsers.Id and be indexable; MySQL cannot index a longtext column
                    // without a prefix length. No onDelete argument is passed, so the provider
                    // default applies and not cascade. A user that still has rows here therefore
                    // cannot be removed by the database alone.
                    table.ForeignKey(
                        name: $$"""FK_SuperUserRoles_AspNetUsers_UserId""",
                        column: x => x.UserId,
                        principalTable: $$"""AspNetUsers""",
                        principalColumn: $$"""Id""");
                    // Cascade means that deleting a row in Projects deletes every SuperUserRoles
                    // row carrying its ProjectId. For example, removing project 7 also removes
                    // each role row with ProjectId = 7, with no extra statement from the
                    // application.
                    table.ForeignKey(
                        name: $$"""FK_SuperUserRoles_Projects_ProjectId""",
                        column: x => x.ProjectId,
                        principalTable: $$"""Projects""",
                        principalColumn: $$"""ProjectId""",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation($$"""MySql:CharSet""", $$"""utf8mb4""");

            // EF creates an index for each foreign key column by convention. This one serves
            // lookups by project and the cascade deletes from Projects.
            migrationBuilder.CreateIndex(
                name: $$"""IX_SuperUserRoles_ProjectId""",
                table: $$"""SuperUserRoles""",
                column: $$"""ProjectId""");

            // Indexes the nullable UserId. MySQL allows many NULLs in a non-unique index, so rows
            // without a user are still covered by it.
            migrationBuilder.CreateIndex(
                name: $$"""IX_SuperUserRoles_UserId""",
                table: $$"""SuperUserRoles""",
                column: $$"""UserId""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its two foreign keys and two indexes, so Down needs
            // no separate DropForeignKey or DropIndex steps. Every stored role row is lost and Up
            // does not bring it back.
            migrationBuilder.DropTable(
                name: $$"""SuperUserRoles""");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 64 is MySQL's limit on identifier length. EF shortens generated
            // key, index and constraint names that would run past it, so names stay valid on the
            // server.
            modelBuilder
                .HasAnnotation($$"""ProductVersion""", $$"""7.0.0""")
                .HasAnnotation($$"""Relational:MaxIdentifierLength""", 64);

            // Entities are named by string instead of by CLR type. That way the snapshot still
            // describes the schema at this point even if the classes are later renamed or changed.
            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityRole""", b =>
                {
                    // String keys carry no ValueGeneratedOnAdd, so the database does not create
                    // them. The application must set Id before insert, and varchar(255) keeps the
                    // column usable as a key and an index target.
                    b.Property<string>($$"""Id""")
                        .HasColumnType($$"""varchar(255)""");

                    // As a concurrency token, ConcurrencyStamp's original value goes into the
                    // WHERE clause of updates and deletes. If another writer changed it first, no
                    // row matches and EF raises a concurrency exception instead of overwriting.
                    b.Property<string>($$"""ConcurrencyStamp""")
                        .IsConcurrencyToken()
                        .HasColumnType($$"""longtext""");

                    // Name and its normalized form share the 256-character limit. HasMaxLength is
                    // what lets varchar(256) be used here in place of longtext.
                    b.Property<string>($$"""Name""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    b.Property<string>($$"""NormalizedName""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    // Id alone is the key of the roles table, and the RoleId columns of the role
                    // claims and user roles tables point at it.
                    b.HasKey($$"""Id""");

                    // The unique RoleNameIndex rejects a second role whose normalized name is
                    // already present. The check runs on NormalizedName, not on Name, so names
                    // that normalize to the same value collide.
                    b.HasIndex($$"""NormalizedName""")
                        .IsUnique()
                        .HasDatabaseName($$"""RoleNameIndex""");

                    // The cast to string only picks the ToTable overload that takes a builder
                    // action. Passing null adds no table configuration beyond the name.
                    b.ToTable($$"""AspNetRoles""", (string)null);
                });

            // Each role claim row carries an auto-increment int key, while its RoleId stays a
            // string. That way it joins to the varchar(255) Id of the roles table.
            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>""", b =>
                {
                    b.Property<int>($$"""Id""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ClaimType""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""ClaimValue""")
                        .HasColumnType($$"""longtext""");

                    // IsRequired makes RoleId NOT NULL, matching the required relationship
                    // configured further down, so no claim exists without a role.
                    b.Property<string>($$"""RoleId""")
                        .IsRequired()
                        .HasColumnType($$"""varchar(255)""");

                    b.HasKey($$"""Id""");

                    // The RoleId index backs both the foreign key and the cascade delete from
                    // roles.
                    b.HasIndex($$"""RoleId""");

                    b.ToTable($$"""AspNetRoleClaims""", (string)null);
                });

            // The identity user entity is the principal for claims, logins, roles, tokens,
            // ProjectUser and SuperUserRole rows in this model.
            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUser""", b =>
                {
                    b.Property<string>($$"""Id""")
                        .HasColumnType($$"""varchar(255)""");

                    // AccessFailedCount is a plain int with no default shown, so it is NOT NULL,
                    // and a new row needs a value from the application.
                    b.Property<int>($$"""AccessFailedCount""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ConcurrencyStamp""")
                        .IsConcurrencyToken()
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Email""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    b.Property<bool>($$"""EmailConfirmed""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""LockoutEnabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    // LockoutEnd is nullable; null is the state with no lockout end time stored.
                    // datetime(6) keeps fractional seconds to microseconds.
                    b.Property<DateTimeOffset?>($$"""LockoutEnd""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""NormalizedEmail""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    b.Property<string>($$"""NormalizedUserName""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    b.Property<string>($$"""PasswordHash""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""PhoneNumber""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""PhoneNumberConfirmed""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""SecurityStamp""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""TwoFactorEnabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""UserName""")
                        .HasMaxLength(256)
                        .HasColumnType($$"""varchar(256)""");

                    b.HasKey($$"""Id""");

                    // EmailIndex is not unique, so two users may share a normalized email at the
                    // database level. Any uniqueness of email would have to come from the
                    // application.
                    b.HasIndex($$"""NormalizedEmail""")
                        .HasDatabaseName($$"""EmailIndex""");

                    // UserNameIndex is unique, so a second user whose NormalizedUserName matches
                    // an existing one fails on insert.
                    b.HasIndex($$"""NormalizedUserName""")
                        .IsUnique()
                        .HasDatabaseName($$"""UserNameIndex""");

                    b.ToTable($$"""AspNetUsers""", (string)null);
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserClaim<string>""", b =>
                {
                    b.Property<int>($$"""Id""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ClaimType""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""ClaimValue""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""UserId""")
                        .IsRequired()
                        .HasColumnType($$"""varchar(255)""");

                    b.HasKey($$"""Id""");

                    b.HasIndex($$"""UserId""");

                    b.ToTable($$"""AspNetUserClaims""", (string)null);
                });

            // External login rows use varchar(255) for LoginProvider and ProviderKey because both
            // form the key. longtext would not be indexable without a prefix.
            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserLogin<string>""", b =>
                {
                    b.Property<string>($$"""LoginProvider""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""ProviderKey""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""ProviderDisplayName""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""UserId""")
                        .IsRequired()
                        .HasColumnType($$"""varchar(255)""");

                    // The composite key makes each (LoginProvider, ProviderKey) pair appear once
                    // across all users. For example, provider "X" with key "123" can belong to
                    // only one user.
                    b.HasKey($$"""LoginProvider""", $$"""ProviderKey""");

                    // UserId needs its own index because it is not the leading column of the key.
                    // Without it, lookups and cascades by user would scan the table.
                    b.HasIndex($$"""UserId""");

                    b.ToTable($$"""AspNetUserLogins""", (string)null);
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserRole<string>""", b =>
                {
                    b.Property<string>($$"""UserId""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""RoleId""")
                        .HasColumnType($$"""varchar(255)""");

                    // The key (UserId, RoleId) stops the same role being given to one user twice.
                    // UserId leads the key, so it serves lookups by user.
                    b.HasKey($$"""UserId""", $$"""RoleId""");

                    // Only RoleId gets a separate index, since lookups by UserId already use the
                    // leading column of the composite key.
                    b.HasIndex($$"""RoleId""");

                    b.ToTable($$"""AspNetUserRoles""", (string)null);
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserToken<string>""", b =>
                {
                    b.Property<string>($$"""UserId""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""LoginProvider""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<string>($$"""Value""")
                        .HasColumnType($$"""longtext""");

                    // Tokens are keyed by (UserId, LoginProvider, Name), so a user holds at most
                    // one value per provider and name. UserId leads that key, which is why no
                    // extra UserId index is declared.
                    b.HasKey($$"""UserId""", $$"""LoginProvider""", $$"""Name""");

                    b.ToTable($$"""AspNetUserTokens""", (string)null);
                });

            // ArtistProfile rows belong to one project through ProjectId, and the relationship
            // block below makes them cascade with it.
            modelBuilder.Entity($$"""FenveDex.Core.ArtistProfile""", b =>
                {
                    b.Property<int>($$"""ArtistProfileId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Description""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Hashtags""")
                        .HasColumnType($$"""longtext""");

                    // Name is the only required text column here, so it becomes NOT NULL longtext;
                    // the other strings may be null.
                    b.Property<string>($$"""Name""")
                        .IsRequired()
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""PictureUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""WebsiteUrl""")
                        .HasColumnType($$"""longtext""");

                    b.HasKey($$"""ArtistProfileId""");

                    b.HasIndex($$"""ProjectId""");

                    // Application tables call ToTable with just the name, unlike the identity
                    // tables above; the resulting mapping is only the table name in both forms.
                    b.ToTable($$"""ArtistProfiles""");
                });

            // Info sections hang off an artist profile by ArtistProfileId, not off a project
            // directly.
            modelBuilder.Entity($$"""FenveDex.Core.ArtistProfileInfoSection""", b =>
                {
                    b.Property<int>($$"""ArtistProfileInfoSectionId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""ArtistProfileId""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Content""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""HasSpacer""")
                        .HasColumnType($$"""tinyint(1)""");

                    // MobileState and OrderBy are stored as plain ints with no index. Any sorting
                    // or meaning attached to them happens outside the database.
                    b.Property<int>($$"""MobileState""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""OrderBy""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Title""")
                        .HasColumnType($$"""longtext""");

                    b.HasKey($$"""ArtistProfileInfoSectionId""");

                    b.HasIndex($$"""ArtistProfileId""");

                    // The table name is singular, as written; raw SQL and any later migration must
                    // use exactly "ArtistProfileInfoSection".
                    b.ToTable($$"""ArtistProfileInfoSection""");
                });

            // DefaultSetting holds a set of settings whose column names also appear on Project: QR
            // pixel sizes, the XMLEncoding location and opacity fields, Use720AAC, EventDuration
            // and the IP address lock duration.
            modelBuilder.Entity($$"""FenveDex.Core.DefaultSetting""", b =>
                {
                    b.Property<int>($$"""DefaultSettingId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""EventDuration""")
                        .HasColumnType($$"""int""");

                    // GPUSetting is required longtext, so the seeded row below must, and does,
                    // supply a value for it.
                    b.Property<string>($$"""GPUSetting""")
                        .IsRequired()
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""IPAddressUserLockDurationInMinutes""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""QRPixels1080""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""QRPixels480""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""QRPixels720""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""Use720AAC""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""XMLEncodingLocationAlignH""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""XMLEncodingLocationAlignV""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""XMLEncodingLocationX""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""XMLEncodingLocationY""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""XMLEncodingOpacity""")
                        .HasColumnType($$"""int""");

                    b.HasKey($$"""DefaultSettingId""");

                    b.ToTable($$"""DefaultSettings""");

                    // HasData seeds one row with key 1, and the key has to be given explicitly for
                    // seed data. Changing any seeded value in the model makes the next migration
                    // emit an update for row 1, and removing it emits a delete.
                    b.HasData(
                        new
                        {
                            DefaultSettingId = 1,
                            EventDuration = 90,
                            GPUSetting = "2,6,6,4",
                            IPAddressUserLockDurationInMinutes = 120,
                            QRPixels1080 = 10,
                            QRPixels480 = 3,
                            QRPixels720 = 6,
                            Use720AAC = false,
                            XMLEncodingLocationAlignH = "hcenter",
                            XMLEncodingLocationAlignV = "vcenter",
                            XMLEncodingLocationX = 0,
                            XMLEncodingLocationY = 0,
                            XMLEncodingOpacity = 100
                        });
                });

            // Domain rows are referenced by an optional DomainId on Project. No collection back to
            // projects is declared on the Domain side.
            modelBuilder.Entity($$"""FenveDex.Core.Domain""", b =>
                {
                    b.Property<int>($$"""DomainId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""DomainName""")
                        .HasColumnType($$"""longtext""");

                    b.HasKey($$"""DomainId""");

                    b.ToTable($$"""Domains""");
                });

            // This log entity has no foreign keys, so its rows stand alone and are never removed
            // by cascades from projects.
            modelBuilder.Entity($$"""FenveDex.Core.EventBriteLog""", b =>
                {
                    b.Property<int>($$"""EventBriteLogId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""AttendeesAdded""")
                        .HasColumnType($$"""int""");

                    // Started is required and Ended is nullable, so a row can exist with a start
                    // time and no end time yet.
                    b.Property<DateTimeOffset?>($$"""Ended""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""ErrorMessages""")
                        .HasColumnType($$"""longtext""");

                    // Errors is a NOT NULL count, kept apart from the ErrorMessages text column;
                    // nothing here ties the two together.
                    b.Property<int>($$"""Errors""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ProjectsChecked""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset>($$"""Started""")
                        .HasColumnType($$"""datetime(6)""");

                    b.HasKey($$"""EventBriteLogId""");

                    b.ToTable($$"""EventBriteLogs""");
                });

            // Fonts have no relationship to projects or users in this model.
            modelBuilder.Entity($$"""FenveDex.Core.Font""", b =>
                {
                    b.Property<int>($$"""FontId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""IsSystemFont""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Size""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Url""")
                        .HasColumnType($$"""longtext""");

                    b.HasKey($$"""FontId""");

                    b.ToTable($$"""Fonts""");
                });

            // Language rows belong to a project; the relationship below names the Project-side
            // collection OtherLanguages, not Languages.
            modelBuilder.Entity($$"""FenveDex.Core.Language""", b =>
                {
                    b.Property<int>($$"""LanguageId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.HasKey($$"""LanguageId""");

                    b.HasIndex($$"""ProjectId""");

                    b.ToTable($$"""Languages""");
                });

            // Project is the principal for most relationships in the model. Many cascades start
            // here, so deleting one project can remove rows in several tables.
            modelBuilder.Entity($$"""FenveDex.Core.Project""", b =>
                {
                    b.Property<int>($$"""ProjectId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""AnonymousPassword""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""AnonymousStreamUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""AnotherDeviceBackgroundStyle""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""BodyScript""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""BrowserTabTitle""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ChatSetting""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""ClientHosted""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""CountdownBackground""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset>($$"""Created""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""CustomCssUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""CustomFontUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""CustomLogoUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""CustomPlayButtonUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""CustomPlayerKey""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""DASHPlayreadyLicenseAcquisitionURL""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""DASHStreamUrl""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""DASHWidevineLicenseAcquisitionURL""")
                        .HasColumnType($$"""longtext""");

                    // DRMType, like ChatSetting, Layout, StreamType and the other int settings, is
                    // stored as an int. Enum or number meaning is applied only in code, and the
                    // database does no range check.
                    b.Property<int>($$"""DRMType""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""DefaultLanguage""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""DisableCookieConsent""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""DisableCountdown""")
                        .HasColumnType($$"""tinyint(1)""");

                    // DomainId is nullable, so a project may have no domain, and the relationship
                    // to Domain is optional.
                    b.Property<int?>($$"""DomainId""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""EnableWowzaSecureTokenIPAddressRestriction""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""EndOfEventImage""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EventBackgroundColor""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EventBriteAPIKey""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EventBriteEventId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset?>($$"""EventBriteLastChecked""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""EventBriteMaxAttendeeId""")
                        .HasColumnType($$"""longtext""");

                    // On Project EventDuration is nullable, while the DefaultSetting column of the
                    // same name is a required int.
                    b.Property<int?>($$"""EventDuration""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""EventForegroundColor""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""FastlyStreamId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""FooterScript""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""FullWidth""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""HLSCertificateURL""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""HLSLicenseAcquisitionURL""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""HeaderScript""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""HideFooter""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""HideHeader""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""HostedStreamEmbed""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""IFrameCSP""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""IPAddressUserLockDurationInMinutes""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""IntroText""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""IsArchived""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsDynamicEvent""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsEndOfEventEnabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsIframe""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsLoggingDisabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsPeer5Enabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsTechnicalDifficultiesEnabled""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsTALRERIOProject""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""Key""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""Layout""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""LogViewTime""")
                        .HasColumnType($$"""tinyint(1)""");

                    // Name is the one required string on Project; an insert with a null Name fails
                    // on the NOT NULL column.
                    b.Property<string>($$"""Name""")
                        .IsRequired()
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""NickNameSetting""")
                        .HasColumnType($$"""int""");

                    // OpenDate is a nullable DateTime, while Created uses DateTimeOffset; both are
                    // stored as datetime(6).
                    b.Property<DateTime?>($$"""OpenDate""")
                        .HasColumnType($$"""datetime(6)""");

                    // ParentProjectId is a nullable self-reference, so top-level projects carry
                    // null, and a child carries the ProjectId of its parent.
                    b.Property<int?>($$"""ParentProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""PlayerControlsColor""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""PostVideoText""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""ProjectTags""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""QRPixels1080""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""QRPixels480""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""QRPixels720""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""QuestionText""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""RequiredServers""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""StreamType""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""TechnicalDifficultiesImage""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TimezoneLocale""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Title""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TALRERIOBackground""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TALRERIODescription""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TALRERIOEventDate""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TALRERIOHashTags""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TALRERIOSubTitle""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""Use720AAC""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""UseOldCSS""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<int>($$"""UserLockType""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""VideoBackgroundPoster""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""VideoPlayer""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""WowzaSecureTokenSecret""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""XMLEncodingLocationAlignH""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""XMLEncodingLocationAlignV""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""XMLEncodingLocationX""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""XMLEncodingLocationY""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""XMLEncodingOpacity""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""YouboraLoggingType""")
                        .HasColumnType($$"""int""");

                    // ProjectId is the auto-increment key that every ProjectId foreign key in the
                    // model points at.
                    b.HasKey($$"""ProjectId""");

                    // DomainId and ParentProjectId are foreign keys, so each gets an index by
                    // convention.
                    b.HasIndex($$"""DomainId""");

                    b.HasIndex($$"""ParentProjectId""");

                    b.ToTable($$"""Projects""");
                });

            // Attendee rows belong to a project through a required ProjectId and are removed with
            // it by cascade.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectAttendee""", b =>
                {
                    b.Property<int>($$"""ProjectAttendeeId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""Cancelled""")
                        .HasColumnType($$"""tinyint(1)""");

                    // Changed and Created are required timestamps, while TimeTicketUsed is
                    // nullable.
                    b.Property<DateTimeOffset>($$"""Changed""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<bool>($$"""CheckedIn""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<DateTimeOffset>($$"""Created""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""Email""")
                        .HasColumnType($$"""longtext""");

                    // EmailUpperCase is longtext with no index declared, so a filter on it cannot
                    // use an index.
                    b.Property<string>($$"""EmailUpperCase""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EventBriteId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EventId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""IPAddress""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Key""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""OrderId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""Refunded""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""TicketClassId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""TicketClassName""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset?>($$"""TimeTicketUsed""")
                        .HasColumnType($$"""datetime(6)""");

                    b.HasKey($$"""ProjectAttendeeId""");

                    b.HasIndex($$"""ProjectId""");

                    // The table name is singular, as written, unlike most tables in this model.
                    b.ToTable($$"""ProjectAttendee""");
                });

            // Content rows carry a Language string, not a foreign key to the Language entity. They
            // are linked only to their project.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectContent""", b =>
                {
                    b.Property<int>($$"""ProjectContentId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Content""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Language""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.HasKey($$"""ProjectContentId""");

                    b.HasIndex($$"""ProjectId""");

                    b.ToTable($$"""ProjectContents""");
                });

            // Project info sections have the same columns as the artist profile info sections, but
            // they are tied to a project through ProjectId.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectInfoSection""", b =>
                {
                    b.Property<int>($$"""ProjectInfoSectionId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Content""")
                        .HasColumnType($$"""longtext""");

                    b.Property<bool>($$"""HasSpacer""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<int>($$"""MobileState""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""OrderBy""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""Title""")
                        .HasColumnType($$"""longtext""");

                    b.HasKey($$"""ProjectInfoSectionId""");

                    b.HasIndex($$"""ProjectId""");

                    b.ToTable($$"""ProjectInfoSections""");
                });

            // ProjectUser links a project to an optional identity user, and Question rows refer to
            // it.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectUser""", b =>
                {
                    b.Property<int>($$"""ProjectUserId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ChatKey""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset>($$"""Created""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""Email""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""EmailGreeting""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""FullName""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""GPU""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""IPAddress""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset?>($$"""IPAddressLastSetOnLogin""")
                        .HasColumnType($$"""datetime(6)""");

                    // IsAdmin, IsModerator, IsMuted and IsTemporaryUser are NOT NULL bool columns,
                    // each its own tinyint(1), with no constraint between them.
                    b.Property<bool>($$"""IsAdmin""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsModerator""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsMuted""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IsTemporaryUser""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""Key""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset?>($$"""PasswordSet""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<int>($$"""Server""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""SuppliedPassword""")
                        .HasColumnType($$"""longtext""");

                    // UserId is varchar(255) so it can match AspNetUsers.Id and be indexed; it is
                    // nullable, so a project user can exist with no identity user.
                    b.Property<string>($$"""UserId""")
                        .HasColumnType($$"""varchar(255)""");

                    b.HasKey($$"""ProjectUserId""");

                    b.HasIndex($$"""ProjectId""");

                    b.HasIndex($$"""UserId""");

                    b.ToTable($$"""ProjectUsers""");
                });

            // View rows point to a project, but Project has no collection of them. The
            // relationship below uses WithMany() with no name.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectView""", b =>
                {
                    b.Property<int>($$"""ProjectViewId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""CookieId""")
                        .HasColumnType($$"""longtext""");

                    b.Property<string>($$"""IPAddress""")
                        .HasColumnType($$"""longtext""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<string>($$"""ProjectUserKey""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset>($$"""Time""")
                        .HasColumnType($$"""datetime(6)""");

                    // ViewType is an int with no constraint, so its meaning is defined outside the
                    // database.
                    b.Property<int>($$"""ViewType""")
                        .HasColumnType($$"""int""");

                    b.HasKey($$"""ProjectViewId""");

                    b.HasIndex($$"""ProjectId""");

                    b.ToTable($$"""ProjectViews""");
                });

            // Questions belong to a project and may point at another question and at a project
            // user.
            modelBuilder.Entity($$"""FenveDex.Core.Question""", b =>
                {
                    b.Property<int>($$"""QuestionId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<DateTimeOffset>($$"""Added""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<string>($$"""Content""")
                        .HasColumnType($$"""longtext""");

                    b.Property<DateTimeOffset?>($$"""HiddenOn""")
                        .HasColumnType($$"""datetime(6)""");

                    b.Property<bool>($$"""IsHidden""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    // ResponseToId is a nullable self-reference, so a question with null has no
                    // parent question.
                    b.Property<int?>($$"""ResponseToId""")
                        .HasColumnType($$"""int""");

                    // TempUserId is a nullable int with no index and no relationship here, so the
                    // database does not check what it points to.
                    b.Property<int?>($$"""TempUserId""")
                        .HasColumnType($$"""int""");

                    // UserId here is an int that refers to ProjectUser.ProjectUserId, not the
                    // string id of the identity user.
                    b.Property<int?>($$"""UserId""")
                        .HasColumnType($$"""int""");

                    b.HasKey($$"""QuestionId""");

                    b.HasIndex($$"""ProjectId""");

                    b.HasIndex($$"""ResponseToId""");

                    b.HasIndex($$"""UserId""");

                    b.ToTable($$"""Questions""");
                });

            // This entry must match what Up creates, including the nullable varchar(255) UserId
            // and the int ProjectId. If they differ, the next migration the tooling scaffolds will
            // carry the difference.
            modelBuilder.Entity($$"""FenveDex.Core.SuperUserRole""", b =>
                {
                    b.Property<int>($$"""SuperUserRoleId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""Chat""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Contents""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""CustomStrings""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Emails""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""IFrame""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Images""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Languages""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Metrics""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Preview""")
                        .HasColumnType($$"""tinyint(1)""");

                    // ProjectId is a non-nullable int, which goes with the required, cascading
                    // relationship to Project below.
                    b.Property<int>($$"""ProjectId""")
                        .HasColumnType($$"""int""");

                    b.Property<bool>($$"""Settings""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<bool>($$"""Streams""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.Property<string>($$"""UserId""")
                        .HasColumnType($$"""varchar(255)""");

                    b.Property<bool>($$"""Users""")
                        .HasColumnType($$"""tinyint(1)""");

                    b.HasKey($$"""SuperUserRoleId""");

                    b.HasIndex($$"""ProjectId""");

                    b.HasIndex($$"""UserId""");

                    b.ToTable($$"""SuperUserRoles""");
                });

            // Tag names are unique, so adding a tag whose Name already exists fails at the
            // database.
            modelBuilder.Entity($$"""FenveDex.Core.Tag""", b =>
                {
                    b.Property<int>($$"""TagId""")
                        .ValueGeneratedOnAdd()
                        .HasColumnType($$"""int""");

                    // Name is varchar(255) instead of longtext because it carries the unique index
                    // below, and MySQL cannot index longtext without a prefix length.
                    b.Property<string>($$"""Name""")
                        .HasColumnType($$"""varchar(255)""");

                    b.HasKey($$"""TagId""");

                    // The unique index is on the raw Name with no normalization, so whether "News"
                    // and "news" collide depends on the column's collation.
                    b.HasIndex($$"""Name""")
                        .IsUnique();

                    b.ToTable($$"""Tags""");
                });

            // Relationships are declared in a second pass after all entities, so both ends of each
            // foreign key already exist in the model when it is wired.
            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>""", b =>
                {
                    // Passing null for the navigation gives a relationship with no reference
                    // property on the claim. A required cascade means deleting a role deletes all
                    // of its claims.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityRole""", null)
                        .WithMany()
                        .HasForeignKey($$"""RoleId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserClaim<string>""", b =>
                {
                    // A required cascade from the user means deleting a user also removes that
                    // user's claims.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", null)
                        .WithMany()
                        .HasForeignKey($$"""UserId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserLogin<string>""", b =>
                {
                    // External logins cascade with their user, so deleting the user drops all of
                    // their login rows.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", null)
                        .WithMany()
                        .HasForeignKey($$"""UserId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserRole<string>""", b =>
                {
                    // The link table cascades from both ends: deleting either the role or the user
                    // removes the matching (UserId, RoleId) rows.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityRole""", null)
                        .WithMany()
                        .HasForeignKey($$"""RoleId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", null)
                        .WithMany()
                        .HasForeignKey($$"""UserId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity($$"""Microsoft.AspNetCore.Identity.IdentityUserToken<string>""", b =>
                {
                    // Tokens are removed together with their user through this required cascade.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", null)
                        .WithMany()
                        .HasForeignKey($$"""UserId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity($$"""FenveDex.Core.ArtistProfile""", b =>
                {
                    // ArtistProfiles is the collection on Project for this relationship, and the
                    // cascade removes a project's profiles when the project is deleted.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""ArtistProfiles""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Navigation marks Project as a configured navigation on this side; it adds no
                    // column.
                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ArtistProfileInfoSection""", b =>
                {
                    // This cascade chains with the one above. Deleting project 5 deletes its
                    // artist profiles, and each deleted profile in turn deletes its info sections.
                    b.HasOne($$"""FenveDex.Core.ArtistProfile""", $$"""ArtistProfile""")
                        .WithMany($$"""ArtistProfileInfoSections""")
                        .HasForeignKey($$"""ArtistProfileId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""ArtistProfile""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.Language""", b =>
                {
                    // WithMany names the Project collection OtherLanguages, so code reaches a
                    // project's languages through that property.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""OtherLanguages""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.Project""", b =>
                {
                    // No OnDelete is given and the relationship is optional, so EF's default for
                    // optional relationships applies. That default does not delete projects when a
                    // domain is removed.
                    b.HasOne($$"""FenveDex.Core.Domain""", $$"""Domain""")
                        .WithMany()
                        .HasForeignKey($$"""DomainId""");

                    // The self-reference pairs ParentProject with ChildProjects. With no cascade
                    // configured, deleting a parent does not delete its children through this
                    // relationship.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""ParentProject""")
                        .WithMany($$"""ChildProjects""")
                        .HasForeignKey($$"""ParentProjectId""");

                    b.Navigation($$"""Domain""");

                    b.Navigation($$"""ParentProject""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ProjectAttendee""", b =>
                {
                    // Attendees cascade with their project, so deleting a project removes its
                    // attendee rows as well.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""ProjectAttendees""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ProjectContent""", b =>
                {
                    // Content rows cascade with their project through ProjectContents.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""ProjectContents""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ProjectInfoSection""", b =>
                {
                    // Info sections cascade with their project through ProjectInfoSections.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""ProjectInfoSections""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ProjectUser""", b =>
                {
                    // The Project-side collection for project users is named Users, and the
                    // relationship cascades from the project.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""Users""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The identity user link is optional and has no cascade, so deleting an
                    // identity user does not delete ProjectUser rows by this path.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", $$"""User""")
                        .WithMany()
                        .HasForeignKey($$"""UserId""");

                    b.Navigation($$"""Project""");

                    b.Navigation($$"""User""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.ProjectView""", b =>
                {
                    // WithMany() with no name means Project has no collection of views, yet
                    // deleting a project still cascades to its view rows.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany()
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation($$"""Project""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.Question""", b =>
                {
                    // Questions cascade from their project, so deleting a project removes its
                    // questions.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany($$"""Questions""")
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The reply link to another question has no inverse collection and no cascade,
                    // so a parent question's replies are not deleted with it through this
                    // relationship.
                    b.HasOne($$"""FenveDex.Core.Question""", $$"""ResponseTo""")
                        .WithMany()
                        .HasForeignKey($$"""ResponseToId""");

                    // This relationship joins Question.UserId to ProjectUser and fills
                    // ProjectUser.Questions. It is optional and sets no cascade.
                    b.HasOne($$"""FenveDex.Core.ProjectUser""", $$"""User""")
                        .WithMany($$"""Questions""")
                        .HasForeignKey($$"""UserId""");

                    b.Navigation($$"""Project""");

                    b.Navigation($$"""ResponseTo""");

                    b.Navigation($$"""User""");
                });

            modelBuilder.Entity($$"""FenveDex.Core.SuperUserRole""", b =>
                {
                    // This matches the cascading foreign key created in Up. Project has no
                    // collection of role rows, hence WithMany() with no name.
                    b.HasOne($$"""FenveDex.Core.Project""", $$"""Project""")
                        .WithMany()
                        .HasForeignKey($$"""ProjectId""")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The optional link to the identity user has no OnDelete, which agrees with
                    // the foreign key in Up that passes no onDelete.
                    b.HasOne($$"""Microsoft.AspNetCore.Identity.IdentityUser""", $$"""User""")
                        .WithMany()
                        .HasForeignKey($$"""UserId""");

                    b.Navigation($$"""Project""");

                    b.Navigation($$"""User""");
                });

            // Collection navigations are listed last, after both ends of every relationship are in
            // place, so these names resolve to the inverse sides declared above.
            modelBuilder.Entity($$"""FenveDex.Core.ArtistProfile""", b =>
                {
                    b.Navigation($$"""ArtistProfileInfoSections""");
                });

            // Each collection listed here is the inverse side of a relationship declared above,
            // from ArtistProfiles down to Users.
            modelBuilder.Entity($$"""FenveDex.Core.Project""", b =>
                {
                    b.Navigation($$"""ArtistProfiles""");

                    b.Navigation($$"""ChildProjects""");

                    b.Navigation($$"""OtherLanguages""");

                    b.Navigation($$"""ProjectAttendees""");

                    b.Navigation($$"""ProjectContents""");

                    b.Navigation($$"""ProjectInfoSections""");

                    b.Navigation($$"""Questions""");

                    b.Navigation($$"""Users""");
                });

            // Questions on ProjectUser is the inverse of the optional Question.User relationship
            // above.
            modelBuilder.Entity($$"""FenveDex.Core.ProjectUser""", b =>
                {
                    b.Navigation($$"""Questions""");
                });
        }
    }
}
