#pragma checksum "/Users/devuser/Projects/galledor/silver-ticket-rental/FenveDex.Web/Views/Home/Privacy.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "f4a76fa0815896a4b85ad4fb1d47de191be8be0f"
namespace AspNetCore
{
    #line hidden
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line default
#line hidden
#line 1 "/Users/devuser/Projects/galledor/silver-ticket-rental/FenveDex.Web/Views/_ViewImports.cshtml"
using FenveDex.Web;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"f4a76fa0815896a4b85ad4fb1d47de191be8be0f", @"/Views/Home/Privacy.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b67a4db5981d04a526bdbd632bd11499e34f3c29", @"/Views/_ViewImports.cshtml")]
    public class Views_Home_Privacy : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<object>
    {
        #line hidden
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral(@"<h1>Privacy Policy for PRIBEREL-Zenvevik GmbH</h1>
<p>At Silver Screen, accessible from www.screening-portal.example, one of our main priorities is the privacy of our visitors. This Privacy Policy document contains types of information that is collected and recorded by Silver Screen and how we use it.</p>
<p>If you have additional questions or require more information about our Privacy Policy, do not hesitate to contact us.</p>
<h3>General Data Protection Regulation (GDPR)</h3>
<p>We are a Data Controller of your information.</p>
<p>PRIBEREL-Zenvevik GmbH legal basis for collecting and using the personal information described in this Privacy Policy depends on the Personal Information we collect and the specific context in which we collect the information:</p>
<ul>
    <li>PRIBEREL-Zenvevik GmbH needs to perform a contract with you</li>
    <li>You have given PRIBEREL-Zenvevik GmbH permission to do so</li>
    <li>Processing your personal information is in PRIBEREL-Zenvevik GmbH legitimate interests</");
            WriteLiteral(@"li>
    <li>PRIBEREL-Zenvevik GmbH needs to comply with the law</li>
    <li>PRIBEREL-Zenvevik GmbH will retain your personal information only for as long as is necessary for the purposes set out in this Privacy Policy. We will retain and use your information to the extent necessary to comply with our legal obligations, resolve disputes, and enforce our policies.</li>
</ul>
<p>If you are a resident of the European Economic Area (EEA), you have certain data protection rights. If you wish to be informed what Personal Information we hold about you and if you want it to be removed from our systems, please contact us.</p>
<p>In certain circumstances, you have the following data protection rights:</p>
<ul>
    <li>The right to access, update or to delete the information we have on you.</li>
    <li>The right of rectification.</li>
    <li>The right to object.</li>
    <li>The right of restriction.</li>
    <li>The right to data portability</li>
    <li>The right to withdraw consent</li>
    <li>Log Files</l");
            WriteLiteral(@"i>
</ul>
<p>Silver Screen follows a standard procedure of using log files. These files log visitors when they visit websites. All hosting companies do this and a part of hosting services' analytics. The information collected by log files include internet protocol (IP) addresses, browser type, Internet Service Provider (ISP), date and time stamp, referring/exit pages, and possibly the number of clicks. These are not linked to any information that is personally identifiable. The purpose of the information is for analyzing trends, administering the site, tracking users' movement on the website, and gathering demographic information.</p>
<h3>Third Party Privacy Policies</h3>
<p>Silver Screen's Privacy Policy does not apply to other advertisers or websites. Thus, we are advising you to consult the respective Privacy Policies of these third-party ad servers for more detailed information. It may include their practices and instructions about how to opt-out of certain options.</p>
<p>You can choose to disable cookies through yo");
            WriteLiteral(@"ur individual browser options. To know more detailed information about cookie management with specific web browsers, it can be found at the browsers' respective websites.</p>
<h3>Children's Information</h3>
<p>Another part of our priority is adding protection for children while using the internet. We encourage parents and guardians to observe, participate in, and/or monitor and guide their online activity.</p>
<p>Silver Screen does not knowingly collect any Personal Identifiable Information from children under the age of 13. If you think that your child provided this kind of information on our website, we strongly encourage you to contact us immediately and we will make our best efforts to promptly remove such information from our records.</p>
<h3>Online Privacy Policy Only</h3>
<p>Our Privacy Policy applies only to our online activities and is valid for visitors to our website with regards to the information that they shared and/or collect in Silver Screen. This policy is not applicable to any information collected offline or via channels other than th");
            WriteLiteral(@"is website.</p>
<h3>Consent</h3>
<p>By using our website, you hereby consent to our Privacy Policy and agree to its terms.</p>
<h3>Cookie Policy for Silver Screen</h3>
<p>This is the Cookie Policy for Silver Screen, accessible from www.screening-portal.example</p>
<h4>What Are Cookies</h4>
<p>As is common practice with almost all professional websites this site uses cookies, which are tiny files that are downloaded to your computer, to improve your experience. This page describes what information they gather, how we use it and why we sometimes need to store these cookies. We will also share how you can prevent these cookies from being stored however this may downgrade or 'break' certain elements of the sites functionality.</p>
<p>For more general information on cookies, please read ""What Are Cookies"".</p>
<h4>How We Use Cookies</h4>
<p>We use cookies for a variety of reasons detailed below. Unfortunately in most cases there are no industry standard options for disabling cookies without completely disabling the f");
            WriteLiteral(@"unctionality and features they add to this site. It is recommended that you leave on all cookies if you are not sure whether you need them or not in case they are used to provide a service that you use.</p>
<h4>Disabling Cookies</h4>
<p>You can prevent the setting of cookies by adjusting the settings on your browser (see your browser Help for how to do this). Be aware that disabling cookies will affect the functionality of this and many other websites that you visit. Disabling cookies will usually result in also disabling certain functionality and features of the this site. Therefore it is recommended that you do not disable cookies.</p>
<h4>The Cookies We Set</h4>
<h5>Login related cookies</h5>
<p>We use cookies when you are logged in so that we can remember this fact. This prevents you from having to log in every single time you visit a new page. These cookies are typically removed or cleared when you log out to ensure that you can only access restricted features and areas when logged in.</p>
<h5>Viewer t");
            WriteLiteral(@"racking</h5>
<p>We place cookies to track viewer and participant figures for Silver Screen events in order to plan and offer stable, reliable services, as well as tracking usage for project maangement and client invoicing purposes.</p>
<h5>Site preferences cookies</h5>
<p>In order to provide you with a great experience on this site we provide the functionality to set your preferences for how this site runs when you use it. In order to remember your preferences we need to set cookies so that this information can be called whenever you interact with a page is affected by your preferences.</p>
<h4>Third Party Cookies</h4>
<p>In some special cases we also use cookies provided by trusted third parties. The following section details which third party cookies you might encounter through this site.</p>
<p>This site uses Google Analytics which is one of the most widespread and trusted analytics solution on the web for helping us to understand how you use the site and ways that we can improve your experience. These cookies ");
            WriteLiteral(@"may track things such as how long you spend on the site and the pages that you visit so we can continue to produce engaging content.</p>
<p>For more information on Google Analytics cookies, see the official Google Analytics page.</p>
<p>Third party analytics are used to track and measure usage of this site so that we can continue to produce engaging content. These cookies may track things such as how long you spend on the site or pages you visit which helps us to understand how we can improve the site for you.</p>
<p>From time to time we test new features and make subtle changes to the way that the site is delivered. When we are still testing new features these cookies may be used to ensure that you receive a consistent experience whilst on the site whilst ensuring we understand which optimisations our users appreciate the most.</p>
<h3>More Information</h3>
<p>If you are looking for more information, then you can contact us through one of our preferred contact methods:</p>
<p>
    PRIBEREL-Zenvevik ");
            WriteLiteral(@"GmbH<br/>
    Beispielweg 4D<br />
    54321 Beispielstadt<br />
    Germany
</p>
<p>Email: info@company.example</p>
<p>Phone: +49 (0) 30 12 3456 78</p>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<object> Html { get; private set; }
    }
}
#pragma warning restore 1591
