#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore

    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using static Microsoft.AspNetCore.Http.StatusCodes;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Home/LegalNotice.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Home_LegalNotice : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
WriteLiteral("<a href=\"#en\">Click here for English version</a>\r\n\r\n<h1 id=\"de\">Impressum für event-stream.example</h1>\r\n<h3>Angaben gemäß § 5 TMG</h3>\r\n<p>\r\n    Beispiel Medien GmbH<br />\r\n    Musterstraße 1<br />\r\n    12345 Musterstadt\r\n</p>\r\n<p>Handelsregister: HRB00000</p>\r\n<p>Registergericht: Musterstadt</p>\r\n<h4>Vertreten durch:</h4>\r\n<p>Erika Musterfrau, Max Mustermann</p>\r\n<h3>Kontakt</h3>\r\n<p>\r\n    Telefon: +49 30 0000 0000<br />\r\n    E-Mail: info@beispiel-medien.example\r\n</p>\r\n<h3>Postadresse</h3>\r\n<p>\r\n    Beispiel Medien GmbH<br>\r\n    Beispielweg 2<br>\r\n    10115 Beispielstadt\r\n</p>\r\n<h3>Umsatzsteuer-ID</h3>\r\n<p>Umsatzsteuer-Identifikationsnummer gemäß § 27 des Umsatzsteuergesetzes:</p>\r\n<p>DE000 000 000</p>\r\n<h3>Redaktionell Verantwortlicher</h3>\r\n<p>Erika Musterfrau</p>\r\n<h3>EU-Streitschlichtung</h3>\r\n<p>\r\n    Die Europäische Kommission stellt eine Plattform zur Online-Streitbeilegung (OS) bereit:<br />\r\n    <a href=\"https://ec.europa.eu/consumers/odr\">https://ec.europa.eu/consumers/odr</a>.<br />\r\n    Unsere E-Mail-Adresse finden Sie oben im Impres");
WriteLiteral("sum.\r\n</p>\r\n<h3>Verbraucherstreitbeilegung/Universalschlichtungsstelle</h3>\r\n<p>Wir sind nicht bereit oder verpflichtet, an Streitbeilegungsverfahren vor einer Verbraucherschlichtungsstelle teilzunehmen.</p>\r\n<h4>Haftung für Inhalte</h4>\r\n<p>Als Diensteanbieter sind wir gemäß § 7 Abs.1 TMG für eigene Inhalte auf diesen Seiten nach den allgemeinen Gesetzen verantwortlich. Nach §§ 8 bis 10 TMG sind wir als Diensteanbieter jedoch nicht verpflichtet, übermittelte oder gespeicherte fremde Informationen zu überwachen oder nach Umständen zu forschen, die auf eine rechtswidrige Tätigkeit hinweisen.</p>\r\n<p>Verpflichtungen zur Entfernung oder Sperrung der Nutzung von Informationen nach den allgemeinen Gesetzen bleiben hiervon unberührt. Eine diesbezügliche Haftung ist jedoch erst ab dem Zeitpunkt der Kenntnis einer konkreten Rechtsverletzung möglich. Bei Bekanntwerden von entsprechenden Rechtsverletzungen werden wir diese Inhalte umgehend entfernen.</p>\r\n<h4>Haftung für Links</h4>\r\n<p>Unser Angebot enthält Links zu ex");
WriteLiteral("ternen Websites Dritter, auf deren Inhalte wir keinen Einfluss haben. Deshalb können wir für diese fremden Inhalte auch keine Gewähr übernehmen. Für die Inhalte der verlinkten Seiten ist stets der jeweilige Anbieter oder Betreiber der Seiten verantwortlich. Die verlinkten Seiten wurden zum Zeitpunkt der Verlinkung auf mögliche Rechtsverstöße überprüft. Rechtswidrige Inhalte waren zum Zeitpunkt der Verlinkung nicht erkennbar.</p>\r\n<p>Eine permanente inhaltliche Kontrolle der verlinkten Seiten ist jedoch ohne konkrete Anhaltspunkte einer Rechtsverletzung nicht zumutbar. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige Links umgehend entfernen.</p>\r\n<h4>Urheberrecht</h4>\r\n<p>Die durch die Seitenbetreiber erstellten Inhalte und Werke auf diesen Seiten unterliegen dem deutschen Urheberrecht. Die Vervielfältigung, Bearbeitung, Verbreitung und jede Art der Verwertung außerhalb der Grenzen des Urheberrechtes bedürfen der schriftlichen Zustimmung des jeweiligen Autors bzw. Erstellers. Downloads und Kopien");
WriteLiteral(" dieser Seite sind nur für den privaten, nicht kommerziellen Gebrauch gestattet.</p>\r\n<p>Soweit die Inhalte auf dieser Seite nicht vom Betreiber erstellt wurden, werden die Urheberrechte Dritter beachtet. Insbesondere werden Inhalte Dritter als solche gekennzeichnet. Sollten Sie trotzdem auf eine Urheberrechtsverletzung aufmerksam werden, bitten wir um einen entsprechenden Hinweis. Bei Bekanntwerden von Rechtsverletzungen werden wir derartige Inhalte umgehend entfernen.</p>\r\n<a href=\"#de\">Klicken Sie hier für die deutsche Version</a>\r\n<h1 id=\"en\">Legal Notice for event-stream.example</h1>\r\n<h3>In compliance with Section 5 of the German Telemedia Act</h3>\r\n<p>\r\n    Beispiel Medien GmbH<br />\r\n    Musterstraße 1<br />\r\n    12345 Musterstadt\r\n</p>\r\n<p>Company registration no: HRB00000</p>\r\n<p>Place of registration: Musterstadt Country Court</p>\r\n<h4>Company Officers:</h4>\r\n<p>Erika Musterfrau, Max Mustermann</p>\r\n<h3>Contact Details:</h3>\r\n<p>\r\n    Phone: +49 30 0000 0000<br />\r\n    Email: info@beispiel-medien.example\r\n</p>\r\n<h3>Postal a");
WriteLiteral(@"ddress:</h3>
<p>
    Beispiel Medien GmbH<br />
    Beispielweg 2<br />
    10115 Beispielstadt<br />
</p>
<h3>VAT registration</h3>
<p>
    VAT ID in accordance with Section 27 of German VAT Law:<br />
    DE000 000 000
</p>
<h3>Company Officer liable for content:</h3>
<p>Erika Musterfrau</p>
<h3>EU Dispute Resolution</h3>
<p>
    The European Commission provides a platform for online dispute resolution:<br />
    <a href=""https://ec.europa.eu/consumers/odr"">https://ec.europa.eu/consumers/odr</a>.<br />
    Our email is displayed in the above legal notice.<br />
</p>
<h3>Consumer dispute resolution / general arbitration tribunal</h3>
<p>We are neither willing nor obliged to enter into dispute resolution proceedings at a consumer arbitration panel.</p>
<h4>Content Liability</h4>
<p>As a service provider, we are responsible for our own content on these pages in accordance with Section 7 (1) of the German Telemedia Act. According to Sections 8 to 10 of the German Telemedia Act, we as a service provider");
WriteLiteral(" are not obliged to monitor transmitted or stored third-party information, nor are we obliged to investigate indications of illegal activity.</p>\r\n<p>Our obligations to remove or block the use of information in accordance with the law of the land remain unaffected. Liability in this respect only applies from the point in time at which we become aware of a specific legal violation. As soon as we become aware of such legal violations, we will remove any related content as soon as reasonably feasible.</p>\r\n<h4>Liability for Links</h4>\r\n<p>Our web presence contains links to external third-party website over whose content we have no influence. We therefore cannot accept any liability for third-party content. The respective providers or operators of these third-party pages are always responsible for the content of these linked pages. Linked pages were reviewed for potentially illegal content at the time we linked to them. No illegal content was found at the time we created the relevant links.</p>\r\n<p>However, const");
WriteLiteral("ant monitoring of the content of linked pages cannot legally be expected without concrete evidence of illegal activities. If we become aware of illegal content, we will remove any related links as soon as reasonably possible.</p>\r\n<h4>Copyright notice</h4>\r\n<p>The content and works on these pages created by the operator of this website are subject to German copyright law. The duplication, processing, distribution and any kind of commercial exploitation outside the limits of copyright law require the written consent of the respective author or creator.</p>\r\n<p>Downloads and copies of this website are only permitted for private, non-commercial use. Insofar as the content on this site was not created by the operator, the copyrights of third parties are recognised. Any third-party content is explicitly marked as such. Should you nevertheless become aware of a copyright infringement, we request that you notify us accordingly. As soon as we become aware of illegal content, we will remove such content immediately.</");
WriteLiteral("p>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
