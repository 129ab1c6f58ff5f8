/*
 * Models for the viewer pages: choosing a nickname, entering with a password, checking a ticket by
 * email and order id, logging in, and resetting a password. Only fields marked Required are
 * validated, because Startup turns off the implicit Required on non-nullable references.
 */
using System.ComponentModel.DataAnnotations;
using FenveDex.Core;

namespace FenveDex.Web.Models
{
    public class ChooseNicknameModel
    {
        public Project? Project { get; set; }
        public string? Name { get; set; }
        public string? Password { get; set; }
    }

    public class EnterModel
    {
        public Project? Project { get; set; }
        public string? Password { get; set; }
    }

    public class CheckTicketModel
    {
        public Project? Project { get; set; }
        [Required]
        public string Email { get; set; } = null!;
        [Required]
        public string OrderId { get; set; } = null!;
    }

    public class LoginModel
    {
        [Required]
        public string Email { get; set; } = null!;
        [Required]
        public string Password { get; set; } = null!;
    }

    /// <summary>
    /// Shares its name with the email model in FenveDex.Core.Models.Emails; the namespace tells the
    /// two apart.
    /// </summary>
    public class ResetPasswordModel
    {
        public string Code { get; set; } = null!;
        public string Key { get; set; } = null!;
        [Required]
        public string Password { get; set; } = null!;
    }
}
