/*
 * Renders a project's custom-string editor as a tab pane. It lays out a grid with one row per
 * configurable text key and one input column per language, with the default language first.
 * ExecuteAsync walks a fixed list of keys, and for each key and language looks for a matching
 * entry in Model.ProjectContents, falling back to the ContentString resource text when none is
 * stored. Header columns and row cells are written through the same language filter, so they line
 * up. Rows are tinted by the key's group number, and each cell holds a hidden Save button tagged
 * with the key name and language. Model is dynamic, so at run time it must expose DefaultLanguage,
 * OtherLanguages and ProjectContents.
 */
#pragma warning disable 1591
namespace AspNetCore
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Razor.Internal;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    /// <summary>
    /// Typed as RazorPage&lt;dynamic&gt;, so every Model member used below is bound at run time; a
    /// missing or misspelled member throws a RuntimeBinderException while the page renders, not
    /// when the project builds.
    /// </summary>
    public class Views_ManageProject_ProjectCustomStrings_partial : RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            // Fixed catalogue of editable keys as anonymous objects, and its order is the row
            // order of the grid. Name is both the lookup key into ProjectContents and the resource
            // key for the fallback. Label is the text shown in the second column. Group is a
            // numeric string from "1" to "7" that selects the row tint. A new entry needs a Group
            // inside that range, or rendering the row throws.
            var fields = new[]
            {
                new { Name = "Login_Title", Label = "Login Page: Title", DefaultString = "", Group = "1" },
                new { Name = "Login_Username_Label", Label = "Login Page: Username Textbox Label (User List)", DefaultString = "Email", Group = "1" },
                new { Name = "Login_Password_Label", Label = "Login Page: Password Textbox Label (User List)", DefaultString = "", Group = "1" },
                new { Name = "Watch_Enter_Password_Into", Label = "Login Page: Password Instructions Label (Anonymous)", DefaultString = "Please enter the password below to join the stream", Group = "1" },
                new { Name = "Watch_Password_Label", Label = "Login Page: Password Textbox Label (Anonymous)", DefaultString = "Password", Group = "1" },
                new { Name = "Login_Under_Form", Label = "Login Page: Text under Login Form", DefaultString = "", Group = "1" },
                new { Name = "Login_Login_Button", Label = "Login Page: Login Button Label", DefaultString = "Log in", Group = "1" },
                new { Name = "Login_Forgot_Password", Label = "Login Page: Forgot Password Link Label", DefaultString = "Forgot your password?", Group = "1" },
                new { Name = "Error_Login", Label = "Login Page: Error - Login Failed", DefaultString = "Details not recognised. Please contact admin.", Group = "1" },
                new { Name = "Watch_Account_Already_In_Use", Label = "Login Page: Error - Account already logged in", DefaultString = "<h1>Account already in use</h1><p>This account is already in use on a different computer.</p><p>Try logging out and logging back in.</p><p>If that does not work, please contact admin.</p>", Group = "1" },
                new { Name = "Error_Reset_Password_Code", Label = "Login Page: Error - Wrong details at Password Reset", DefaultString = "There is a problem with the email address or code you are attempting to use", Group = "1" },
                new { Name = "EventBrite_Enter_Instructions_Before", Label = "Eventbrite Login: Instructions before text boxes", DefaultString = "<h3 class=\"text-center\">Enter your order details</h3><p class=\"text-center\">Please enter the email address you ordered your ticket with, plus the order id below. This will lock your ticket to your IP address and no-one else will be able to use it.</p>", Group = "2" },
                new { Name = "EventBrite_Enter_Instructions_After", Label = "Eventbrite Login: Instructions after text boxes", DefaultString = "<p class=\"text-center mt-4\">The order number can be found on the email you received from event brite confirming your purchase, as shown below.</p><p><img src=\"/img/eventbrite_order_number.png\" style=\"max-width:80%; margin:0 auto; display:block;\" /></p>", Group = "2" },
                new { Name = "EventBrite_Enter_Email", Label = "Eventbrite Login: Email Field Label", DefaultString = "Email", Group = "2" },
                new { Name = "EventBrite_Enter_OrderId", Label = "Eventbrite Login: Order ID Field Label", DefaultString = "Order Id", Group = "2" },
                new { Name = "EventBrite_Enter_Submit_Button", Label = "Eventbrite Login: Submit Button Label", DefaultString = "Enter", Group = "2" },
                new { Name = "EventBrite_Error_Ticket_In_Use", Label = "Eventbrite Login: Error - Ticket already used", DefaultString = "This ticket has already been used", Group = "2" },
                new { Name = "EventBrite_Error_Ticket_Not_Recognized", Label = "Eventbrite Login: Error - Ticket details not found", DefaultString = "We are unable to validate your ticket, please check the email address and order id you are using exactly match the email you received", Group = "2" },
                new { Name = "CookieNotice_Title", Label = "Cookie Consent Message: Title", DefaultString = "Cookies on this site", Group = "3" },
                new { Name = "CookieNotice_Message", Label = "Cookie Consent Message: Text", DefaultString = "We use cookies to enable website functionality, analyse site traffic, and personalise and improve your experience. Without accepting cookies, site features may not work for you. For more information, please review our <a href=\"/data-protection\" target=\"_blank\">Data Protection Policy</a> and <a href=\"/cookie-notice\" target=\"_blank\">Cookie Policy</a>.", Group = "3" },
                new { Name = "Header_Logout", Label = "Event Page - Header: Logout Label", DefaultString = "Logout", Group = "4" },
                new { Name = "Header_Support", Label = "Event Page - Header: Technical Support Label", DefaultString = "Support", Group = "4" },
                new { Name = "Watch_Stream_Will_Begin", Label = "Event Page: Stream Will Begin Label", DefaultString = "The stream will begin in:", Group = "4" },
                new { Name = "Watch_Artists_Mobile_header_TALRERIO", Label = "Event Page: Mobile View Left 2/3rd Column Title", DefaultString = "Artists", Group = "4" },
                new { Name = "Footer_Copyright", Label = "Event Page - Footer: Copyright Text", DefaultString = "Copyright Example Events GmbH", Group = "4" },
                new { Name = "Footer_Legal_Notice", Label = "Event Page - Footer: Legal Notice Label", DefaultString = "Legal Notice", Group = "4" },
                new { Name = "Footer_Legal_Notice_Link", Label = "Event Page - Footer: Legal Notice URL", DefaultString = "/legal-notice", Group = "4" },
                new { Name = "Footer_Privacy", Label = "Event Page - Footer: Privacy Policy Label", DefaultString = "Privacy Policy", Group = "4" },
                new { Name = "Footer_Privacy_Link", Label = "Event Page - Footer: Privacy Policy URL", DefaultString = "/privacy", Group = "4" },
                new { Name = "Browser_Warning", Label = "Browser Warning: Message", DefaultString = "You are using an outdated browser. To enjoy this event without technical hitches, please close this browser and access it in Chrome, Safari, Firefox or Edge.", Group = "4" },
                new { Name = "Watch_Ask_Question_Title", Label = "Chat: Title Label", DefaultString = "Ask a question", Group = "5" },
                new { Name = "Watch_Choose_Nickname_Label", Label = "Chat: Nickname Choice Instruction Text", DefaultString = "Choose a nickname to join the chat", Group = "5" },
                new { Name = "Watch_Choose_Nickname_Button", Label = "Chat: Nickname Submit Button Label", DefaultString = "Submit", Group = "5" },
                new { Name = "Watch_Ask_Question_Placeholder_TALRERIO", Label = "Chat: Message Textbox Placeholder Text", DefaultString = "New message", Group = "5" },
                new { Name = "Watch_Ask_Question_Button", Label = "Chat: Send Message Button Label", DefaultString = "Ask", Group = "5" },
                new { Name = "Error_Nickname_In_User", Label = "Chat: Error - Nickname already taken", DefaultString = "This nickname is already being used", Group = "5" },
                new { Name = "Chat_Error_Access_Denied", Label = "Chat: Error - Access Denied", DefaultString = "Access denied", Group = "5" },
                new { Name = "Chat_Error_Chat_Closed", Label = "Chat: Error - Chat has closed", DefaultString = "This chat is closed", Group = "5" },
                new { Name = "Moderator_Group_Chat_Intro", Label = "Moderator Page: Access Page Instruction Text", DefaultString = "<p style=\"margin-top:20px; margin-bottom:40px\">To open the chat, please click the button below and create an account to be granted moderator rights</p>", Group = "6" },
                new { Name = "Moderator_Group_Chat_Button", Label = "Moderator Page: Access Page Button Label", DefaultString = "Open Chat", Group = "6" },
                new { Name = "Moderator_Questions_Title", Label = "Moderator Page: Chat Title", DefaultString = "Questions", Group = "6" },
                new { Name = "Moderator_Reply_Button", Label = "Moderator Page: Send Button Label", DefaultString = "Reply", Group = "6" },
                new { Name = "Email_Invite_Title", Label = "Email: Subject", DefaultString = "", Group = "7" },
                new { Name = "Email_Banner_Image", Label = "Email Top Banner Image URL", DefaultString = "https://events.example/img/email-image.jpg", Group = "7" },
                new { Name = "Email_Calendar_Organiser", Label = "Email: Calendar URL", DefaultString = ";CN=\"Example Events GmbH\":mailto:info@events.example", Group = "7" },
                new { Name = "Email_Invite_PasswordLabel", Label = "Email: Password Label", DefaultString = "Password:", Group = "7" },
                new { Name = "Email_Invite_BeforeMessage", Label = "Email: Text before message", DefaultString = "", Group = "7" },
                new { Name = "Email_Invite_AfterMessage", Label = "Email: Text after message", DefaultString = "", Group = "7" },
                new { Name = "Email_Invite_UsernameLabel", Label = "Email: Username Label", DefaultString = "Username:", Group = "7" },
                new { Name = "Email_Invite_Watch_Button", Label = "Email: Watch Button Label", DefaultString = "Watch Link", Group = "7" },
                new { Name = "Email_Footer_Company", Label = "Email Footer: Company Name", DefaultString = "", Group = "7" },
                new { Name = "Email_Footer_Links", Label = "Email Footer: Links", DefaultString = "", Group = "7" }
            };

            // Row tints indexed by group number minus one, so this table must have at least as
            // many entries as the highest Group value used in the catalogue, which is seven here.
            string[] backgroundColors = new string[]
            {
                "#fdecec", // red    1
                "#efefef", // gray   2
                "#d9f7d9", // green  3
                "#ededff", // blue   4
                "#fff0f0", // salmon 5
                "#e5f9f8", // cyan   6
                "#f4f5ec", // cream  7
            };

            // Opens the tab pane, writes the top save-all button and starts the header row; the
            // first language column shows the default language's name followed by "(Default)".
            WriteLiteral("<div id=\"custom-strings-tab\" class=\"tab-pane\">\r\n    <div class=\"row mt-3 mb-3\">\r\n        <button class=\"btn btn-primary js-content-save-all\">Save all changes</button>\r\n    </div>\r\n    <div class=\"row mt-2 mb-2\" style=\"flex-wrap: nowrap\">\r\n        <div class=\"col-4\"><h5>Name</h5></div>\r\n        <div class=\"col-4\"><h5>Label</h5></div>\r\n        <div class=\"col-4\"><h5>");
            Write(Model.DefaultLanguage);
            WriteLiteral(" (Default)</h5></div>\r\n");
            // Skips the default language if OtherLanguages also lists it, exactly as the per-row
            // loop further down does. Both loops must apply the same filter, or every language
            // cell would sit under the wrong heading.
            foreach (var language in Model.OtherLanguages)
            {
                if (language.Name != Model.DefaultLanguage)
                {
                    WriteLiteral("                <div class=\"col-4\"><h5>");
                    Write(language.Name);
                    WriteLiteral("</h5></div>\r\n");
                }
            }
            WriteLiteral("    </div>\r\n");
            // One grid row per catalogue entry. Each row has the Name cell, the Label cell, the
            // default-language cell and then one cell per non-default language.
            foreach (var field in fields)
            {
                // Records whether ProjectContents held a stored value for the current key and
                // language; if it stays false, the resource fallback input is written instead.
                var foundOriginal = false;
                WriteLiteral("            <div class=\"row p-1\"");
                BeginWriteAttribute("style", " style=\"", 9405, "\"", 9485, 5);
                WriteAttributeValue("", 9413, "background:", 9413, 11, true);
                // Picks the row tint from the group: Group "4" parses to 4, minus 1 gives index 3,
                // which selects "#ededff". A Group above "7" or below "1" throws
                // IndexOutOfRangeException here, and a non-numeric one makes int.Parse throw
                // FormatException.
                WriteAttributeValue(" ", 9424, backgroundColors[int.Parse(field.Group) - 1], 9425, 40, false);
                WriteAttributeValue("", 9465, ";", 9465, 1, true);
                WriteAttributeValue(" ", 9466, "flex-wrap:", 9467, 11, true);
                WriteAttributeValue(" ", 9477, "nowrap;", 9478, 8, true);
                EndWriteAttribute();
                WriteLiteral(">\r\n                <div class=\"col-4\">");
                Write(field.Name);
                WriteLiteral("</div>\r\n                <div class=\"col-4\">");
                Write(field.Label);
                WriteLiteral("</div>\r\n                <div class=\"col-4 js-content\">\r\n");
                // Linear scan of every stored content entry for one matching both this key and the
                // default language. Each match writes its own input, so two stored entries for the
                // same key and language would put two inputs in the cell.
                foreach (var content in Model.ProjectContents)
                {
                    if (field.Name == content.Name && content.Language == Model.DefaultLanguage)
                    {
                        foundOriginal = true;
                        WriteLiteral("                            <input class=\"form-control\"");
                        BeginWriteAttribute("value", " value=\"", 9965, "\"", 9989, 1);
                        WriteAttributeValue("", 9973, content.Content, 9973, 16, false);
                        EndWriteAttribute();
                        WriteLiteral(" />\r\n");
                    }
                }
                // No stored value exists for the default language, so the input is prefilled from
                // the ContentString resource under the same key. ResourceManager.GetString(name)
                // resolves that text for the current UI culture.
                if (!foundOriginal)
                {
                    WriteLiteral("                        <input class=\"form-control\"");
                    BeginWriteAttribute("value", " value=\"", 10157, "\"", 10216, 1);
                    WriteAttributeValue("", 10165, FenveDex.Core.Localization.ContentString.ResourceManager.GetString(field.Name), 10165, 51, false);
                    EndWriteAttribute();
                    WriteLiteral(" />\r\n");
                }
                // The cell's Save button starts hidden and is tagged with content-name and
                // language attributes, so the key and language it belongs to can be read from the
                // markup next to the input in the same js-content cell.
                WriteLiteral("                    <button class=\"btn btn-primary js-content-submit\"");
                BeginWriteAttribute("content-name", " content-name=\"", 10314, "\"", 10339, 1);
                WriteAttributeValue("", 10329, field.Name, 10329, 10, false);
                EndWriteAttribute();
                BeginWriteAttribute("language", " language=\"", 10340, "\"", 10373, 1);
                WriteAttributeValue("", 10351, Model.DefaultLanguage, 10351, 22, false);
                EndWriteAttribute();
                WriteLiteral(" style=\"display: none\">Save</button>\r\n                </div>\r\n\r\n");
                // Uses the same filter as the header loop so this row's cells stay aligned with
                // the header columns.
                foreach (var language in Model.OtherLanguages)
                {
                    if (language.Name != Model.DefaultLanguage)
                    {
                        // The reset is required because the flag may still be true from the
                        // default-language cell or from a previous language. Without it, a
                        // language with no stored value would get no input at all.
                        foundOriginal = false;
                        WriteLiteral("                        <div class=\"col-4 js-content\">\r\n");
                        // Same lookup as the default-language cell, except that it matches on this
                        // column's language instead of the default one.
                        foreach (var content in Model.ProjectContents)
                        {
                            if (field.Name == content.Name && content.Language == language.Name)
                            {
                                foundOriginal = true;
                                WriteLiteral("                                    <input class=\"form-control\"");
                                BeginWriteAttribute("value", " value=\"", 11070, "\"", 11094, 1);
                                WriteAttributeValue("", 11078, content.Content, 11078, 16, false);
                                EndWriteAttribute();
                                WriteLiteral(" />\r\n");
                            }
                        }
                        // An untranslated key shows resource text rather than an empty box. The
                        // resource lookup uses the current UI culture, not this column's language,
                        // so every untranslated column of a row shows the same fallback text.
                        if (!foundOriginal)
                        {
                            WriteLiteral("                                <input class=\"form-control\"");
                            BeginWriteAttribute("value", " value=\"", 11302, "\"", 11361, 1);
                            WriteAttributeValue("", 11310, FenveDex.Core.Localization.ContentString.ResourceManager.GetString(field.Name), 11310, 51, false);
                            EndWriteAttribute();
                            WriteLiteral(" />\r\n");
                        }
                        // Tags this cell's hidden Save button with the column's own language, so
                        // each language cell's button carries its own key and language pair.
                        WriteLiteral("                            <button class=\"btn btn-primary js-content-submit\"");
                        BeginWriteAttribute("content-name", " content-name=\"", 11475, "\"", 11500, 1);
                        WriteAttributeValue("", 11490, field.Name, 11490, 10, false);
                        EndWriteAttribute();
                        BeginWriteAttribute("language", " language=\"", 11501, "\"", 11526, 1);
                        WriteAttributeValue("", 11512, language.Name, 11512, 14, false);
                        EndWriteAttribute();
                        WriteLiteral(" style=\"display: none\">Save</button>\r\n                        </div>\r\n");
                    }
                }
                // Closes the grid row after the last language cell.
                WriteLiteral("            </div>\r\n");
            }
            // A second save-all button with the same class as the top one follows the last row,
            // and then the tab pane's closing tag ends the page output.
            WriteLiteral("    <div class=\"row mt-3 mb-3\">\r\n        <button class=\"btn btn-primary js-content-save-all\">Save all changes</button>\r\n    </div>\r\n</div>");
        }
        #pragma warning restore 1998

        /// <summary>
        /// The view activator fills properties marked with RazorInject from dependency injection
        /// before ExecuteAsync runs; their private setters keep page code from reassigning them.
        /// </summary>
        [RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [RazorInject]
        public IUrlHelper Url { get; private set; }

        [RazorInject]
        public IViewComponentHelper Component { get; private set; }

        [RazorInject]
        public IJsonHelper Json { get; private set; }

        [RazorInject]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
