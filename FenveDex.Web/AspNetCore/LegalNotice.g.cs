#pragma checksum "/Users/devuser/Projects/galledor/silver-ticket-rental/FenveDex.Web/Views/Home/LegalNotice.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "0f50781ea3c901b2c7a75414bb6166402f6ff220"
namespace AspNetCore
{
    #line hidden
    using System;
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
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"0f50781ea3c901b2c7a75414bb6166402f6ff220", @"/Views/Home/LegalNotice.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b67a4db5981d04a526bdbd632bd11499e34f3c29", @"/Views/_ViewImports.cshtml")]
    public class Views_Home_LegalNotice : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<object>
    {
        #line hidden
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral(@"<a href=""#en"">Click here for English version</a>

<h1 id=""de"">Impressum für screening-portal.example</h1>
<h3>Angaben gemäß § 5 TMG</h3>
<p>
    PRIBEREL- Zenvevik GmbH<br />
    Musterstraße 12<br />
    12345 Musterstadt
</p>
<p>Handelsregister: HRB00000</p>
<p>Registergericht: Musterstadt</p>
<h4>Vertreten durch:</h4>
<p>Anna Beispiel, Max Muster</p>
<h3>Kontakt</h3>
<p>
    Telefon: +49 30 1234 5678<br />
    E-Mail: info@company.example
</p>
<h3>Postadresse</h3>
<p>
    PRIBEREL- Zenvevik GmbH<br>
    Beispielweg 4d<br>
    54321 Beispielstadt
</p>
<h3>Umsatzsteuer-ID</h3>
<p>Umsatzsteuer-Identifikationsnummer gemäß § 27 des Umsatzsteuergesetzes:</p>
<p>DE000 000 000</p>
<h3>Redaktionell Verantwortlicher</h3>
<p>Anna Beispiel</p>
<h3>EU-Streitschlichtung</h3>
<p>
    Die Europäische Kommission stellt eine Plattform zur Online-Streitbeilegung (OS) bereit:<br />
    <a href=""https://ec.europa.eu/consumers/odr"">https://ec.europa.eu/consumers/odr</a>.<br />
    Unsere E-Mail-Adresse finden Sie oben im Impressum.
</p>
<h3>Verbraucherstreitbeilegung/Universalschlichtungsstelle</h3>
<p>Wir sind nicht bereit oder verpflichtet, an Streitbeilegungsverfahren vor einer Verbraucherschlichtungsstelle teilzunehmen.</p>
<h4>Haftung für Inhalte</h4>
<p>Als Diensteanbieter s");
            WriteLiteral(@"ind wir gemäß § 7 Abs.1 TMG für eigene Inhalte auf diesen Seiten nach den allgemeinen Gesetzen verantwortlich. Nach §§ 8 bis 10 TMG sind wir als Diensteanbieter jedoch nicht verpflichtet, übermittelte oder gespeicherte fremde Informationen zu überwachen oder nach Umständen zu forschen, die auf eine rechtswidrige Tätigkeit hinweisen.</p>
<p>Verpflichtungen zur Entfernung oder Sperrung der Nutzung von Informationen nach den allgemeinen Gesetzen bleiben hiervon unberührt. Eine diesbezügliche Haftung ist jedoch erst ab dem Zeitpunkt der Kenntnis einer konkreten Rechtsverletzung möglich. Bei Bekanntwerden von entsprechenden Rechtsverletzungen werden wir diese Inhalte umgehend entfernen.</p>
<h4>Haftung für Links</h4>
<p>Unser Angebot enthält Links zu externen Websites Dritter, auf deren Inhalte wir keinen Einfluss haben. Deshalb können wir für diese fremden Inhalte auch keine Gewähr übernehmen. Für die Inhalte der verlinkten Seiten ist stets der jeweilige Anbieter oder Betreiber der Seiten verantwortlich. Die verlinkten Seiten wurden zum Zeitpunkt der Verlinkung auf mögliche Rechtsverst");
            WriteLiteral(@"öße überprüft. Rechtswidrige Inhalte waren zum Zeitpunkt der Verlinkung nicht erkennbar.</p>
<p>Eine permanente inhaltliche Kontrolle der verlinkten Seiten ist jedoch ohne konkrete Anhaltspunkte einer Rechtsverletzung nicht zumutbar. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige Links umgehend entfernen.</p>
<h4>Urheberrecht</h4>
<p>Die durch die Seitenbetreiber erstellten Inhalte und Werke auf diesen Seiten unterliegen dem deutschen Urheberrecht. Die Vervielfältigung, Bearbeitung, Verbreitung und jede Art der Verwertung außerhalb der Grenzen des Urheberrechtes bedürfen der schriftlichen Zustimmung des jeweiligen Autors bzw. Erstellers. Downloads und Kopien dieser Seite sind nur für den privaten, nicht kommerziellen Gebrauch gestattet.</p>
<p>Soweit die Inhalte auf dieser Seite nicht vom Betreiber erstellt wurden, werden die Urheberrechte Dritter beachtet. Insbesondere werden Inhalte Dritter als solche gekennzeichnet. Sollten Sie trotzdem auf eine Urheberrechtsverletzung aufmerksam werden, bitten wir um einen entsprechenden Hinweis. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige ");
            WriteLiteral(@"Inhalte umgehend entfernen.</p>
<a href=""#de"">Klicken Sie hier für die deutsche Version</a>
<h1 id=""en"">Legal Notice for screening-portal.example</h1>
<h3>In compliance with Section 5 of the German Telemedia Act</h3>
<p>
    PRIBEREL- Zenvevik GmbH<br />
    Musterstraße 12<br />
    12345 Musterstadt
</p>
<p>Company registration no: HRB00000</p>
<p>Place of registration: Musterstadt Country Court</p>
<h4>Company Officers:</h4>
<p>Anna Beispiel, Max Muster</p>
<h3>Contact Details:</h3>
<p>
    Phone: +49 30 1234 5678<br />
    Email: info@company.example
</p>
<h3>Postal address:</h3>
<p>
    PRIBEREL- Zenvevik GmbH<br />
    Beispielweg 4d<br />
    54321 Beispielstadt<br />
</p>
<h3>VAT registration</h3>
<p>
    VAT ID in accordance with Section 27 of German VAT Law:<br />
    DE000 000 000
</p>
<h3>Company Officer liable for content:</h3>
<p>Anna Beispiel</p>
<h3>EU Dispute Resolution</h3>
<p>
    The European Commission provides a platform for online dispute resolution:<br />
    <a href=""https://ec.europa.eu/consumers/odr"">https://ec.europa.eu/consumers/odr</a>.<br />
    Our email is displayed in the above legal notice.");
            WriteLiteral(@"<br />
</p>
<h3>Consumer dispute resolution / general arbitration tribunal</h3>
<p>We are neither willing nor obliged to enter into dispute resolution proceedings at a consumer arbitration panel.</p>
<h4>Content Liability</h4>
<p>As a service provider, we are responsible for our own content on these pages in accordance with Section 7 (1) of the German Telemedia Act. According to Sections 8 to 10 of the German Telemedia Act, we as a service provider are not obliged to monitor transmitted or stored third-party information, nor are we obliged to investigate indications of illegal activity.</p>
<p>Our obligations to remove or block the use of information in accordance with the law of the land remain unaffected. Liability in this respect only applies from the point in time at which we become aware of a specific legal violation. As soon as we become aware of such legal violations, we will remove any related content as soon as reasonably feasible.</p>
<h4>Liability for Links</h4>
<p>Our web presence contains links to exte");
            WriteLiteral(@"rnal third-party website over whose content we have no influence. We therefore cannot accept any liability for third-party content. The respective providers or operators of these third-party pages are always responsible for the content of these linked pages. Linked pages were reviewed for potentially illegal content at the time we linked to them. No illegal content was found at the time we created the relevant links.</p>
<p>However, constant monitoring of the content of linked pages cannot legally be expected without concrete evidence of illegal activities. If we become aware of illegal content, we will remove any related links as soon as reasonably possible.</p>
<h4>Copyright notice</h4>
<p>The content and works on these pages created by the operator of this website are subject to German copyright law. The duplication, processing, distribution and any kind of commercial exploitation outside the limits of copyright law require the written consent of the respective author or creator.</p>
<p>Downloads and cop");
            WriteLiteral("ies of this website are only permitted for private, non-commercial use. Insofar as the content on this site was not created by the operator, the copyrights of third parties are recognised. Any third-party content is explicitly marked as such. Should you nevertheless become aware of a copyright infringement, we request that you notify us accordingly. As soon as we become aware of illegal content, we will remove such content immediately.</p>");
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
