/*
 * Builds HTML emails from rendered views and sends them through the injected SmtpClient. The
 * sender address is read from configuration each time a message is built. Password-reset and test
 * emails render their model straight into a view. Invite emails first fill a model from the
 * project's localized strings and the user's details, and may attach an iCalendar file built by
 * EventToICal.
 */
using Microsoft.Extensions.Configuration;
using FenveDex.Core.Helpers;
using FenveDex.Core.Models.Emails;
using FenveDex.Core.Models.MVC;
using System.Net.Mail;
using System.Text;

namespace FenveDex.Core.Services;

public class Emailer
{
    SmtpClient smtpClient;
    ViewRenderer viewRenderer;

    /// <summary>
    /// Read from configuration on every access, so each message uses the current
    /// "Email:FromAddress" value.
    /// </summary>
    public string FromAddress => Env.Config.GetValue<string>("Email:FromAddress");

    public Emailer(SmtpClient smtpClient, ViewRenderer viewRenderer)
    {
        this.viewRenderer = viewRenderer;
        this.smtpClient = smtpClient;
    }

    public async Task SendResetEmail(ResetPasswordModel model)
    {
        var message = await viewRenderer.RenderToString("Email/ResetPassword", model);
        var msg = new MailMessage(FromAddress, model.EmailAddress, "Password Reset", message) { IsBodyHtml = true };
        smtpClient.Send(msg);
    }

    public async Task SendInviteEmail(Project project, UserNotifierResult user, string? testEmail = null, string language = "English")
    {
        // If the localized title is empty, the title becomes "Invite to " plus the project name,
        // so the subject is never built from an empty title.
        var title = Strings.Get(project, "Email_Invite_Title", language);
        var model = new SendInviteModel
        {
            ProjectId = project.ProjectId,
            Title = string.IsNullOrEmpty(title) ? "Invite to " + project.Name : title,
            AfterMessage = Strings.Get(project, "Email_Invite_AfterMessage", language),
            BeforeMessage = Strings.Get(project, "Email_Invite_BeforeMessage", language),
            PasswordLabel = Strings.Get(project, "Email_Invite_PasswordLabel", language),
            UsernameLabel = Strings.Get(project, "Email_Invite_UsernameLabel", language),
            WatchButton = Strings.Get(project, "Email_Invite_Watch_Button", language),
            BannerImage = Strings.Get(project, "Email_Banner_Image", language),
            Name = user.Name,
            Email = user.Email,
            Key = user.Key,
            Password = user.Password,
            Url = user.Url,
            EmailGreeting = user.EmailGreeting,
            Project = project
        };

        var text = await viewRenderer.RenderToString("Email/SendInvite", model);
        // A non-empty testEmail replaces the user's address as recipient, while the body still
        // carries that user's name, key, password and link.
        var msg = new MailMessage(FromAddress, string.IsNullOrEmpty(testEmail) ? user.Email : testEmail, model.Title ?? "", text) { IsBodyHtml = true };
        // The calendar is attached only when the project has both an OpenDate and an
        // EventDuration; otherwise the invite goes out without one.
        if (project.OpenDate.HasValue)
        {
            if (project.EventDuration.HasValue)
            {
                var calendar = EventToICal(project, user.Url!, language);
                // The iCalendar text is encoded as UTF-8 bytes and attached under the name
                // "event.ics".
                var calendarStream = new MemoryStream(Encoding.UTF8.GetBytes(calendar));
                var attach = new Attachment(calendarStream, "event.ics");
                msg.Attachments.Add(attach);
            }
        }
        smtpClient.Send(msg);
    }

    public void SendTestEmail(string email)
    {
        var model = new TestEmailModel
        {
            Title = "Test Email",
            Message = "<p>Test email sent " + DateTime.Now.ToString()
        };

        // Waits on the render task through Result, which keeps this method synchronous.
        var text = viewRenderer.RenderToString("Email/TestEmail", model).Result;
        var msg = new MailMessage(FromAddress, email, model.Title, text) { IsBodyHtml = true };
        smtpClient.Send(msg);
    }
    
    /// <summary>
    /// Returns the text of one iCalendar event with lines joined by CRLF. DTSTAMP comes from the
    /// current UTC time, and DTSTART and DTEND come from the project's UTC start and end. Each is
    /// formatted as eight date digits, a literal T, six time digits and a literal Z. StartDateUTC
    /// and EndDateUTC must both have values, because .Value throws on an empty nullable.
    /// </summary>
    public string EventToICal(Project project, string watchUrl, string language = "English")
    {
        var organiser = Strings.Get(project, "Email_Calendar_Organiser", language);
        return $"BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//hacksw/handcal//NONSGML v1.0//EN\r\nBEGIN:VEVENT\r\nUID: {project.Key}@streamhost.example\r\nDTSTAMP:{DateTime.UtcNow.ToString("yyyyMMdd\\THHmmss\\Z")}\r\nDTSTART:{project.StartDateUTC!.Value.ToString("yyyyMMdd\\THHmmss\\Z")}\r\nDTEND:{project.EndDateUTC!.Value.ToString("yyyyMMdd\\THHmmss\\Z")}\r\nORGANIZER{organiser}\r\nURL;VALUE=URI:{watchUrl}\r\nSUMMARY:{project.Name}\r\nEND:VEVENT\r\nEND:VCALENDAR";
    }
}
