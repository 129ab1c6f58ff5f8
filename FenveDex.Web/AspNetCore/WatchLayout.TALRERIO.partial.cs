/*
 * Renders the TALRERIO watch layout for a WatchModel: a video area, an optional chat partial, and
 * a content area holding the title, description, hashtags, artist profiles and project info
 * sections. ExecuteAsync writes the markup top to bottom into the page output. For the video it
 * writes either a client-hosted embed as-is or a player container with a poster overlay, then four
 * 16:9 overlay boxes whose styles come from the model. A chat partial is rendered through a
 * PartialTagHelper, using the lazily created scope manager, the shared runner and a static name
 * attribute, with each Begin call paired with an End call. Localized text comes from Strings.Get
 * with the project id and the session's "language" value, and most project text is written without
 * HTML encoding.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    #nullable restore
#line 1 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using System.Web;

#line default
#line hidden
#line 2 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using Microsoft.Extensions.Options;

#line default
#line hidden
#line 3 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using FenveDex.Core;

#line default
#line hidden
#line 4 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using FenveDex.Web;

#line default
#line hidden
#line 5 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using FenveDex.Core.Helpers;
#line default
#line hidden
#line 6 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
using Microsoft.AspNetCore.Http;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"08453eed812e2fcffce8413962bca966e669c9c4", @"/Views/User/WatchLayout.TALRERIO.partial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b67a4db5981d04a526bdbd632bd11499e34f3c29", @"/Views/_ViewImports.cshtml")]
    public class Views_User_WatchLayout_TALRERIO_partial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<WatchModel>
    {
        /// <summary>
        /// Holds the context of the tag helper currently being rendered. It is set by
        /// __tagHelperScopeManager.Begin and restored by End, so it is only meaningful between
        /// those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner is created per page instance and reused for every tag helper run in this
        /// page, including both chat branches.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Stays null until the scope manager is first needed, so a render with no chat partial
        /// never creates one.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Lazily built scope manager. It is handed the page's StartTagHelperWritingScope and
        /// EndTagHelperWritingScope, so content a tag helper produces can be captured into its own
        /// buffer rather than going straight to the page output.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Creates the manager on first access and returns the same instance afterwards, so
                // nested Begin/End calls within one render share a single stack of contexts.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// One field serves both chat branches. Only one of them can run per render, so it never
        /// holds two helpers at once.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole layout in document order. Conditions on Model.Project decide which
        /// fragments appear, and the only awaits are in the chat partial branches.
        /// </summary>
        public override async Task ExecuteAsync()
        {
#nullable restore
#line 8 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
  

#line default
#line hidden
#nullable disable
            // Opens the outer video-wrapper div. It stays open through the inner player div and
            // the chat partial, and is closed only by the "</div>" written just before
            // content-wrapper.
            WriteLiteral("<div class=\"video-wrapper\">\r\n    <div");
            // The final argument says two values follow: the fixed "video-wrapper-inner" and the
            // model's LayoutStream.
            BeginWriteAttribute("class", " class=\"", 90, "\"", 137, 2);
            WriteAttributeValue("", 98, "video-wrapper-inner", 98, 19, true);
#nullable restore
#line 13 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// The " " prefix separates the two class values. For example, if LayoutStream is "wide", the
// attribute becomes class="video-wrapper-inner wide".
WriteAttributeValue(" ", 117, Model.LayoutStream, 118, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Closes the start tag of the inner div, which stays open until the four overlay boxes
            // have been written.
            WriteLiteral(">\r\n");
#nullable restore
#line 14 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
         // A client-hosted project gets its own embed markup in place of the built-in player
         // container and poster overlay. Everything after this if/else, the overlays and the chat
         // included, is written in both cases.
         if (Model.Project.ClientHosted)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"client-hosted-embed\">\r\n                ");
#nullable restore
#line 16 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
           // HostedStreamEmbed goes out through Html.Raw, so any tags it holds, such as an iframe,
           // are rendered as markup rather than shown as text.
           Write(Html.Raw(Model.Project.HostedStreamEmbed));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 18 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
        }
        else
        {

#line default
#line hidden
#nullable disable
            // Player container with a poster overlay built from two rows: title and subtitle in
            // the first, play button and event date in the second.
            WriteLiteral("            <div class=\"theoplayer-container video-js theoplayer-skin vjs-16-9\">\r\n                <div class=\"poster-wrapper\">\r\n                    <div class=\"row\">\r\n");
#nullable restore
#line 23 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                         // Uses IsNullOrEmpty, while the headline further down uses
                         // IsNullOrWhiteSpace. A Title of "  " therefore still produces this
                         // overlay h1 but no h3 headline.
                         if (!string.IsNullOrEmpty(Model.Project.Title))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <h1 class=\"overlay-title\"> ");
#nullable restore
#line 25 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                 // Title is written raw, so markup stored in it
                                                 // renders as HTML inside the h1.
                                                 Write(Html.Raw(Model.Project.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral(" </h1>\r\n");
#nullable restore
#line 26 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 27 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                         // Same empty-only check as the title. A whitespace-only subtitle still
                         // produces an h2 here.
                         if (!string.IsNullOrEmpty(Model.Project.TALRERIOSubTitle))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <h2 class=\"overlay-subtitle\"> ");
#nullable restore
#line 29 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                    Write(Html.Raw(Model.Project.TALRERIOSubTitle));

#line default
#line hidden
#nullable disable
            WriteLiteral(" </h2>\r\n");
#nullable restore
#line 30 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // The play button image path is fixed and does not depend on the project.
            WriteLiteral("                    </div>\r\n                    <div class=\"row\">\r\n" +
"                        <img id=\"play-button\" src=\"/img/talrerio/button.png\">\r\n");
#nullable restore
#line 33 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                         // The event date paragraph is written only when TALRERIOEventDate has at
                         // least one character. It is written raw, with no date formatting in this
                         // page.
                         if (!string.IsNullOrEmpty(Model.Project.TALRERIOEventDate))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <p class=\"uppercase overlay-event-date\"> ");
#nullable restore
#line 35 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                               Write(Html.Raw(Model.Project.TALRERIOEventDate));

#line default
#line hidden
#nullable disable
            WriteLiteral(" </p>\r\n");
#nullable restore
#line 36 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // Closes the second row, the poster wrapper and the player container. This is the end
            // of the non-client-hosted branch.
            WriteLiteral("                    </div>\r\n                </div>\r\n            </div>\r\n");
#nullable restore
#line 39 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
        }

#line default
#line hidden
#nullable disable
            // First of four overlay boxes: countdown, end of event, technical difficulties and
            // alternate login. Each one uses an svg with viewBox "0 0 16 9", which gives it a 16:9
            // shape that the model-supplied style then decorates.
            WriteLiteral("\r\n        <div class=\"stream-countdown-wrapper\">\r\n            <svg viewBox=\"0 0 16 9\"");
            BeginWriteAttribute("style", " style=\"", 1538, "\"", 1577, 1);
#nullable restore
#line 41 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// The whole style attribute comes from CountDownBackgroundStyle, and nothing is added around it.
WriteAttributeValue("", 1546, Model.CountDownBackgroundStyle, 1546, 31, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></svg>\r\n            <div class=\"stream-countdown-wrapper-inner\">\r\n                <h4 class=\"stream-countdown-info\">");
#nullable restore
#line 42 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                              // The heading text is looked up by key together with
                                              // the project id and the session value "language".
                                              // GetString returns null when the session has no
                                              // such entry, and that null is passed on to
                                              // Strings.Get.
                                              Write(Strings.Get(Model.Project.ProjectId, "Watch_Stream_Will_Begin", Context.Session.GetString("language")));

#line default
#line hidden
#nullable disable
            WriteLiteral("</h4>\r\n                <h2 class=\"stream-countdown\">");
#nullable restore
#line 43 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                        // Write HTML-encodes the value, unlike the Html.Raw calls
                                        // elsewhere, so CountdownString appears as plain text.
                                        Write(Model.Project.CountdownString);

#line default
#line hidden
#nullable disable
            WriteLiteral("</h2>\r\n            </div>\r\n            <input type=\"hidden\" id=\"countDown\"");
            BeginWriteAttribute("value", " value=\"", 1974, "\"", 2010, 1);
#nullable restore
#line 45 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// Puts WebTimeString into the value of the hidden input with id "countDown", so the value is
// carried in the page markup alongside the visible countdown text.
WriteAttributeValue("", 1982, Model.Project.WebTimeString, 1982, 28, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // End-of-event overlay. Like the others, it has only a styled svg and no text.
            WriteLiteral(" />\r\n        </div>\r\n\r\n        <div class=\"end-of-event-wrapper\">\r\n            <svg viewBox=\"0 0 16 9\"");
            BeginWriteAttribute("style", " style=\"", 2113, "\"", 2153, 1);
#nullable restore
#line 48 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
WriteAttributeValue("", 2121, Model.EndOfEventBackgroundStyle, 2121, 32, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The technical difficulties overlay takes its style from
            // TechnicalDifficultiesBackgroundStyle.
            WriteLiteral("></svg>\r\n        </div>\r\n\r\n        <div class=\"technical-difficulties-wrapper\">\r\n            <svg viewBox=\"0 0 16 9\"");
            BeginWriteAttribute("style", " style=\"", 2270, "\"", 2321, 1);
#nullable restore
#line 52 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
WriteAttributeValue("", 2278, Model.TechnicalDifficultiesBackgroundStyle, 2278, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The alternate login overlay takes its style from AnotherDeviceBackgroundStyle.
            WriteLiteral("></svg>\r\n        </div>\r\n\r\n        <div class=\"alternate-login-wrapper\">\r\n            <svg viewBox=\"0 0 16 9\"");
            BeginWriteAttribute("style", " style=\"", 2431, "\"", 2474, 1);
#nullable restore
#line 55 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
WriteAttributeValue("", 2439, Model.AnotherDeviceBackgroundStyle, 2439, 35, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Closes video-wrapper-inner. The chat partial that follows sits inside video-wrapper
            // but after the player and its overlays.
            WriteLiteral("></svg>\r\n        </div>\r\n\r\n    </div>\r\n");
#nullable restore
#line 58 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
      
        // The chat partial is chosen by ChatSetting. PrivateChat renders ChatPrivate.partial and
        // GroupChat renders ChatGroup.partial. Any other value renders no chat at all.
        if (Model.Project.ChatSetting == ChatSetting.PrivateChat)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("        ");
            // Starts a self-closing partial tag with an empty body. Begin pushes a new execution
            // context, which must be popped by the matching End below before anything else is
            // written through the scope manager.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "08453eed812e2fcffce8413962bca966e669c9c412287", async() => {
            }
            );
            // A fresh PartialTagHelper is created for this tag and registered with the context, so
            // the runner will process it.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // Name is taken from the static attribute holding "ChatPrivate.partial", which is the
            // partial view the helper renders.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            // Also records the name attribute on the context, so the helper's output sees the same
            // attribute the tag was written with.
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs every helper in the context. In this case that is the PartialTagHelper, which
            // renders the named partial into the tag's output.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If the helper left the content untouched, the tag's own child content is rendered
            // into it. Here that body is empty.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished tag output, which is the rendered partial, into the page.
            Write(__tagHelperExecutionContext.Output);
            // Pops the context pushed by Begin. Without it the next tag helper would nest inside
            // this one.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
#nullable restore
#line 60 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
        }
        else if (Model.Project.ChatSetting == ChatSetting.GroupChat)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("        ");
            // Same sequence as the private chat branch. Only the attribute chosen for Name
            // differs.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "08453eed812e2fcffce8413962bca966e669c9c413678", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            // __tagHelperAttribute_1 holds "ChatGroup.partial".
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
#nullable restore
#line 62 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
        }

#line default
#line hidden
#nullable disable
            // Closes the outer video-wrapper, then starts content-wrapper, whose style attribute
            // is built from the single value below.
            WriteLiteral("</div>\r\n<div class=\"content-wrapper\"");
            BeginWriteAttribute("style", " style=\"", 2802, "\"", 2857, 1);
#nullable restore
#line 64 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// HasTALRERIOContent false hides the whole content area with an inline style. When the value is
// null, Razor leaves out the style attribute altogether, so nothing is written to override the
// stylesheet.
WriteAttributeValue("", 2810, Model.HasTALRERIOContent ? null : "display:none;", 2810, 47, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Headline block inside the main content. Each heading is written only when its text
            // is not blank.
            WriteLiteral(">\r\n    <div class=\"main-content text-shadow\">\r\n        <div class=\"headline\">\r\n");
#nullable restore
#line 66 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
             // Whitespace-only titles are skipped here, unlike in the overlay above. This check
             // and the title overlay check therefore do not always agree.
             if (!string.IsNullOrWhiteSpace(Model.Project.Title))
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <h3 class=\"title mb-m\">");
#nullable restore
#line 68 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                  Write(Html.Raw(Model.Project.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("</h3>\r\n");
#nullable restore
#line 69 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
            }

#line default
#line hidden
#nullable disable
#nullable restore
#line 70 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
             if (!string.IsNullOrWhiteSpace(Model.Project.TALRERIOSubTitle))
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <h4 class=\"subtitle mb-l\">");
#nullable restore
#line 72 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                     Write(Html.Raw(Model.Project.TALRERIOSubTitle));

#line default
#line hidden
#nullable disable
            WriteLiteral("</h4>\r\n");
#nullable restore
#line 73 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
            }

#line default
#line hidden
#nullable disable
            // The description column holds the description, hashtags, the spacer and the artist
            // profiles, in that order.
            WriteLiteral("        </div>\r\n    </div>\r\n    <div class=\"col-wrapper mb-m\">\r\n        <div class=\"main-col-2 column\">\r\n            <!------------------------------------DESCRIPTION------------------------------------>\r\n            <div class=\"col-content text-shadow\">\r\n");
#nullable restore
#line 79 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                 // Non-blank descriptions are written raw directly into the column, with no
                 // wrapping element.
                 if (!string.IsNullOrWhiteSpace(Model.Project.TALRERIODescription))
                {
                    
#line default
#line hidden
#nullable disable
#nullable restore
#line 81 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
               Write(Html.Raw(Model.Project.TALRERIODescription));

#line default
#line hidden
#nullable disable
#nullable restore
#line 81 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                            
                }

#line default
#line hidden
#nullable disable
            // This line break is written whether or not a description was written.
            WriteLiteral("\r\n");
#nullable restore
#line 84 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                 // Whatever HashTagMaker.GetTags returns for the hashtag text is written raw
                 // inside the paragraph.
                 if (!string.IsNullOrWhiteSpace(Model.Project.TALRERIOHashTags))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <p class=\"hashtags\">");
#nullable restore
#line 86 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                  Write(Html.Raw(HashTagMaker.GetTags(Model.Project.TALRERIOHashTags)));

#line default
#line hidden
#nullable disable
            WriteLiteral("</p>\r\n");
#nullable restore
#line 87 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 88 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                 // The spacer appears only when both the description and the hashtags are
                 // non-blank. With just one of them present, no spacer is written.
                 if (!string.IsNullOrWhiteSpace(Model.Project.TALRERIODescription) &&
                     !string.IsNullOrWhiteSpace(Model.Project.TALRERIOHashTags))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <div class=\"spacer\"></div>\r\n");
#nullable restore
#line 91 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 92 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                 // With zero profiles, the artist header and the collapse block are both left out.
                 if (Model.Project.ArtistProfiles.Count > 0)
                {

#line default
#line hidden
#nullable disable
            // The header toggles the "#collapseArtist" panel written just below, and the two must
            // keep the same id. The panel starts with "collapse show", so it is expanded at first.
            WriteLiteral("                    <ul class=\"info-section mobile-info section-break\">\r\n\r\n                        <li class=\"info-headline\" data-toggle=\"collapse\" href=\"#collapseArtist\" role=\"button\" aria-expanded=\"true\" aria-controls=\"collapseArtist\">\r\n\r\n                            ");
#nullable restore
#line 97 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                       Write(Strings.Get(Model.Project.ProjectId, "Watch_Artists_Mobile_header_TALRERIO", Context.Session.GetString("language")));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                            <span class=""material-icons-outlined arrow"">
                                arrow_drop_down
                            </span>

                        </li>
                    </ul>
                    <div class=""collapse show"" id=""collapseArtist"">
");
#nullable restore
#line 103 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                         // The counter runs from 1 to Count and reads index i - 1. The 1-based
                         // counter is what the spacer check at the end of the loop compares
                         // against Count.
                         for (var i = 1; i <= Model.Project.ArtistProfiles.Count; i++)
                        {
                            ArtistProfile artistProfile = Model.Project.ArtistProfiles[i - 1];

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <div class=\"artist-info\">\r\n                                <h4 class=\"subtitle mb-m\">");
#nullable restore
#line 106 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                    // The artist name is written raw as the profile
                                                    // heading.
                                                    Write(Html.Raw(artistProfile.Name));

#line default
#line hidden
#nullable disable
            WriteLiteral("</h4>\r\n                                <div class=\"col-wrapper\">\r\n                                    <div class=\"secondary-col-1\">\r\n                                        <img class=\"artist-img\"");
            // The image src comes straight from PictureUrl, and the image is written even when
            // that value is empty.
            BeginWriteAttribute("src", " src=\"", 5496, "\"", 5521, 1);
#nullable restore
#line 109 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
WriteAttributeValue("", 5502, artistProfile.PictureUrl, 5502, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 110 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                         // The Website link is written only when WebsiteUrl is not
                                         // blank. Its link text is fixed and not localized.
                                         if (!string.IsNullOrWhiteSpace(artistProfile.WebsiteUrl))
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <p> <a");
            BeginWriteAttribute("href", " href=\"", 5712, "\"", 5738, 1);
#nullable restore
#line 112 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
WriteAttributeValue("", 5719, artistProfile.WebsiteUrl, 5719, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"link\">Website</a> </p>\r\n");
#nullable restore
#line 113 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    </div>\r\n                                    <div class=\"secondary-col-2 secondary-description\">\r\n");
#nullable restore
#line 116 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                         // The artist description is written raw in its own
                                         // paragraph, only when it is not blank.
                                         if (!string.IsNullOrWhiteSpace(artistProfile.Description))
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <p class=\"mb-m\">");
#nullable restore
#line 118 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                       Write(Html.Raw(artistProfile.Description));

#line default
#line hidden
#nullable disable
            WriteLiteral("</p>\r\n");
#nullable restore
#line 119 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 121 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                         // Sections are sorted by their OrderBy value. LINQ's
                                         // OrderBy is stable, so sections with equal values keep
                                         // their list order.
                                         foreach (ArtistProfileInfoSection infoSection in artistProfile.ArtistProfileInfoSections.OrderBy(o => o.OrderBy))
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <ul class=\"info-section\">\r\n");
#nullable restore
#line 123 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                 if (!string.IsNullOrWhiteSpace(infoSection.Title))
                                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li class=\"info-headline\">");
#nullable restore
#line 125 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                                         Write(Html.Raw(infoSection.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 126 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 127 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                 // Each entry of SplitContents becomes its own raw
                                                 // list item. An empty section title together with no
                                                 // contents leaves an empty ul.
                                                 foreach (var content in infoSection.SplitContents)
                                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li>");
#nullable restore
#line 129 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                   Write(Html.Raw(content));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 130 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            </ul>\r\n");
#nullable restore
#line 132 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                             // A section's spacer comes after its closing ul, so
                                             // it separates that section from the next one.
                                             if (infoSection.HasSpacer)
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <div class=\"spacer-small\"></div>\r\n");
#nullable restore
#line 134 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                            }
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 136 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                         // The artist hashtags go through the same
                                         // HashTagMaker.GetTags call as the project hashtags,
                                         // after all info sections.
                                         if (!string.IsNullOrWhiteSpace(artistProfile.Hashtags))
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            <p class=\"hashtags\">");
#nullable restore
#line 138 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                          Write(Html.Raw(HashTagMaker.GetTags(artistProfile.Hashtags)));

#line default
#line hidden
#nullable disable
            WriteLiteral("</p>\r\n");
#nullable restore
#line 139 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    </div>\r\n                                </div>\r\n                            </div>\r\n");
#nullable restore
#line 143 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                            // The spacer is written between profiles only, not after the last one.
                            // For example, with 3 profiles a spacer follows profiles 1 and 2, so 2
                            // spacers in all.
                            if (i < Model.Project.ArtistProfiles.Count)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <div class=\"spacer-small\"></div>\r\n");
#nullable restore
#line 145 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                            }
                        }

#line default
#line hidden
#nullable disable
            // Closes the collapseArtist panel opened before the loop.
            WriteLiteral("                    </div>\r\n");
#nullable restore
#line 147 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                }

#line default
#line hidden
#nullable disable
            // The info column is written after the description column in the markup, even though
            // its class is main-col-1.
            WriteLiteral("            </div>\r\n        </div>\r\n        <div class=\"main-col-1 column info-content\">\r\n            <div class=\"col-content text-shadow\">\r\n");
#nullable restore
#line 151 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                 // Project info sections use the same OrderBy sorting as artist sections. Each one
                 // ends with its own optional spacer.
                 foreach (ProjectInfoSection infoSection in Model.Project.ProjectInfoSections.OrderBy(s => s.OrderBy))
                {
                    // Sections that are not Collapse render as a plain list. A Hidden section
                    // also gets the mobile-hide class. Collapse sections take the else branch
                    // and render as a collapsible block with a toggle header.
                    if (infoSection.MobileState != InfoSectionMobileState.Collapse)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <ul");
            // Two class values follow: the fixed "info-section" and a value that depends on
            // MobileState. A Hidden section becomes class="info-section mobile-hide".
            BeginWriteAttribute("class", " class=\"", 8561, "\"", 8662, 2);
            WriteAttributeValue("", 8569, "info-section", 8569, 12, true);
#nullable restore
#line 154 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// Only the Hidden state adds mobile-hide here. Collapse never reaches this branch.
WriteAttributeValue(" ", 8581, infoSection.MobileState == InfoSectionMobileState.Hidden ? "mobile-hide" : "", 8582, 80, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 155 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                             // In a plain section the headline appears only when the title is not
                             // blank.
                             if (!string.IsNullOrWhiteSpace(infoSection.Title))
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <li class=\"info-headline\">");
#nullable restore
#line 157 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                     Write(Html.Raw(infoSection.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 158 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                            }

#line default
#line hidden
#nullable disable
#nullable restore
#line 159 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                             foreach (var content in infoSection.SplitContents)
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <li>");
#nullable restore
#line 161 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                               Write(Html.Raw(content));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 162 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                        </ul>\r\n");
#nullable restore
#line 164 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                    }
                    else
                    {

#line default
#line hidden
#nullable disable
            // A Collapse section gets a toggle header and a panel that is rendered expanded
            // ("collapse show").
            WriteLiteral("                        <ul class=\"info-section section-break\">\r\n                            <!-- Button for mobile -->\r\n                            <li class=\"info-headline mobile-info\" data-toggle=\"collapse\"");
            BeginWriteAttribute("href", " href=\"", 9412, "\"", 9468, 1);
#nullable restore
#line 167 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// The toggle target is built from the section id. With ProjectInfoSectionId 7 the href is
// "#collapse7", which must match the panel id "collapse7" written below for the toggle to open
// that panel.
WriteAttributeValue("", 9419, string.Format("#collapse{0}", infoSection.ProjectInfoSectionId), 9419, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" role=\"button\" aria-expanded=\"true\" aria-controls=\"collapseProduction\">\r\n                                ");
#nullable restore
#line 168 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                           // The mobile toggle writes the title raw without a blank check, so an
                           // empty title still produces a toggle row with only the arrow icon.
                           Write(Html.Raw(infoSection.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                                <span class=""material-icons-outlined arrow"">
                                    arrow_drop_down
                                </span>
                            </li>
");
#nullable restore
#line 172 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                             // The second, non-blank title carries mobile-hide. A Collapse section
                             // with a title therefore writes that title twice: once in the toggle
                             // and once in this headline.
                             if (!string.IsNullOrWhiteSpace(infoSection.Title))
                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <li class=\"info-headline mobile-hide\">");
#nullable restore
#line 174 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                                     Write(Html.Raw(infoSection.Title));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 175 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                            }

#line default
#line hidden
#nullable disable
            // The panel starts expanded because of "collapse show", and its id comes from the same
            // ProjectInfoSectionId as the toggle's href.
            WriteLiteral(@"                            <!-- Button for desktop -->

                            <div class=""collapse show""");
            BeginWriteAttribute("id", " id=\"", 10172, "\"", 10225, 1);
#nullable restore
#line 178 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
// "collapse{0}" without the "#" yields the element id that the toggle's "#collapse{0}" href refers
// to.
WriteAttributeValue("", 10177, string.Format("collapse{0}", infoSection.ProjectInfoSectionId), 10177, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 179 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                 // Collapse sections write their contents inside the panel div,
                                 // rather than directly in the ul as plain sections do.
                                 foreach (var content in infoSection.SplitContents)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                <li>");
#nullable restore
#line 181 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                   Write(Html.Raw(content));

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 182 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </div>\r\n                        </ul>\r\n");
#nullable restore
#line 185 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 187 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                     // The spacer check runs after either branch, so it applies to plain and
                     // Collapse sections alike.
                     if (infoSection.HasSpacer)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <div class=\"spacer-small\"></div>\r\n");
#nullable restore
#line 189 "/Views/User/WatchLayout.TALRERIO.partial.cshtml"
                    }
                }

#line default
#line hidden
#nullable disable
            // Closes the info column, the column wrapper and content-wrapper, which ends the
            // layout.
            WriteLiteral("            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Injected properties are assigned by the framework before ExecuteAsync runs, so the page
        /// itself never sets them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed HTML helper used for every Html.Raw call in this page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<WatchModel> Html { get; private set; }
        /// <summary>
        /// Static and shared by all instances. It supplies both the helper's Name and the recorded
        /// attribute for the private chat tag.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "ChatPrivate.partial", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Same role as __tagHelperAttribute_0, but for the group chat tag.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "ChatGroup.partial", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
