/*
 * Adds two boolean columns that cannot be null: Moderators on SuperUserRoles and NativePlayback on
 * Projects. Both are stored as tinyint(1), MySQL's usual form for bool, with a default of false so
 * that rows already in the tables get a value. Down drops the same two columns again, and whatever
 * was stored in them is lost.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenveDex.Core.Migrations
{
    [DbContext(typeof(Db))]
    [Migration("20231101000000_NativePlayback_SuperUserRoleModerators")]
    public partial class NativePlayback_SuperUserRoleModerators : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "Moderators",
                table: "SuperUserRoles",
                type: "tinyint(1)",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "NativePlayback",
                table: "Projects",
                type: "tinyint(1)",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the columns in the same order Up adds them; the two are independent, so
            // the order has no effect.
            migrationBuilder.DropColumn(
                name: "Moderators",
                table: "SuperUserRoles");

            migrationBuilder.DropColumn(
                name: "NativePlayback",
                table: "Projects");
        }
    }
}
