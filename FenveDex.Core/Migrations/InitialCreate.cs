/*
 * Builds the application's starting MySQL schema: the ASP.NET Core Identity tables for users,
 * roles, claims, logins and tokens, a defaults table seeded with one row, and a group of tables
 * centred on Projects for content, attendees, users, views and questions. Up first sets the
 * database character set. It then creates tables so that every table a foreign key points at
 * already exists, seeds the defaults row and adds the indexes last. Down drops the same tables so
 * that each table that holds a foreign key goes before the table it points at, and no remaining
 * constraint can refuse a drop.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenveDex.Core.Migrations
{
    [DbContext(typeof(Db))]
    [Migration("20220101000000_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Setting utf8mb4 on the database before any table exists means a table or column
            // created without its own annotation still gets four-byte UTF-8. The per-table and
            // per-column annotations that follow state the same character set explicitly, so the
            // result does not depend on the server's default.
            migrationBuilder.AlterDatabase()
                .Annotation("MySql:CharSet", "utf8mb4");

            // Roles hold no foreign keys, so this table can be created first. AspNetRoleClaims and
            // AspNetUserRoles later point at its Id, so it must exist before either of them.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NormalizedName = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ConcurrencyStamp = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The key is a varchar(255) string rather than longtext because MySQL cannot
                    // index a TEXT-type column without a prefix length. Every string column below
                    // that becomes a key or a foreign key uses the same varchar(255) type.
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Users reference nothing, so this table is created before the claim, login,
            // role-link, token and ProjectUsers tables that all point at AspNetUsers.Id. The flags
            // (EmailConfirmed, PhoneNumberConfirmed, TwoFactorEnabled, LockoutEnabled) and
            // AccessFailedCount are non-null, so every insert must supply them. LockoutEnd is
            // nullable, so a user can have no lockout time at all.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    UserName = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NormalizedUserName = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NormalizedEmail = table.Column<string>(type: "varchar(256)", maxLength: 256, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EmailConfirmed = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PasswordHash = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SecurityStamp = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ConcurrencyStamp = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PhoneNumber = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PhoneNumberConfirmed = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TwoFactorEnabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    LockoutEnabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    AccessFailedCount = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Only Id is keyed here. The indexes on NormalizedUserName and NormalizedEmail
                    // are added near the end of Up, after all tables exist.
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // A standalone table whose columns overlap those of Projects: the XML encoding
            // position, opacity and alignment, the three QR pixel sizes, Use720AAC, the lock
            // duration and the event duration. EventDuration is non-null here but nullable on
            // Projects. It holds no foreign keys and nothing points at it, so it could be created
            // or dropped at any point.
            migrationBuilder.CreateTable(
                name: "DefaultSettings",
                columns: table => new
                {
                    DefaultSettingId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    GPUSetting = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    XMLEncodingOpacity = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationX = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationY = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationAlignH = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    XMLEncodingLocationAlignV = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    QRPixels480 = table.Column<int>(type: "int", nullable: false),
                    QRPixels720 = table.Column<int>(type: "int", nullable: false),
                    QRPixels1080 = table.Column<int>(type: "int", nullable: false),
                    Use720AAC = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IPAddressUserLockDurationInMinutes = table.Column<int>(type: "int", nullable: false),
                    EventDuration = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The IdentityColumn annotation on DefaultSettingId makes it AUTO_INCREMENT.
                    // The seed insert below writes 1 explicitly, and InnoDB then continues from 2
                    // for the next row inserted without an id.
                    table.PrimaryKey("PK_DefaultSettings", x => x.DefaultSettingId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Domains must exist before Projects, whose nullable DomainId points here. DomainName
            // is an unindexed longtext column, so the database neither requires unique names nor
            // speeds up a search by name.
            migrationBuilder.CreateTable(
                name: "Domains",
                columns: table => new
                {
                    DomainId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DomainName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Deleting a domain that a project still references is refused, because
                    // FK_Projects_Domains_DomainId declares no delete action.
                    table.PrimaryKey("PK_Domains", x => x.DomainId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // A standalone log table with no foreign keys. Started is required and Ended is
            // nullable, so a row can hold a start time with no end. AttendeesAdded and Errors are
            // non-null ints that every insert must supply, and ErrorMessages and ProjectsChecked
            // are free text.
            migrationBuilder.CreateTable(
                name: "EventBriteLogs",
                columns: table => new
                {
                    EventBriteLogId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Started = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    Ended = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    ProjectsChecked = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AttendeesAdded = table.Column<int>(type: "int", nullable: false),
                    Errors = table.Column<int>(type: "int", nullable: false),
                    ErrorMessages = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The log id is the only key and no other index is created on this table, so
                    // any query by time scans every row.
                    table.PrimaryKey("PK_EventBriteLogs", x => x.EventBriteLogId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Fonts reference nothing and nothing references them. Size is longtext rather than a
            // number, so the database accepts any string there, and IsSystemFont is a required
            // flag.
            migrationBuilder.CreateTable(
                name: "Fonts",
                columns: table => new
                {
                    FontId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Url = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Size = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsSystemFont = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // A font is identified only by FontId. Name and Url carry no unique
                    // constraint, so the same font can be stored twice.
                    table.PrimaryKey("PK_Fonts", x => x.FontId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Name is varchar(255) rather than longtext because the unique index IX_Tags_Name,
            // created at the end of Up, needs an indexable column. The column is nullable, and a
            // MySQL unique index lets several rows hold NULL, so only non-null names must be
            // unique.
            migrationBuilder.CreateTable(
                name: "Tags",
                columns: table => new
                {
                    TagId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(255)", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Nothing in this schema points at Tags. Projects stores its tags in the
                    // ProjectTags text column instead of a link table, so the database does not
                    // tie those values to rows here.
                    table.PrimaryKey("PK_Tags", x => x.TagId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // The first table with a foreign key, so it must come after AspNetRoles. Its Id is an
            // AUTO_INCREMENT int, unlike the string ids of roles and users.
            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    RoleId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ClaimType = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ClaimValue = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Each claim row has its own surrogate key, so the same claim type and value
                    // can be stored twice for one role.
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    // Cascade delete means removing a role also removes its claims in the same
                    // statement, so code that deletes a role does not need to clear them first.
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // The same layout as role claims, but attached to users. It can only be created after
            // AspNetUsers exists.
            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    UserId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ClaimType = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ClaimValue = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The surrogate Id is the only key, so duplicate claim rows for one user are
                    // allowed.
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    // Deleting a user removes that user's claims by cascade.
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links an external login (provider and provider key) to a local user. UserId is a
            // required foreign key, so every login row belongs to exactly one user.
            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ProviderKey = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ProviderDisplayName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    UserId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // With the composite key (LoginProvider, ProviderKey), one external identity
                    // can map to only one row and cannot be linked to two users. Because the key
                    // starts with LoginProvider, a lookup by user relies on
                    // IX_AspNetUserLogins_UserId, which is created later.
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    // Deleting a user removes that user's external logins by cascade.
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // A pure link table between users and roles, with no surrogate id. It is created after
            // both AspNetRoles and AspNetUsers because it points at each of them.
            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RoleId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The key (UserId, RoleId) stops the same role being assigned twice to a user.
                    // Because UserId leads the key, a lookup of users by role uses the separate
                    // IX_AspNetUserRoles_RoleId index instead.
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    // Deleting a role removes all of its user assignments.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a user removes all of that user's role assignments, so either side
                    // of the link can be deleted without clearing this table first.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Stores named token values per user and provider. Value is the only nullable column,
            // so a token row can exist with no value.
            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LoginProvider = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Value = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The three-column key allows one row per (user, provider, token name), so
                    // saving a token again must update the existing row rather than insert a new
                    // one. Worked size: 3 columns × 255 characters × 4 bytes for utf8mb4 = 3060
                    // bytes, which fits within InnoDB's 3072-byte index key limit.
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    // Deleting a user removes that user's tokens by cascade.
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // The central table, created after Domains and before every per-project table.
            // Display, streaming, DRM, scheduling, embedding and ticketing settings are flat
            // columns here rather than child rows, so each new setting is a new column.
            // Choice-like settings (StreamType, VideoPlayer, DRMType, UserLockType,
            // NickNameSetting, Layout, ChatSetting and the logging type) are plain non-null ints,
            // so the database accepts any integer, including 0. Name is the only required text
            // column. OpenDate is a DateTime while Created and the other timestamps are
            // DateTimeOffset.
            migrationBuilder.CreateTable(
                name: "Projects",
                columns: table => new
                {
                    ProjectId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DomainId = table.Column<int>(type: "int", nullable: true),
                    StreamType = table.Column<int>(type: "int", nullable: false),
                    VideoPlayer = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Created = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    RequiredServers = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingOpacity = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationX = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationY = table.Column<int>(type: "int", nullable: false),
                    XMLEncodingLocationAlignH = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    XMLEncodingLocationAlignV = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    QRPixels480 = table.Column<int>(type: "int", nullable: false),
                    QRPixels720 = table.Column<int>(type: "int", nullable: false),
                    QRPixels1080 = table.Column<int>(type: "int", nullable: false),
                    Use720AAC = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsArchived = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    YouboraLoggingType = table.Column<int>(type: "int", nullable: false),
                    CustomPlayerKey = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IFrameCSP = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EnableWowzaSecureTokenIPAddressRestriction = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    WowzaSecureTokenSecret = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FastlyStreamId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsLoggingDisabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsPeer5Enabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsDynamicEvent = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    EndOfEventImage = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsEndOfEventEnabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TechnicalDifficultiesImage = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsTechnicalDifficultiesEnabled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    LogViewTime = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DRMType = table.Column<int>(type: "int", nullable: false),
                    HLSLicenseAcquisitionURL = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HLSCertificateURL = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DASHStreamUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DASHPlayreadyLicenseAcquisitionURL = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DASHWidevineLicenseAcquisitionURL = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    UseOldCSS = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    UserLockType = table.Column<int>(type: "int", nullable: false),
                    IPAddressUserLockDurationInMinutes = table.Column<int>(type: "int", nullable: false),
                    AnotherDeviceBackgroundStyle = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsTALRERIOProject = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TALRERIOSubTitle = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TALRERIODescription = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TALRERIOBackground = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TALRERIOHashTags = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TALRERIOEventDate = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HeaderScript = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BodyScript = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FooterScript = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ProjectTags = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DefaultLanguage = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DisableCookieConsent = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsIframe = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    ParentProjectId = table.Column<int>(type: "int", nullable: true),
                    OpenDate = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    EventDuration = table.Column<int>(type: "int", nullable: true),
                    TimezoneLocale = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DisableCountdown = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CountdownBackground = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    VideoBackgroundPoster = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ClientHosted = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    AnonymousStreamUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HostedStreamEmbed = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AnonymousPassword = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NickNameSetting = table.Column<int>(type: "int", nullable: false),
                    PlayerControlsColor = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventBackgroundColor = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventForegroundColor = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Title = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BrowserTabTitle = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IntroText = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PostVideoText = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    QuestionText = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HideHeader = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    HideFooter = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    FullWidth = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Layout = table.Column<int>(type: "int", nullable: false),
                    ChatSetting = table.Column<int>(type: "int", nullable: false),
                    CustomLogoUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CustomCssUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CustomFontUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Key = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventBriteAPIKey = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventBriteEventId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventBriteLastChecked = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    EventBriteMaxAttendeeId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // ProjectId is the only key. The two foreign-key columns below get their own
                    // indexes later in Up.
                    table.PrimaryKey("PK_Projects", x => x.ProjectId);
                    // DomainId is nullable, so a project can have no domain. No delete action is
                    // given, so a domain still in use cannot be deleted; it is neither cascaded
                    // nor set to null.
                    table.ForeignKey(
                        name: "FK_Projects_Domains_DomainId",
                        column: x => x.DomainId,
                        principalTable: "Domains",
                        principalColumn: "DomainId");
                    // A self-reference: ParentProjectId points at another row of this same table,
                    // which works because the primary key is declared in this CreateTable. With no
                    // delete action, a project that is still named as a parent cannot be deleted
                    // until its child projects are removed or repointed.
                    table.ForeignKey(
                        name: "FK_Projects_Projects_ParentProjectId",
                        column: x => x.ParentProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Created after Projects because every profile must belong to one: ProjectId and Name
            // are both required.
            migrationBuilder.CreateTable(
                name: "ArtistProfiles",
                columns: table => new
                {
                    ArtistProfileId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Description = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WebsiteUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PictureUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Hashtags = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Profiles are keyed by their own id, so one project can have any number of
                    // them.
                    table.PrimaryKey("PK_ArtistProfiles", x => x.ArtistProfileId);
                    // Deleting a project deletes its artist profiles. That delete cascades again
                    // to ArtistProfileInfoSection, so one project delete can reach two levels
                    // down.
                    table.ForeignKey(
                        name: "FK_ArtistProfiles_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Lists language names per project. No unique constraint covers (ProjectId, Name), so
            // a project can list the same name twice.
            migrationBuilder.CreateTable(
                name: "Languages",
                columns: table => new
                {
                    LanguageId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Languages are keyed by their own id rather than by name.
                    table.PrimaryKey("PK_Languages", x => x.LanguageId);
                    // Deleting a project removes its language rows.
                    table.ForeignKey(
                        name: "FK_Languages_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Attendee records for a project. Email and EmailUpperCase are stored separately, and
            // the database does not derive one from the other, so code that writes one must set
            // both for them to agree. Created and Changed are required, TimeTicketUsed is
            // nullable, and CheckedIn, Cancelled and Refunded are required flags. Key and the
            // external id columns are unindexed longtext, so searching by them can only narrow
            // rows through the ProjectId index.
            migrationBuilder.CreateTable(
                name: "ProjectAttendee",
                columns: table => new
                {
                    ProjectAttendeeId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Key = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventBriteId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EventId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EmailUpperCase = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OrderId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Created = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    Changed = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    TicketClassId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TicketClassName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CheckedIn = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Cancelled = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Refunded = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TimeTicketUsed = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    IPAddress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Each attendee row has its own surrogate key. Nothing stops two rows in one
                    // project from holding the same email or key.
                    table.PrimaryKey("PK_ProjectAttendee", x => x.ProjectAttendeeId);
                    // Deleting a project removes all of its attendee rows.
                    table.ForeignKey(
                        name: "FK_ProjectAttendee_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Per-project content blocks. Language is free text, not a foreign key to Languages,
            // so the database does not check that a content row's language is one listed for the
            // project.
            migrationBuilder.CreateTable(
                name: "ProjectContents",
                columns: table => new
                {
                    ProjectContentId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Language = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Content = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Content rows are keyed by their own id, so a project can hold several rows
                    // with the same Language and Name.
                    table.PrimaryKey("PK_ProjectContents", x => x.ProjectContentId);
                    // Deleting a project removes its content rows.
                    table.ForeignKey(
                        name: "FK_ProjectContents_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Ordered info sections of a project, with the same column layout as
            // ArtistProfileInfoSection. OrderBy is a plain required int with no unique constraint,
            // so two sections can share a position. MobileState is a required int whose values the
            // schema does not limit.
            migrationBuilder.CreateTable(
                name: "ProjectInfoSections",
                columns: table => new
                {
                    ProjectInfoSectionId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Title = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Content = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HasSpacer = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OrderBy = table.Column<int>(type: "int", nullable: false),
                    MobileState = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Sections are keyed by their own id, independent of OrderBy.
                    table.PrimaryKey("PK_ProjectInfoSections", x => x.ProjectInfoSectionId);
                    // Deleting a project removes its info sections.
                    table.ForeignKey(
                        name: "FK_ProjectInfoSections_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Project membership rows. UserId is a nullable varchar(255) matching AspNetUsers.Id,
            // so a project user can exist without an Identity account. ProjectId is required.
            // Server and GPU are required ints. IsModerator, IsAdmin, IsMuted and IsTemporaryUser
            // are required flags, and PasswordSet and IPAddressLastSetOnLogin are nullable
            // timestamps.
            migrationBuilder.CreateTable(
                name: "ProjectUsers",
                columns: table => new
                {
                    ProjectUserId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    UserId = table.Column<string>(type: "varchar(255)", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FullName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Key = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ChatKey = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Created = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    Server = table.Column<int>(type: "int", nullable: false),
                    GPU = table.Column<int>(type: "int", nullable: false),
                    EmailGreeting = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SuppliedPassword = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsModerator = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsAdmin = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PasswordSet = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    IsMuted = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IPAddress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IPAddressLastSetOnLogin = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    IsTemporaryUser = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // ProjectUserId is the int that Questions.UserId refers to; it is not the
                    // string Identity id.
                    table.PrimaryKey("PK_ProjectUsers", x => x.ProjectUserId);
                    // No delete action here: deleting an Identity user who still has ProjectUsers
                    // rows is refused, unlike the Identity child tables, which cascade.
                    table.ForeignKey(
                        name: "FK_ProjectUsers_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id");
                    // Deleting a project removes its project users by cascade.
                    table.ForeignKey(
                        name: "FK_ProjectUsers_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // One row per recorded view of a project. ViewType is a required int. ProjectUserKey,
            // CookieId and IPAddress are plain text with no foreign key, so a view row keeps its
            // values whether or not a matching ProjectUsers row exists.
            migrationBuilder.CreateTable(
                name: "ProjectViews",
                columns: table => new
                {
                    ProjectViewId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ViewType = table.Column<int>(type: "int", nullable: false),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    ProjectUserKey = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CookieId = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IPAddress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Time = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false)
                },
                constraints: table =>
                {
                    // Views are keyed by an AUTO_INCREMENT id, so every recorded view is a new
                    // row.
                    table.PrimaryKey("PK_ProjectViews", x => x.ProjectViewId);
                    // Deleting a project removes its view history.
                    table.ForeignKey(
                        name: "FK_ProjectViews_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Created after ArtistProfiles because it points at that table. It has the same
            // columns as ProjectInfoSections, but is attached to a profile instead of a project.
            migrationBuilder.CreateTable(
                name: "ArtistProfileInfoSection",
                columns: table => new
                {
                    ArtistProfileInfoSectionId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ArtistProfileId = table.Column<int>(type: "int", nullable: false),
                    Title = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Content = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HasSpacer = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OrderBy = table.Column<int>(type: "int", nullable: false),
                    MobileState = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Sections are keyed by their own id, and OrderBy is not unique within a
                    // profile.
                    table.PrimaryKey("PK_ArtistProfileInfoSection", x => x.ArtistProfileInfoSectionId);
                    // Deleting a profile removes its sections. Since deleting a project removes
                    // its profiles, a project delete also reaches these rows.
                    table.ForeignKey(
                        name: "FK_ArtistProfileInfoSection_ArtistProfiles_ArtistProfileId",
                        column: x => x.ArtistProfileId,
                        principalTable: "ArtistProfiles",
                        principalColumn: "ArtistProfileId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Created last because it points at ProjectUsers, at Projects and at itself. UserId is
            // a nullable int referring to ProjectUsers.ProjectUserId. TempUserId carries no
            // constraint, so the database does not check its value. ResponseToId links a question
            // to the one it answers, and IsHidden is required while HiddenOn is nullable.
            migrationBuilder.CreateTable(
                name: "Questions",
                columns: table => new
                {
                    QuestionId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    UserId = table.Column<int>(type: "int", nullable: true),
                    TempUserId = table.Column<int>(type: "int", nullable: true),
                    ProjectId = table.Column<int>(type: "int", nullable: false),
                    Content = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Added = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: false),
                    IsHidden = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    HiddenOn = table.Column<DateTimeOffset>(type: "datetime(6)", nullable: true),
                    ResponseToId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // QuestionId is also the target of ResponseToId in this same table.
                    table.PrimaryKey("PK_Questions", x => x.QuestionId);
                    // No delete action: a project user who still has questions cannot be deleted
                    // directly until those questions are removed or their UserId is cleared.
                    table.ForeignKey(
                        name: "FK_Questions_ProjectUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "ProjectUsers",
                        principalColumn: "ProjectUserId");
                    // Deleting a project removes its questions by cascade.
                    table.ForeignKey(
                        name: "FK_Questions_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "ProjectId",
                        onDelete: ReferentialAction.Cascade);
                    // A self-reference with no delete action: a question that still has responses
                    // cannot be deleted until the replies are removed or their ResponseToId is set
                    // to null.
                    table.ForeignKey(
                        name: "FK_Questions_Questions_ResponseToId",
                        column: x => x.ResponseToId,
                        principalTable: "Questions",
                        principalColumn: "QuestionId");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Seeds the single defaults row with an explicit id of 1. Values are matched to
            // columns by position across the three arrays. For example, the second column,
            // EventDuration, receives 90, the fourth, IPAddressUserLockDurationInMinutes, receives
            // 120, and the last, XMLEncodingOpacity, receives 100. Adding a column here means
            // inserting its name, type and value at the same index in all three arrays. The insert
            // runs after DefaultSettings exists, and Down removes the row by dropping the table.
            migrationBuilder.InsertData(
                table: "DefaultSettings",
                columns: new[] { "DefaultSettingId", "EventDuration", "GPUSetting", "IPAddressUserLockDurationInMinutes", "QRPixels1080", "QRPixels480", "QRPixels720", "Use720AAC", "XMLEncodingLocationAlignH", "XMLEncodingLocationAlignV", "XMLEncodingLocationX", "XMLEncodingLocationY", "XMLEncodingOpacity" },
                columnTypes: new[] { "int", "int", "longtext", "int", "int", "int", "int", "tinyint(1)", "longtext", "longtext", "int", "int", "int" },
                values: new object[] { 1, 90, "2,6,6,4", 120, 10, 3, 6, false, "hcenter", "vcenter", 0, 0, 100 });

            // Indexes are added only after every table and the seed row exist. Each one covers a
            // foreign-key column, so reading a parent's children (here, a profile's sections) does
            // not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ArtistProfileInfoSection_ArtistProfileId",
                table: "ArtistProfileInfoSection",
                column: "ArtistProfileId");

            // Supports fetching a project's artist profiles and the cascade from a deleted
            // project.
            migrationBuilder.CreateIndex(
                name: "IX_ArtistProfiles_ProjectId",
                table: "ArtistProfiles",
                column: "ProjectId");

            // Lets role claims be looked up by role.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // A unique index on NormalizedName means two roles cannot share a normalized name.
            // Rows whose NormalizedName is NULL are not counted as duplicates under MySQL's
            // unique-index rules.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true);

            // Supports lookups of a user's claims.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            // Needed because the login table's key starts with LoginProvider, not UserId.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            // Covers the RoleId side of the (UserId, RoleId) key, which cannot serve lookups that
            // start from a role.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // EmailIndex is not unique, so the database accepts several users with the same
            // normalized email. Only the user-name index below enforces uniqueness.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            // Unique: two users cannot share a normalized user name. As with roles, NULL values do
            // not conflict.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true);

            // Supports reading a project's language list.
            migrationBuilder.CreateIndex(
                name: "IX_Languages_ProjectId",
                table: "Languages",
                column: "ProjectId");

            // The only index on attendees, so every attendee search should filter by project first
            // to use it.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectAttendee_ProjectId",
                table: "ProjectAttendee",
                column: "ProjectId");

            // Supports reading a project's content rows.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectContents_ProjectId",
                table: "ProjectContents",
                column: "ProjectId");

            // Supports reading a project's info sections. OrderBy is not included, so sorting
            // happens after the rows are fetched.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectInfoSections_ProjectId",
                table: "ProjectInfoSections",
                column: "ProjectId");

            // Supports finding every project on a domain, and the check made when a domain delete
            // is attempted.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_DomainId",
                table: "Projects",
                column: "DomainId");

            // Supports finding a project's child projects through ParentProjectId.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_ParentProjectId",
                table: "Projects",
                column: "ParentProjectId");

            // Supports listing a project's users.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectUsers_ProjectId",
                table: "ProjectUsers",
                column: "ProjectId");

            // Supports finding every project membership of an Identity user.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectUsers_UserId",
                table: "ProjectUsers",
                column: "UserId");

            // Supports counting or listing views per project.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectViews_ProjectId",
                table: "ProjectViews",
                column: "ProjectId");

            // Supports listing a project's questions.
            migrationBuilder.CreateIndex(
                name: "IX_Questions_ProjectId",
                table: "Questions",
                column: "ProjectId");

            // Supports finding the replies to a question, and the check that refuses to delete a
            // question that still has replies.
            migrationBuilder.CreateIndex(
                name: "IX_Questions_ResponseToId",
                table: "Questions",
                column: "ResponseToId");

            // Supports finding the questions posted by a project user.
            migrationBuilder.CreateIndex(
                name: "IX_Questions_UserId",
                table: "Questions",
                column: "UserId");

            // Unique on Name: creating a second tag with an existing non-null name fails at the
            // database.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Name",
                table: "Tags",
                column: "Name",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping starts with tables that nothing references. ArtistProfileInfoSection must
            // go before ArtistProfiles, which it points at.
            migrationBuilder.DropTable(
                name: "ArtistProfileInfoSection");

            // Role claims go before AspNetRoles, which they reference.
            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            // User claims go before AspNetUsers.
            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            // External logins go before AspNetUsers.
            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            // The user-role link points at both roles and users, so it must go before either of
            // them.
            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            // Tokens go before AspNetUsers.
            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            // Standalone, and dropping it also removes the seeded row.
            migrationBuilder.DropTable(
                name: "DefaultSettings");

            // Standalone log table, so it can be dropped at any point.
            migrationBuilder.DropTable(
                name: "EventBriteLogs");

            // Standalone; nothing references fonts.
            migrationBuilder.DropTable(
                name: "Fonts");

            // Languages reference Projects, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "Languages");

            // Attendees reference Projects, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "ProjectAttendee");

            // Content rows reference Projects, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "ProjectContents");

            // Info sections reference Projects, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "ProjectInfoSections");

            // Views reference Projects, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "ProjectViews");

            // Questions point at ProjectUsers, Projects and themselves, so they must go before
            // ProjectUsers and Projects are dropped.
            migrationBuilder.DropTable(
                name: "Questions");

            // Standalone; nothing references tags.
            migrationBuilder.DropTable(
                name: "Tags");

            // Profiles go after their sections and before Projects.
            migrationBuilder.DropTable(
                name: "ArtistProfiles");

            // Roles can go now that role claims and user-role links are gone.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            // Project users go after Questions and before both AspNetUsers and Projects, since
            // they point at both.
            migrationBuilder.DropTable(
                name: "ProjectUsers");

            // Users are dropped only after every table that pointed at them: claims, logins, role
            // links, tokens and ProjectUsers.
            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // Every per-project table is gone by this point, and the self-reference through
            // ParentProjectId does not block dropping the table itself.
            migrationBuilder.DropTable(
                name: "Projects");

            // Domains go last because Projects, the only table pointing at them, has already been
            // dropped.
            migrationBuilder.DropTable(
                name: "Domains");
        }
    }
}
