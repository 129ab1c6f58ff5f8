/*
 * Generates, stores and sends login passwords for a project's users, either as CSV files or as
 * invitation emails. GetUsersWithNewPasswords is the shared core: it picks the users, sets or
 * resets each Identity password, keeps the plain password on the ProjectUser and returns one
 * UserNotifierResult per user. GeneratePasswordsWithCsv and SendEmails use that list, while
 * GenerateUsersCsv and SendEmailsSuppliedPasswords only read the passwords already stored. Every
 * Identity and email call is waited on synchronously through Result or Wait.
 */
using CsvHelper;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using FenveDex.Core.Dto;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FenveDex.Core.Services
{
    public class UserService
    {
        // ===============================================================
        // Properties
        // ===============================================================
        private Db db;
        private Emailer emailer;
        private Settings settings;

        private UserManager<IdentityUser> userManager;

        public UserService(Db db, Emailer emailer, IOptions<Settings> settings, UserManager<IdentityUser> userManager)
        {
            this.db = db;
            this.emailer = emailer;
            this.userManager = userManager;
            this.settings = settings.Value;
        }

        /// <summary>
        /// Passwords are changed and saved before any CSV is written, so a second call invalidates
        /// the passwords in the first file. The CSV holds the passwords as plain text.
        /// </summary>
        public byte[] GeneratePasswordsWithCsv(Project project, bool resetPasswords)
        {
            List<UserNotifierResult> newPasswords = GetUsersWithNewPasswords(project, resetPasswords);

            byte[] csvBytes = null;

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var csvWriter = new CsvWriter(streamWriter, CultureInfo.CurrentCulture))
            {
                csvWriter.WriteRecords(newPasswords);
                streamWriter.Flush();

                memoryStream.Position = 0;

                csvBytes = memoryStream.ToArray();
            }

            return csvBytes;
        }

        public byte[] GenerateUsersCsv(Project project)
        {
            List<UserNotifierResult> users = new List<UserNotifierResult>();

            // Only reads data and changes nothing; users with no stored password show "not-set".
            foreach (ProjectUser user in project.Users)
            {
                users.Add(new UserNotifierResult()
                {
                    Name = user.FullName,
                    Email = user.Email,
                    Key = user.Key,
                    Url = project.Domain.FullDomainName + user.ScreeningUrlNoRoot,
                    Password = user.SuppliedPassword ?? "not-set",
                    EmailGreeting = user.EmailGreeting
                });
            }

            byte[] csvBytes = null;

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var csvWriter = new CsvWriter(streamWriter, CultureInfo.CurrentCulture))
            {
                csvWriter.WriteRecords(users);
                streamWriter.Flush();

                memoryStream.Position = 0;

                csvBytes = memoryStream.ToArray();
            }

            return csvBytes;
        }

        // ------------------------------------------------------------------------
        // Return a list of errors
        //
        public SendEmailResult SendEmails(Project project, bool resetPasswords, string language = "English")
        {
            // All passwords are set before any email goes out. If a password change throws, no
            // email is sent, but the users already processed keep their new passwords.
            List<UserNotifierResult> newPasswords = GetUsersWithNewPasswords(project, resetPasswords);

            List<string> errors = new List<string>();

            foreach (UserNotifierResult userResult in newPasswords)
            {
                try
                {
                    // Wait wraps a failure in an AggregateException, so the recorded message is
                    // that wrapper's message.
                    emailer.SendInviteEmail(project, userResult, null, language).Wait();
                }
                catch (Exception ex)
                {
                    errors.Add("User " + userResult.Email + ": " + ex.Message);
                }
            }

            // Failures are counted per user, so with 5 users and 1 failed send, EmailsSent is 4
            // and Errors holds one entry.
            return new SendEmailResult()
            {
                EmailsSent = newPasswords.Count() - errors.Count,
                Errors = errors
            };
        }

        /// <summary>
        /// Sends the password already stored on each user without touching Identity. A user who
        /// never had one gets a null Password in the email model.
        /// </summary>
        public SendEmailResult SendEmailsSuppliedPasswords(Project project, string language = "English")
        {
            List<UserNotifierResult> users = new List<UserNotifierResult>();
            List<string> errors = new List<string>();

            foreach (ProjectUser user in project.Users)
            {

                users.Add(new UserNotifierResult()
                {
                    Name = user.FullName,
                    Email = user.Email,
                    Key = user.Key,
                    Url = project.Domain.FullDomainName + user.ScreeningUrlNoRoot,
                    Password = user.SuppliedPassword,
                    EmailGreeting = user.EmailGreeting
                });
            }
            
            foreach (UserNotifierResult user in users)
            {
                try
                {
                    emailer.SendInviteEmail(project, user, null, language).Wait();
                }
                catch (Exception ex)
                {
                    errors.Add("User " + user.Email + ": " + ex.Message);
                }
            }

            return new SendEmailResult()
            {
                EmailsSent = users.Count() - errors.Count,
                Errors = errors
            };
        }

        /// <summary>
        /// Handles users one at a time and saves after each, so a failure partway leaves earlier
        /// users updated and later ones untouched.
        /// </summary>
        private List<UserNotifierResult> GetUsersWithNewPasswords(Project project, bool resetPasswords)
        {
            // All users
            IEnumerable<ProjectUser> usersWithNoPasswords;

            // Get all users with no password set
            if (!resetPasswords)
            {
                // Without a reset, only users whose PasswordSet was never recorded are picked;
                // with a reset, every user of the project is picked.
                usersWithNoPasswords = project.Users.Where(u => !u.PasswordSet.HasValue);
            }
            // Reset all users passwords
            else
            {
                usersWithNoPasswords = project.Users;
            }

            List<UserNotifierResult> results = new List<UserNotifierResult>();

            // Create a 12 character password, containing at least one capital letter, one lowercase letter and one number.
            // Do not use any of the "confusing" characters: i, 1, l, L, 0, o, O

            foreach (ProjectUser user in usersWithNoPasswords)
            {
                // Expects every ProjectUser to be linked to an Identity account through UserId.
                IdentityUser identityUser = this.userManager.FindByIdAsync(user.UserId).Result;
                string password = GeneratePassword();  

                // If they are already a user, update their password
                if (userManager.HasPasswordAsync(identityUser).Result)
                {
                    // Admin passwords are left alone. The marker string goes into the result in
                    // place of a password, so the output shows the account was skipped.
                    if (userManager.IsInRoleAsync(identityUser, "admin").Result)
                    {
                        password = "is-admin-not-changed";
                    }
                    else
                    {

                        // A reset token is needed because ResetPasswordAsync replaces an existing
                        // password without knowing the old one.
                        var resetPasswordCode = this.userManager.GeneratePasswordResetTokenAsync(identityUser).Result;

                        IdentityResult result = userManager.ResetPasswordAsync(identityUser, resetPasswordCode, password).Result;

                        if (!result.Succeeded)
                        {
                            // Throwing here ends the whole loop, not just this user.
                            throw new Exception("Password generation failed: " + String.Join(", ", result.Errors.Select(e => e.Description)));
                        }
                    }
                }
                // Otherwise, add a password
                else
                {
                    IdentityResult result = this.userManager.AddPasswordAsync(identityUser, password).Result;

                    if (!result.Succeeded)
                    {
                        throw new Exception("Password generation failed: " + String.Join(", ", result.Errors.Select(e => e.Description)));
                    }
                }

                results.Add(new UserNotifierResult()
                {
                    Name = user.FullName,
                    Email = user.Email,
                    Key = user.Key,
                    Url = project.Domain.FullDomainName + user.ScreeningUrlNoRoot,
                    Password = password,
                    EmailGreeting = user.EmailGreeting
                });

                // Update the ProjectUser; an admin's password is not changed, so neither is the one kept for them
                if (password != "is-admin-not-changed")
                {
                    user.SuppliedPassword = password;
                }
                // PasswordSet is stamped for admins too, so a later call without reset skips them.
                user.PasswordSet = DateTimeOffset.Now;
                db.SaveChanges();
            }

            return results;
        }

        private string GeneratePassword()
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // 16 random bytes give 24 Base64 characters, the last two of which are '='
                // padding.
                byte[] tokenBuffer = new byte[16];
                rng.GetBytes(tokenBuffer);
                string password = Convert.ToBase64String(tokenBuffer);

                // Removes '+' and '/' along with the look-alike characters, leaving letters,
                // digits and the trailing padding.
                password = (new string[] { "+", "/", "i", "1", "l", "L", "0", "o", "O" }).Aggregate(password, (c1, c2) => c1.Replace(c2, ""));
                // Keeps the first 12 characters of what remains.
                password = password.Substring(0, 12);

                // If it doesn't contain a capital letter, lowercase letter, number, or is too short, generate a new one
                if (!password.Any(char.IsUpper) || !password.Any(char.IsLower) || !password.Any(char.IsDigit) || password.Length < 12)
                {
                    // A candidate that lacks an upper-case letter, a lower-case letter or a digit
                    // is dropped, and the method calls itself with fresh random bytes.
                    return GeneratePassword();
                }


                return password;
            }

        }
    }

    /// <summary>
    /// One entry per user for CSV output and invite emails, with property order setting the CSV
    /// column order. Password may be null or a marker string instead of a real password.
    /// </summary>
    public class UserNotifierResult
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string? Password { get; set; }
        public string Key { get; set; }
        public string Url { get; set; }
        public string? EmailGreeting { get; set; }
    }

    /// <summary>
    /// EmailsSent is computed as attempted minus failed, not counted from confirmed sends.
    /// </summary>
    public class SendEmailResult
    {
        public int EmailsSent { get; set; }
        public List<string> Errors { get; set; }
    }
}
