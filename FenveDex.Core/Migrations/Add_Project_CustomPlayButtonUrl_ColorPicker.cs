/*
 * Adds one nullable text column, CustomPlayButtonUrl, to the Projects table, removes it again on
 * rollback, and records the whole entity model as it stands once that column exists. EF Core runs
 * Up when the database moves forward past this migration and Down when it moves back, with
 * migrations ordered by their ids. BuildTargetModel touches no database; it rebuilds, by entity
 * name strings, every entity, column type, key, index, seed row and relationship so tooling can
 * compare this step's model with the next one. The schema methods and the model must agree: the
 * column added in Up appears among the Project properties in the model, and Down undoes exactly
 * what Up does.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace FenveDex.Core.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to the context type it names, so it is only
    /// picked up when migrations run for that context. The Migration attribute supplies the id that
    /// EF Core sorts migrations by and writes into its history table after Up runs, so changing the
    /// id makes an applied migration look unapplied.
    /// </summary>
    [DbContext(typeof(Db))]
    [Migration("20220916070120_Add_Project_CustomPlayButtonUrl_ColorPicker")]
    public class Add_Project_CustomPlayButtonUrl_ColorPicker : Migration
    {
        /// <summary>
        /// The column is added as nullable, so existing Projects rows need no default and hold null
        /// afterwards. No store type is passed, so the provider chooses its default mapping for
        /// string; the target model below records it as longtext with the utf8mb4 character set.
        /// Code reading the property has to cope with null for every project that existed before
        /// this ran.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The builder returns an operation object meant for further fluent setup. Assigning it
            // to the discard drops it without changing what the migration does, and the same
            // pattern runs through this file.
            _ = migrationBuilder.AddColumn<string>(
                name: "CustomPlayButtonUrl",
                table: "Projects",
                nullable: true);
        }
        /// <summary>
        /// Reverses Up by dropping the column, so any values stored in it are lost. Applying Up
        /// again brings the column back empty, with null in every row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            _ = migrationBuilder.DropColumn(
                name: "CustomPlayButtonUrl",
                table: "Projects");
        }
        /// <summary>
        /// Entities are named by strings rather than CLR types, so this model does not depend on
        /// the current classes. They are declared in two passes: first each entity's properties,
        /// key, indexes and table, then, further down, its relationships, added by calling Entity
        /// again with the same name. That second call extends the same entity rather than creating
        /// another one.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 64 makes EF shorten any generated table, key, index or
            // constraint name longer than 64 characters. The ProductVersion annotation records
            // which EF Core build produced the model and has no effect on the schema.
            _ = modelBuilder
                .HasAnnotation("ProductVersion", "3.1.9")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            // The role key is varchar(255) rather than longtext because it is the primary key and
            // the target of the RoleId foreign keys in role claims and user roles. Those columns
            // carry the same type so the constraints line up.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b =>
                {
                    _ = b.Property<string>("Id")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    // As a concurrency token, the original stamp goes into the WHERE clause of
                    // every UPDATE or DELETE of a role. If another writer changed it in between,
                    // no row matches and EF raises a concurrency exception instead of overwriting.
                    _ = b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken()
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Name")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("NormalizedName")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    _ = b.HasKey("Id");

                    // The unique index stops two roles from sharing a normalized name, and the
                    // bounded varchar(256) type is what allows the column to be indexed. HasName
                    // fixes the index name as RoleNameIndex instead of an EF-generated one.
                    _ = b.HasIndex("NormalizedName")
                        .IsUnique()
                        .HasName("RoleNameIndex");

                    _ = b.ToTable("AspNetRoles");
                });

            // Role claims use an int key generated by the database on insert, so new rows are
            // saved without an Id and get one back. RoleId is IsRequired, giving a NOT NULL column
            // that matches the required relationship to roles declared later in this method.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
                {
                    _ = b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("ClaimType")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("ClaimValue")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("RoleId")
                        .IsRequired()
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("Id");

                    // Indexing the foreign key lets EF load, or cascade-delete, the claims of one
                    // role without scanning the whole table. Each foreign key column below is
                    // indexed the same way.
                    _ = b.HasIndex("RoleId");

                    _ = b.ToTable("AspNetRoleClaims");
                });

            // The user key is varchar(255), the same type as every UserId column that points at
            // it: claims, logins, user roles, tokens and project users. A mismatch would keep
            // those foreign keys from matching.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUser", b =>
                {
                    _ = b.Property<string>("Id")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<int>("AccessFailedCount")
                        .HasColumnType("int");

                    // This concurrency token works like the role stamp above: a user UPDATE or
                    // DELETE fails with a concurrency exception if the stored stamp no longer
                    // matches the value EF loaded.
                    _ = b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken()
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    // In this model bool properties map to tinyint(1) columns, which hold 0 or 1.
                    _ = b.Property<bool>("EmailConfirmed")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("LockoutEnabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<DateTimeOffset?>("LockoutEnd")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("NormalizedEmail")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("NormalizedUserName")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("PasswordHash")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("PhoneNumber")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("PhoneNumberConfirmed")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("SecurityStamp")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("TwoFactorEnabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("UserName")
                        .HasMaxLength(256)
                        .HasColumnType("varchar(256) CHARACTER SET utf8mb4");

                    _ = b.HasKey("Id");

                    // EmailIndex is not unique but UserNameIndex is. The database therefore lets
                    // several users share one normalized email while rejecting a second user with
                    // the same normalized user name.
                    _ = b.HasIndex("NormalizedEmail")
                        .HasName("EmailIndex");

                    _ = b.HasIndex("NormalizedUserName")
                        .IsUnique()
                        .HasName("UserNameIndex");

                    _ = b.ToTable("AspNetUsers");
                });

            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
                {
                    _ = b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("ClaimType")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("ClaimValue")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("UserId")
                        .IsRequired()
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("Id");

                    _ = b.HasIndex("UserId");

                    _ = b.ToTable("AspNetUserClaims");
                });

            // Logins have no surrogate id; the pair LoginProvider plus ProviderKey is the key. One
            // provider key under one provider can therefore belong to only one user, while a
            // single user can hold many logins through UserId.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
                {
                    _ = b.Property<string>("LoginProvider")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("ProviderKey")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("ProviderDisplayName")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("UserId")
                        .IsRequired()
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("LoginProvider", "ProviderKey");

                    _ = b.HasIndex("UserId");

                    _ = b.ToTable("AspNetUserLogins");
                });

            // The link rows are keyed by the pair (UserId, RoleId), so a user holds a given role
            // at most once.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
                {
                    _ = b.Property<string>("UserId")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("RoleId")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("UserId", "RoleId");

                    // The composite key leads with UserId, so it cannot serve searches by RoleId
                    // alone. This separate index covers finding the users in a role and the
                    // cascade when a role is deleted.
                    _ = b.HasIndex("RoleId");

                    _ = b.ToTable("AspNetUserRoles");
                });

            // Tokens are keyed by UserId, LoginProvider and Name together, so each user stores at
            // most one value per provider and name. A second row with the same three values is
            // rejected by the key.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
                {
                    _ = b.Property<string>("UserId")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("LoginProvider")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Name")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Value")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.HasKey("UserId", "LoginProvider", "Name");

                    _ = b.ToTable("AspNetUserTokens");
                });

            // Name is IsRequired, giving a NOT NULL column. ProjectId is a non-nullable int, and
            // with the required relationship declared later, every artist profile belongs to
            // exactly one project.
            _ = modelBuilder.Entity("FenveDex.Core.ArtistProfile", b =>
                {
                    _ = b.Property<int>("ArtistProfileId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("Description")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Hashtags")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("PictureUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<string>("WebsiteUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.HasKey("ArtistProfileId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("ArtistProfiles");
                });

            // Each section belongs to one artist profile through the non-nullable ArtistProfileId.
            // ToTable below gives the singular name ArtistProfileInfoSection, which is the table
            // name queries and later migrations must use.
            _ = modelBuilder.Entity("FenveDex.Core.ArtistProfileInfoSection", b =>
                {
                    _ = b.Property<int>("ArtistProfileInfoSectionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<int>("ArtistProfileId")
                        .HasColumnType("int");

                    _ = b.Property<string>("Content")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("HasSpacer")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<int>("MobileState")
                        .HasColumnType("int");

                    _ = b.Property<int>("OrderBy")
                        .HasColumnType("int");

                    _ = b.Property<string>("Title")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.HasKey("ArtistProfileInfoSectionId");

                    _ = b.HasIndex("ArtistProfileId");

                    _ = b.ToTable("ArtistProfileInfoSection");
                });

            // The settings table has no relationships. GPUSetting is its only IsRequired string
            // column, so any row, including the seed row below, must supply a value for it.
            _ = modelBuilder.Entity("FenveDex.Core.DefaultSetting", b =>
                {
                    _ = b.Property<int>("DefaultSettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<int>("EventDuration")
                        .HasColumnType("int");

                    _ = b.Property<string>("GPUSetting")
                        .IsRequired()
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("IPAddressUserLockDurationInMinutes")
                        .HasColumnType("int");

                    _ = b.Property<int>("QRPixels1080")
                        .HasColumnType("int");

                    _ = b.Property<int>("QRPixels480")
                        .HasColumnType("int");

                    _ = b.Property<int>("QRPixels720")
                        .HasColumnType("int");

                    _ = b.Property<bool>("Use720AAC")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("XMLEncodingLocationAlignH")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("XMLEncodingLocationAlignV")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("XMLEncodingLocationX")
                        .HasColumnType("int");

                    _ = b.Property<int>("XMLEncodingLocationY")
                        .HasColumnType("int");

                    _ = b.Property<int>("XMLEncodingOpacity")
                        .HasColumnType("int");

                    _ = b.HasKey("DefaultSettingId");

                    _ = b.ToTable("DefaultSettings");

                    // The seed row must give DefaultSettingId 1 explicitly even though the column
                    // is generated on add, because seed rows are matched by key. If a later model
                    // changes a value in this object, the next migration emits an UPDATE of row 1
                    // rather than a new insert; removing the object would emit a DELETE.
                    _ = b.HasData(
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

            // Domains hold only an id and a name. The name is unindexed longtext, so nothing at
            // the database level makes it unique. Projects refer to a domain through their
            // optional DomainId.
            _ = modelBuilder.Entity("FenveDex.Core.Domain", b =>
                {
                    _ = b.Property<int>("DomainId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("DomainName")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.HasKey("DomainId");

                    _ = b.ToTable("Domains");
                });

            // This log entity stands alone with no foreign keys. Started is a required timestamp
            // while Ended is nullable, so a row can exist with a start time and no end time yet.
            _ = modelBuilder.Entity("FenveDex.Core.EventBriteLog", b =>
                {
                    _ = b.Property<int>("EventBriteLogId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<int>("AttendeesAdded")
                        .HasColumnType("int");

                    _ = b.Property<DateTimeOffset?>("Ended")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("ErrorMessages")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("Errors")
                        .HasColumnType("int");

                    _ = b.Property<string>("ProjectsChecked")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset>("Started")
                        .HasColumnType("datetime(6)");

                    _ = b.HasKey("EventBriteLogId");

                    _ = b.ToTable("EventBriteLogs");
                });

            // Each language row belongs to one project through ProjectId, and the later
            // relationship names the project's collection OtherLanguages. Project's
            // DefaultLanguage is a separate text column, not a link to this table.
            _ = modelBuilder.Entity("FenveDex.Core.Language", b =>
                {
                    _ = b.Property<int>("LanguageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("Name")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.HasKey("LanguageId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("Languages");
                });

            // Project is the principal of most relationships in this model. Its ints and bools are
            // non-nullable and so NOT NULL, while its strings may be null except Name, the only
            // IsRequired one. Its child tables depend on it through required, cascading foreign
            // keys declared later.
            _ = modelBuilder.Entity("FenveDex.Core.Project", b =>
                {
                    _ = b.Property<int>("ProjectId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("AnonymousPassword")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("AnonymousStreamUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("AnotherDeviceBackgroundStyle")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("BodyScript")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ChatSetting")
                        .HasColumnType("int");

                    _ = b.Property<bool>("ClientHosted")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("CountdownBackground")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset>("Created")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("CustomCssUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("CustomFontUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("CustomLogoUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    // This is the column added by Up. It is longtext utf8mb4 with no IsRequired,
                    // matching the nullable AddColumn above.
                    _ = b.Property<string>("CustomPlayButtonUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("CustomPlayerKey")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("DASHPlayreadyLicenseAcquisitionURL")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("DASHStreamUrl")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("DASHWidevineLicenseAcquisitionURL")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("DRMType")
                        .HasColumnType("int");

                    _ = b.Property<string>("DefaultLanguage")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("DisableCookieConsent")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("DisableCountdown")
                        .HasColumnType("tinyint(1)");

                    // DomainId and ParentProjectId are int?, so a project may have no domain and
                    // no parent. EventDuration is nullable here as well, unlike the non-nullable
                    // EventDuration in the settings table.
                    _ = b.Property<int?>("DomainId")
                        .HasColumnType("int");

                    _ = b.Property<bool>("EnableWowzaSecureTokenIPAddressRestriction")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("EndOfEventImage")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EventBriteAPIKey")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EventBriteEventId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset?>("EventBriteLastChecked")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("EventBriteMaxAttendeeId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int?>("EventDuration")
                        .HasColumnType("int");

                    _ = b.Property<string>("FastlyStreamId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("FooterScript")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("FullWidth")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("HLSCertificateURL")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("HLSLicenseAcquisitionURL")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("HeaderScript")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("HideFooter")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("HideHeader")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("HostedStreamEmbed")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("IFrameCSP")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("IPAddressUserLockDurationInMinutes")
                        .HasColumnType("int");

                    _ = b.Property<string>("IntroText")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("IsArchived")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsDynamicEvent")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsEndOfEventEnabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsIframe")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsLoggingDisabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsPeer5Enabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsTechnicalDifficultiesEnabled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsTALRERIOProject")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("Key")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("Layout")
                        .HasColumnType("int");

                    _ = b.Property<bool>("LogViewTime")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("NickNameSetting")
                        .HasColumnType("int");

                    // OpenDate is a DateTime? while the entity's other timestamps are
                    // DateTimeOffset. All of them map to datetime(6), a column type with
                    // microsecond precision and no stored time-zone offset.
                    _ = b.Property<DateTime?>("OpenDate")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<int?>("ParentProjectId")
                        .HasColumnType("int");

                    _ = b.Property<string>("PostVideoText")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("ProjectTags")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("QRPixels1080")
                        .HasColumnType("int");

                    _ = b.Property<int>("QRPixels480")
                        .HasColumnType("int");

                    _ = b.Property<int>("QRPixels720")
                        .HasColumnType("int");

                    _ = b.Property<string>("QuestionText")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("RequiredServers")
                        .HasColumnType("int");

                    _ = b.Property<int>("StreamType")
                        .HasColumnType("int");

                    _ = b.Property<string>("TechnicalDifficultiesImage")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TimezoneLocale")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Title")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TALRERIOBackground")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TALRERIODescription")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TALRERIOEventDate")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TALRERIOHashTags")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TALRERIOSubTitle")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("Use720AAC")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("UseOldCSS")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<int>("UserLockType")
                        .HasColumnType("int");

                    _ = b.Property<string>("VideoBackgroundPoster")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("VideoPlayer")
                        .HasColumnType("int");

                    _ = b.Property<string>("WowzaSecureTokenSecret")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("XMLEncodingLocationAlignH")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("XMLEncodingLocationAlignV")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("XMLEncodingLocationX")
                        .HasColumnType("int");

                    _ = b.Property<int>("XMLEncodingLocationY")
                        .HasColumnType("int");

                    _ = b.Property<int>("XMLEncodingOpacity")
                        .HasColumnType("int");

                    _ = b.Property<int>("YouboraLoggingType")
                        .HasColumnType("int");

                    // The two indexes cover the optional foreign keys DomainId and
                    // ParentProjectId, which are used both to find a domain's projects and a
                    // project's children.
                    _ = b.HasKey("ProjectId");

                    _ = b.HasIndex("DomainId");

                    _ = b.HasIndex("ParentProjectId");

                    _ = b.ToTable("Projects");
                });

            // Created and Changed are required timestamps, while TimeTicketUsed is nullable. Email
            // and EmailUpperCase are both unindexed longtext. The table keeps the singular name
            // ProjectAttendee given by ToTable below.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectAttendee", b =>
                {
                    _ = b.Property<int>("ProjectAttendeeId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<bool>("Cancelled")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<DateTimeOffset>("Changed")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<bool>("CheckedIn")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<DateTimeOffset>("Created")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("Email")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EmailUpperCase")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EventBriteId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EventId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("IPAddress")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Key")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Name")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("OrderId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<bool>("Refunded")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("TicketClassId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("TicketClassName")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset?>("TimeTicketUsed")
                        .HasColumnType("datetime(6)");

                    _ = b.HasKey("ProjectAttendeeId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("ProjectAttendee");
                });

            // Language here is a free text column, not a foreign key to the Languages table, so
            // the database does not check its value against that table.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectContent", b =>
                {
                    _ = b.Property<int>("ProjectContentId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("Content")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Language")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("Name")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.HasKey("ProjectContentId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("ProjectContents");
                });

            _ = modelBuilder.Entity("FenveDex.Core.ProjectInfoSection", b =>
                {
                    _ = b.Property<int>("ProjectInfoSectionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("Content")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<bool>("HasSpacer")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<int>("MobileState")
                        .HasColumnType("int");

                    _ = b.Property<int>("OrderBy")
                        .HasColumnType("int");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<string>("Title")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.HasKey("ProjectInfoSectionId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("ProjectInfoSections");
                });

            // UserId is a nullable varchar(255), the same type as the user key it references.
            // Because that relationship is not IsRequired, a project user row can exist with no
            // linked user account.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectUser", b =>
                {
                    _ = b.Property<int>("ProjectUserId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("ChatKey")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset>("Created")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("Email")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("EmailGreeting")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("FullName")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("GPU")
                        .HasColumnType("int");

                    _ = b.Property<string>("IPAddress")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset?>("IPAddressLastSetOnLogin")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<bool>("IsAdmin")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsModerator")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsMuted")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<bool>("IsTemporaryUser")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<string>("Key")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset?>("PasswordSet")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<int>("Server")
                        .HasColumnType("int");

                    _ = b.Property<string>("SuppliedPassword")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("UserId")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("ProjectUserId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.HasIndex("UserId");

                    _ = b.ToTable("ProjectUsers");
                });

            // Each view row belongs to one project. Time is required, and ViewType is a
            // non-nullable int.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectView", b =>
                {
                    _ = b.Property<int>("ProjectViewId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("CookieId")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<string>("IPAddress")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<string>("ProjectUserKey")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset>("Time")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<int>("ViewType")
                        .HasColumnType("int");

                    _ = b.HasKey("ProjectViewId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.ToTable("ProjectViews");
                });

            // Only ProjectId is required among the foreign keys. ResponseToId, UserId and
            // TempUserId are nullable, and TempUserId has neither an index nor a relationship in
            // this model, so the database does not check its values.
            _ = modelBuilder.Entity("FenveDex.Core.Question", b =>
                {
                    _ = b.Property<int>("QuestionId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<DateTimeOffset>("Added")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<string>("Content")
                        .HasColumnType("longtext CHARACTER SET utf8mb4");

                    _ = b.Property<DateTimeOffset?>("HiddenOn")
                        .HasColumnType("datetime(6)");

                    _ = b.Property<bool>("IsHidden")
                        .HasColumnType("tinyint(1)");

                    _ = b.Property<int>("ProjectId")
                        .HasColumnType("int");

                    _ = b.Property<int?>("ResponseToId")
                        .HasColumnType("int");

                    _ = b.Property<int?>("TempUserId")
                        .HasColumnType("int");

                    _ = b.Property<int?>("UserId")
                        .HasColumnType("int");

                    _ = b.HasKey("QuestionId");

                    _ = b.HasIndex("ProjectId");

                    _ = b.HasIndex("ResponseToId");

                    _ = b.HasIndex("UserId");

                    _ = b.ToTable("Questions");
                });

            // The unique index on Name makes the database reject two tags with the same name; the
            // varchar(255) type is what allows the column to be indexed. Name is not IsRequired,
            // so it may be null.
            _ = modelBuilder.Entity("FenveDex.Core.Tag", b =>
                {
                    _ = b.Property<int>("TagId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    _ = b.Property<string>("Name")
                        .HasColumnType("varchar(255) CHARACTER SET utf8mb4");

                    _ = b.HasKey("TagId");

                    _ = b.HasIndex("Name")
                        .IsUnique();

                    _ = b.ToTable("Tags");
                });

            // From here on each entity gets its relationships. For the identity tables the
            // navigation name is null on both sides, so no navigation properties exist. Each
            // foreign key is required with cascade, so deleting a role removes its claims.
            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
                {
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
                {
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
                {
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
                {
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Both foreign keys of a link row are required and cascading, so deleting
                    // either the user or the role removes the link row.
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
                {
                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Deleting a project removes its artist profiles. Through the next cascade, from
            // artist profile to its info sections, those sections go as well.
            _ = modelBuilder.Entity("FenveDex.Core.ArtistProfile", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("ArtistProfiles")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("FenveDex.Core.ArtistProfileInfoSection", b =>
                {
                    _ = b.HasOne("FenveDex.Core.ArtistProfile", "ArtistProfile")
                        .WithMany("ArtistProfileInfoSections")
                        .HasForeignKey("ArtistProfileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("FenveDex.Core.Language", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("OtherLanguages")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Neither of Project's optional relationships sets OnDelete, so EF's default for
            // optional relationships applies instead of cascade. Deleting a domain or a parent
            // project does not delete the projects that point to it.
            _ = modelBuilder.Entity("FenveDex.Core.Project", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Domain", "Domain")
                        .WithMany()
                        .HasForeignKey("DomainId");

                    // This relationship links a project to another row of the same table. The
                    // database only checks that ParentProjectId names an existing project.
                    _ = b.HasOne("FenveDex.Core.Project", "ParentProject")
                        .WithMany("ChildProjects")
                        .HasForeignKey("ParentProjectId");
                });

            _ = modelBuilder.Entity("FenveDex.Core.ProjectAttendee", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("ProjectAttendees")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("FenveDex.Core.ProjectContent", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("ProjectContents")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            _ = modelBuilder.Entity("FenveDex.Core.ProjectInfoSection", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("ProjectInfoSections")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Project users are deleted with their project. Their link to the user account is
            // optional with no OnDelete, so removing an account does not remove project user rows.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectUser", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("Users")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.HasOne("Microsoft.AspNetCore.Identity.IdentityUser", "User")
                        .WithMany()
                        .HasForeignKey("UserId");
                });

            // WithMany is given no collection name, so Project has no navigation to its views.
            // Views are still removed with their project through the cascade.
            _ = modelBuilder.Entity("FenveDex.Core.ProjectView", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany()
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Questions are deleted with their project directly through this cascading key. Their
            // link to ProjectUser below sets no OnDelete, so that path does not cascade.
            _ = modelBuilder.Entity("FenveDex.Core.Question", b =>
                {
                    _ = b.HasOne("FenveDex.Core.Project", "Project")
                        .WithMany("Questions")
                        .HasForeignKey("ProjectId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // A question may point at another question through ResponseToId. With no
                    // cascade, deleting a question does not delete the questions that point to it.
                    _ = b.HasOne("FenveDex.Core.Question", "ResponseTo")
                        .WithMany()
                        .HasForeignKey("ResponseToId");

                    // UserId here is an int that refers to ProjectUser's ProjectUserId, not to the
                    // string id of an account. On the ProjectUser side these rows form its
                    // Questions collection.
                    _ = b.HasOne("FenveDex.Core.ProjectUser", "User")
                        .WithMany("Questions")
                        .HasForeignKey("UserId");
                });
        }
    }
}
