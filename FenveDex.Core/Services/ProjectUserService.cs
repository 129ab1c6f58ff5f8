/*
 * Registers people on a project by pairing each ProjectUser row with an ASP.NET Core Identity
 * account; it can also grant the moderator role or remove the project record. CreateUser validates
 * the input, saves the ProjectUser, creates the Identity account, then links the two and saves
 * again. If Identity rejects the account, the saved row is deleted again so no unlinked
 * ProjectUser remains. Depending on the project's stream type, the new user may be made a
 * moderator at once. Outcomes are reported through CreateUserResult rather than exceptions.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core.Models.MVC;
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace FenveDex.Core.Services
{
    public class ProjectUserService
    {
        // ===============================================================
        // Class Methods
        // ===============================================================

        // ---------------------------------------------------------------
        // Constructors
        //

        private Db db;
        private UserManager<IdentityUser> userManager;
        
        public ProjectUserService(Db db, UserManager<IdentityUser> userManager)
        {
            this.db = db;
            this.userManager = userManager;
        }

        // ===============================================================
        // Methods
        // ===============================================================

        // ---------------------------------------------------------------
        // Create User
        //

        public async Task<CreateUserResult> CreateUser(Project project, UserAddModel model)
        {
            // Success stays false and User stays null on every early return; only the path that
            // completes sets them.
            CreateUserResult result = new CreateUserResult();

            if (!IsValidName(model.FullName))
            {
                // Error starts out null, and appending to null gives just the message.
                result.Error += "Invalid name";
                return result;
            }

            if (!IsValidEmail(model.Email))
            {
                result.Error += "Invalid email";
                return result;
            }

            // Duplicates are checked within this project only, so the same email may be registered
            // on several projects.
            if (db.ProjectUsers.Any(u => u.Email == model.Email && u.ProjectId == project.ProjectId))
            {
                result.Error = "Duplicate user";
                return result;
            }

            ProjectUser user = new ProjectUser
            {
                Email = model.Email,
                FullName = model.FullName,
                ProjectId = model.ProjectId,
                EmailGreeting = model.EmailGreeting
            };

            await db.ProjectUsers.AddAsync(user);
            // The row is saved before the Identity account exists; the failure branch below relies
            // on this when it deletes the row again.
            await db.SaveChangesAsync();

            IdentityUser identityUser = new IdentityUser()
            {               
                UserName = project.Key+"+"+user.Email,
                Email = user.Email,
                EmailConfirmed = true,
                LockoutEnabled = false,
                SecurityStamp = Guid.NewGuid().ToString()
            };

            IdentityResult identityResult;

            // Without a password the account is created with none, and UserService later adds one
            // through AddPasswordAsync when HasPassword is false.
            if (!string.IsNullOrEmpty(model.Password))
            {
                identityResult = await this.userManager.CreateAsync(identityUser, model.Password);
                // These values are persisted by the SaveChangesAsync that links the account, not
                // here.
                user.PasswordSet = DateTimeOffset.Now;
                user.SuppliedPassword = model.Password;
            }
            else
            {
                identityResult = await this.userManager.CreateAsync(identityUser);
            }
               
            if (!identityResult.Succeeded)
            {
                foreach (IdentityError error in identityResult.Errors)
                {
                    // Each Identity error is appended on its own line as Code: Description.
                    result.Error += error.Code + ": " + error.Description + Environment.NewLine;
                }

                db.ProjectUsers.Remove(user);
                await db.SaveChangesAsync();
                return result;
            }

            user.User = identityUser;
            user.UserId = identityUser.Id;

            // Saves the link to the Identity account together with any PasswordSet and
            // SuppliedPassword set above.
            await db.SaveChangesAsync();

            // For every stream type other than the two UserAccounts kinds, each new user becomes a
            // moderator.
            if (project.StreamType != StreamType.UserAccounts && project.StreamType != StreamType.UserAccountsWithIndividualStreams)
            {
                await this.MakeModerator(user);
            }

            result.User = user;
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Needs user.User to hold the Identity account, as it does straight after CreateUser. It
        /// adds the role, then flags and saves the ProjectUser.
        /// </summary>
        public async Task MakeModerator(ProjectUser user)
        {
            await userManager.AddToRoleAsync(user.User, "moderator");
            user.IsModerator = true;
            await db.SaveChangesAsync();
        }

        public void RemoveUser(ProjectUser user)
        {
            db.ProjectUsers.Remove(user);
            db.SaveChanges();
        }

        // ===============================================================
        // Utility functions
        // ===============================================================
        private bool IsValidEmail(string email)
        {
            try
            {
                 MailAddress mailAddress = new MailAddress(email);
                 return mailAddress.Address == email;
            }
            catch
            {
                // The constructor throws on null, empty or malformed text, and all of these count
                // as invalid.
                return false;
            }
        }

        private bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name);
        }
    }

    public class CreateUserResult
    {
        public bool Success { get; set; }
        public ProjectUser User { get; set; }
        public string Error { get; set; }
    }
}
