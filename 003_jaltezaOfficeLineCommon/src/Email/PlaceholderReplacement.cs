/*
 * Fills bracketed placeholders such as [Belegnummer] in a text with values taken from an
 * OfficeLine Beleg. The constructor stores its repositories and translation service and reads the
 * client's text modules into TextModules once, so every later call reuses them. Replace first
 * hands the text to the BeforePlaceholderReplacement common method, which may rewrite it. It then
 * runs PlaceholderExtractionPattern over the result and resolves each match in turn. Fixed names
 * map to document fields, database lookups, address and overview formatters, or shipping data.
 * Other names fall back to text modules, then to dynamic placeholders, and unresolved ones stay as
 * written.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using jalteza.Common.CommonMethod.Interfaces;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using jalteza.Common.Shipping.Data;
using jalteza.Common.Shipping.Model;
using jalteza.Common.Utilities;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Microsoft.Practices.Unity;

namespace jalteza.OfficeLine.Common.Email
{
    /// <summary>
    /// Klasse für den Austausch von Platzhalter-Markierungen im OfficeLine-Belegtext durch tatsächliche Werte.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PlaceholderReplacement : IDisposable
    {
        /// <summary>
        /// Regulärer Ausdruck zum Extrahieren von Platzhaltern aus einem möglicherweise mehrzeiligen Mustertext.
        /// </summary>
        public static readonly string PlaceholderExtractionPattern = @"\[([^\[\]]+)\]";

        private readonly IOfficeLineClientContext _clientContext;
        private readonly IShippingInfoRepository _shippingInfoRepository;
        private readonly ITrackingLinkRepository _trackingLinkRepository;
        /// <summary>
        /// Used by Replace to load the document's contact; it is not a constructor parameter.
        /// </summary>
        private readonly DocumentContactRepository _documentContactRepository;

        /// <summary>Konstruktor für Verwendung im BusinessLogic-Kontext.</summary>
        /// <param name="clientContext">Der OfficeLine-Kontext.</param>
        /// <param name="expandPartLists">Schalter zum Ausklappen von Stücklisten im Bereich der Posten.</param>
        public PlaceholderReplacement(IOfficeLineClientContext clientContext, bool expandPartLists) : this(clientContext, expandPartLists, clientContext.IocContainer.Resolve<IErpTranslationService>(),
            clientContext.IocContainer.Resolve<IShippingInfoRepository>(), clientContext.IocContainer.Resolve<ITrackingLinkRepository>())
        {
        }

        /// <summary>
        /// Textbausteine.
        /// </summary>
        /// <remarks>Nur für Unit-Tests öffentlich zugreifbar machen.</remarks>
        public Dictionary<string, string> TextModules { get; } = new Dictionary<string, string>();

        /// <summary>Konstruktor für Verwendung im BusinessLogic-Kontext.</summary>
        /// <param name="clientContext">Der OfficeLine-Kontext.</param>
        /// <param name="expandPartLists">Schalter zum Ausklappen von Stücklisten im Bereich der Posten.</param>
        /// <param name="translationService">Service zur Bereitstellung von Übersetzungen.</param>
        /// <param name="shippingInfoRepository">Repository zur Abfrage von <see cref="ShippingInfo"/>-Objekten.</param>
        /// <param name="trackingLinkRepository">Repository zur Abfrage von <see cref="TrackingLinkTemplate"/>-Objekten.</param>
        [InjectionConstructor]
        internal PlaceholderReplacement(IOfficeLineClientContext clientContext, bool expandPartLists, IErpTranslationService translationService, IShippingInfoRepository shippingInfoRepository,
            ITrackingLinkRepository trackingLinkRepository)
        {
            _clientContext = clientContext;
            TranslationService = translationService;
            ExpandPartLists = expandPartLists;
            _shippingInfoRepository = shippingInfoRepository;
            _trackingLinkRepository = trackingLinkRepository;
            // Resolved from the client context's IoC container rather than injected, so the
            // container must have DocumentContactRepository registered.
            _documentContactRepository = _clientContext.IocContainer.Resolve<DocumentContactRepository>();

            // The text modules are read during construction, so an exception from that query
            // propagates out of the constructor.
            LoadTextModules();
        }

        /// <summary>
        /// <see cref="IErpTranslationService"/>-Instanz.
        /// </summary>
        /// <remarks>Nur für Unit-Tests öffentlich zugreifbar machen.</remarks>
        public IErpTranslationService TranslationService { get; }

        /// <summary>
        /// Schalter zum Ausklappen von Stücklisten im Bereich der Posten.
        /// </summary>
        /// <remarks>Nur für Unit-Tests öffentlich zugreifbar machen.</remarks>
        public bool ExpandPartLists { get; }

        #region Private methods

        /// <summary>
        /// Reads every text module row of the current client with Klasse=1 and registers each row
        /// under two lower-cased keys, so a template can name it either way. Example: Sprache D and
        /// Textbaustein Gruss give "d.gruss" and "textbausteind.gruss".
        /// </summary>
        private void LoadTextModules()
        {
            using (new OpenConnectionContainer(_clientContext.DbConnection))
            {
                using (var cmd = _clientContext.DbConnection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "SELECT Sprache, Textbaustein, Text FROM KHKTextbausteine WHERE Mandant=@Mandant AND Klasse=1";

                    cmd.AppendInt16Parameter("Mandant", _clientContext.ClientId);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Dictionary.Add throws on a duplicate key, so two rows that become
                            // equal after lower-casing stop the loading. A NULL Text is stored as
                            // an empty string.
                            TextModules.Add(
                                $"{reader.GetString("Sprache")}.{reader.GetString("Textbaustein")}".ToLower(),
                                reader.GetNullableString("Text") ?? string.Empty);

                            TextModules.Add(
                                $"Textbaustein{reader.GetString("Sprache")}.{reader.GetString("Textbaustein")}".ToLower(),
                                reader.GetNullableString("Text") ?? string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets a common method rewrite the text before any placeholder is resolved. The seed
        /// carries the document, the text and the HTML flag, and carries TemplateId only when one
        /// is given.
        /// </summary>
        private string CallBeforePlaceholderReplacementCommonMethode(Beleg document, int? templateId, string text, bool isHtml)
        {
            var seedData = new Dictionary<string, object>
            {
                {"Document", document},
                { "Text", text },
                { "IsHtml", isHtml }
            };
            if (templateId != null)
                seedData.Add("TemplateId", templateId);

            var result = _clientContext.ExecuteErpCommonMethod("jalteza.OfficeLine.Common", "PlaceholderReplacement", "BeforePlaceholderReplacement",
                seedData);

            // A failing common method is logged and the untouched input is returned, so
            // replacement still goes ahead.
            if (result.HasError)
            {
                _clientContext.EventLog.LogError("CallBeforePlaceholderReplacementCommonMethode",
                    $"Bei der Ausführung der CommonMethod 'PlaceholderReplacement' ist folgender Fehler aufgetreten:\n{result.Message}\nDie Verarbeitung wurde fortgesetzt.");
                return text;
            }

            // Without a Text parameter in the result the input is kept; otherwise that value
            // replaces the text, even when it is null.
            if (!result.Parameters.ContainsKey("Text"))
                return text;

            return (string)result.Parameters["Text"];
        }

        /// <summary>
        /// Builds the value for [Paketnummer] from all parcel numbers of the document. The text
        /// passed in starts at the end of the previous placeholder, so the regex finds the current
        /// placeholder together with any non-space prefix directly in front of it.
        /// </summary>
        private string GetParcelNumbersPlaceholderValue(int documentId, string text, bool isHtml)
        {
            var parcelNumbers = new StringBuilder();
            var parcelPlaceholderMatch = Regex.Match(text, @"\S*\[Paketnummer\]", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            foreach (var number in GetParcelNumbersForDocument(documentId))
            {
                // The first number is written bare, because the template already holds its prefix.
                // A match of length 13 is exactly "[Paketnummer]" with no prefix, so further
                // numbers are joined with ", ". Otherwise each further number starts a new line
                // (<br> in HTML) and repeats the prefix. Example: "DHL:[Paketnummer]" with numbers
                // A and B yields "A", a line break and "DHL:B", so the output reads "DHL:A" and
                // "DHL:B". No parcels give an empty string.
                if (parcelNumbers.Length == 0)
                {
                    parcelNumbers.Append(number);
                }
                else if (parcelPlaceholderMatch.Length == 13)
                {
                    parcelNumbers.Append(", ");
                    parcelNumbers.Append(number);
                }
                else
                {
                    if (isHtml)
                    {
                        parcelNumbers.Append("<br>");
                    }
                    else
                    {
                        parcelNumbers.AppendLine();
                    }

                    parcelNumbers.Append(Regex.Replace(parcelPlaceholderMatch.Value, @"\[Paketnummer\]", number, RegexOptions.IgnoreCase));
                }
            }

            return parcelNumbers.ToString();
        }

        private string GetTrackingLinksPlaceholderValue(int documentId, string language, bool isHtml)
        {
            // Each shipping info becomes a link or its bare ident code, and empty entries are
            // dropped. The rest are joined with ", " in both HTML and text mode.
            var links = GetShippingInfos(documentId).Select(si => GetTrackingLink(si, language, isHtml))
                .Where(l => !string.IsNullOrEmpty(l));
            return string.Join(", ", links);
        }

        private string GetTrackingLink(ShippingInfo shippingInfo, string language, bool isHtml)
        {
            // The template is found by ident code, language and destination country; without a
            // template only the ident code is returned.
            var trackingTemplate = _trackingLinkRepository.Search(shippingInfo.PackageIdentcode, language, shippingInfo.Country);
            if (trackingTemplate == null)
            {
                return shippingInfo.PackageIdentcode;
            }

            var url = trackingTemplate.GetShippingTrackingUrl(shippingInfo);
            if (isHtml)
            {
                // In HTML the URL becomes an anchor whose visible text is the ident code.
                url = $"<a href=\"{url}\">{shippingInfo.PackageIdentcode}</a>";
            }

            return url;
        }

        /// <summary>
        /// Ermittelt die Paketnummer für das spezifizierte Dokument.
        /// </summary>
        /// <param name="documentId"> Dokument-ID.</param>
        /// <remarks>Virtuell, um in Unit-Tests überschreibbar zu sein.</remarks>
        /// <returns>Liste mit allen Paketnummern dieses Dokuments. Leere Liste falls der Beleg keine Paketdaten besitzt.</returns>
        protected virtual List<string> GetParcelNumbersForDocument(int documentId)
        {
            // Uses the same shipping infos as the tracking links but keeps only the ident codes,
            // in the order the repository returns them.
            return GetShippingInfos(documentId).Select(si => si.PackageIdentcode).ToList();
        }

        /// <summary>
        /// Ermittelt die Paketinfos für das angegebene Dokument.
        /// </summary>
        /// <param name="documentId">Die Id des Dokuments.</param>
        private IEnumerable<ShippingInfo> GetShippingInfos(int documentId)
        {
            return _shippingInfoRepository.GetByDocumentId(documentId);
        }

        /// <summary>
        /// Ermittelt den Text für die Zahlungsbedingung.
        /// </summary>
        /// <param name="document">Der Beleg.</param>
        private string GetPaymentConditionPlaceholderValue(Beleg document)
        {
            string paymentCondition;
            // Zero ZKD entries give the marker <Individuell>. One entry gives its Bezeichnung from
            // KHKZahlungskonditionen, or the raw code when the lookup returns null. More entries
            // give <Aufteilung>.
            switch (document.ZKDs.Count)
            {
                case 0:
                    paymentCondition = "<Individuell>";
                    break;
                case 1:
                    paymentCondition = _clientContext.DataContext.LookupString("Bezeichnung", "KHKZahlungskonditionen",
                                           $"Zahlungskond={document.ZKDs[0].Zkd.ToSqlString()}", document.ZKDs[0].Zkd) ?? document.ZKDs[0].Zkd;
                    break;
                default:
                    paymentCondition = "<Aufteilung>";
                    break;
            }

            // Translation happens only when the document language differs from the platform
            // default, and it also applies to the markers by their literal text.
            if (document.Sprache != _clientContext.PropertyManager.Plattform.DefaultLanguage)
            {
                paymentCondition = TranslationService.GetTranslation(document.Sprache, paymentCondition);
            }

            return paymentCondition;
        }

        /// <summary>
        /// Ermittelt das Valutadatum.
        /// </summary>
        /// <param name="document">Der Beleg.</param>
        private String GetValutaDate(Beleg document)
        {
            // A single payment term gives its due date as a short date; otherwise the same markers
            // as for the payment condition are returned.
            if (document.ZKDs.Count == 1)
            {
                return document.ZKDs[0].Faelligkeit.ToShortDateString();
            }

            var paymentCondition = document.ZKDs.Count == 0 ? "<Individuell>" : "<Aufteilung>";

            if (document.Sprache != _clientContext.PropertyManager.Plattform.DefaultLanguage)
            {
                paymentCondition = TranslationService.GetTranslation(document.Sprache, paymentCondition);
            }

            return paymentCondition;
        }

        private string GetInvoiceAddressPlaceholderValue(Beleg document, bool isHtml)
        {
            var addressFormatter = GetAddressFormatter(isHtml);

            // The country code is resolved to the Bezeichnung of the matching KHKGruppen row with
            // Typ=6. For document languages other than the default, that name is then translated.
            var rechnungsadresseLand = _clientContext.DataContext.LookupString("Bezeichnung", "KHKGruppen", $"Typ=6 AND Gruppe={document.A0Land.ToSqlString()}", document.A0Land);

            if (document.Sprache != _clientContext.PropertyManager.Plattform.DefaultLanguage)
            {
                rechnungsadresseLand = TranslationService.GetTranslation(document.Sprache, rechnungsadresseLand);
            }

            return addressFormatter.GenerateText(document.A0Anrede, document.A0Name1, document.A0Name2, document.A0Zusatz,
                document.A0Strasse, document.A0Postleitzahl, document.A0Ort, rechnungsadresseLand);
        }

        private string GetDeliveryAddressPlaceholderValue(Beleg document, bool isHtml)
        {
            var addressFormatter = GetAddressFormatter(isHtml);

            // Same steps as the invoice address, but uses the A1 fields where the invoice address
            // uses A0.
            var lieferadresseLand = _clientContext.DataContext.LookupString("Bezeichnung", "KHKGruppen", $"Typ=6 AND Gruppe={document.A1Land.ToSqlString()}", document.A1Land);

            if (document.Sprache != _clientContext.PropertyManager.Plattform.DefaultLanguage)
            {
                lieferadresseLand = TranslationService.GetTranslation(document.Sprache, lieferadresseLand);
            }

            return addressFormatter.GenerateText(document.A1Anrede, document.A1Name1, document.A1Name2, document.A1Zusatz, document.A1Strasse, document.A1Postleitzahl,
                document.A1Ort, lieferadresseLand);
        }

        private BaseAddressFormatter GetAddressFormatter(bool isHtml)
        {
            // The cast gives the conditional expression a common type.
            return isHtml ? (BaseAddressFormatter)new AddressHtmlFormatter() : new AddressTextFormatter();
        }

        private static string GetDocumentHeader(Beleg document, bool isHtml)
        {
            // HTML mode prefers the HTML header and falls back to the plain header when the HTML
            // header is null.
            return isHtml ? document.KopftextHtml ?? document.Kopftext : document.Kopftext;
        }

        private static string GetDocumentFooter(Beleg document, bool isHtml)
        {
            return isHtml ? document.FusstextHtml ?? document.Fusstext : document.Fusstext;
        }

        private string GetDocumentOverviewPlaceholderValue(Beleg document, bool isHtml)
        {
            if (isHtml)
            {
                var htmlFormatter = new DocumentOverviewHtmlFormatter();
                // ExpandPartLists from the constructor decides whether the formatter expands part
                // lists.
                return htmlFormatter.GenerateText(_clientContext, document, ExpandPartLists);
            }

            var textFormatter = new DocumentOverviewTextFormatter();
            return textFormatter.GenerateText(_clientContext, document, ExpandPartLists);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Ersetzt alle Platzhalter im angegebenen Text durch die jeweiligen Werte, die sich aus dem Beleg ableiten.
        /// </summary>
        /// <param name="document">Der Beleg.</param>
        /// <param name="text">Der Text, in dem die Platzhalter ersetzt werden sollen.</param>
        /// <param name="isHtml">Legt fest, ob der Text im Feld <paramref name="text"/> HTML ist.</param>
        /// <returns>Der Text aus dem Parameter <paramref name="text"/> mit ersetzten Platzhaltern.</returns>
        public String Replace(Beleg document, string text, bool isHtml)
        {
            // Calls the full overload without a template ID, so the common method receives no
            // TemplateId.
            return Replace(document, null, text, isHtml);
        }


        /// <summary>
        /// Ersetzt alle Platzhalter im angegebenen Text durch die jeweiligen Werte, die sich aus dem Beleg ableiten.
        /// </summary>
        /// <param name="document">Der Beleg.</param>
        /// <param name="templateId">Die Vorlagen Id, die gerendert werden soll.</param>
        /// <param name="text">Der Text, in dem die Platzhalter ersetzt werden sollen.</param>
        /// <param name="isHtml">Legt fest, ob der Text im Feld <paramref name="text"/> HTML ist.</param>
        /// <returns>Der Text aus dem Parameter <paramref name="text"/> mit ersetzten Platzhaltern.</returns>
        public string Replace(Beleg document, int? templateId, string text, bool isHtml)
        {
            // The hook runs before the empty check, so it can turn empty input into text. A null
            // or empty result is returned unchanged.
            text = CallBeforePlaceholderReplacementCommonMethode(document, templateId, text, isHtml);

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Holds the end index of the previous match in the original text. Regex.Replace finds
            // all matches on the unchanged input, so these indexes stay valid while replacements
            // are produced.
            var lastMatchEndIndex = 0;
            // The contact is fetched at most once per call, and only if some placeholder needs it.
            var contact = new Lazy<Contact>(() => _documentContactRepository.GetDocumentContact(document));

            // [^\[\]]+ forbids brackets inside a name, so in "[a[b]" only "[b]" matches, and "[]"
            // is no match at all.
            return Regex.Replace(text, PlaceholderExtractionPattern, m =>
            {
                var replacementString = string.Empty;

                // The name is HTML-decoded and lower-cased before the switch, so "[Fu&szlig;Text]"
                // from an HTML editor matches "fußtext".
                switch (WebUtility.HtmlDecode(m.Groups[1].Value).ToLower())
                {
                    case "ansprache":
                        replacementString = contact.Value.Title;
                        break;
                    case "belegdatum":
                        replacementString = document.Belegdatum.ToShortDateString();
                        break;
                    case "belegnummer":
                        replacementString = document.BelegnummerFormatiert;
                        break;
                    case "belegübersicht":
                        replacementString = GetDocumentOverviewPlaceholderValue(document, isHtml);
                        break;
                    case "fußtext":
                        replacementString = GetDocumentFooter(document, isHtml);
                        break;
                    case "grundtext":
                        replacementString = Convert.ToString(document.UserProperties["USER_GrundText"].Value);
                        break;
                    case "gesamtbetrag":
                        // "n2" groups digits in the current culture and is followed by the
                        // currency code padded to three characters. Example: 1234.5 EUR gives
                        // "1,234.50 EUR" under en-US.
                        replacementString = $"{document.Bruttobetrag.ToString("n2")} {document.Wkz.PadRight(3)}";
                        break;
                    case "gesamtbetragdezimal":
                        // The Dezimal variants use the invariant culture without grouping: 1234.5
                        // gives "1234.50".
                        replacementString = document.Bruttobetrag.ToString("##0.00", CultureInfo.InvariantCulture);
                        break;
                    case "gesamtbetrageigenwährung":
                        replacementString = $"{document.BruttobetragEW.ToString("n2")} {_clientContext.Client.WaehrungsManager.GetEigenwaehrung(document.Periode).Wkz.PadRight(3)}";
                        break;
                    case "gesamtbetrageigenwährungdezimal":
                        replacementString = document.BruttobetragEW.ToString("##0.00", CultureInfo.InvariantCulture);
                        break;
                    case "kopftext":
                        replacementString = GetDocumentHeader(document, isHtml);
                        break;
                    case "kundenemail":
                        replacementString = contact.Value.Email;
                        break;
                    case "kundenname":
                        replacementString = document.A0Name1;
                        break;
                    case "kundennummer":
                        replacementString = document.A0Konto;
                        break;
                    case "lieferadresse":
                        replacementString = GetDeliveryAddressPlaceholderValue(document, isHtml);
                        break;
                    case "liefertermin":
                        replacementString = document.Liefertermin.ToShortDateString();
                        break;
                    case "lieferbedingung":
                        replacementString = document.Lieferbedingung;
                        break;
                    case "paketnummer":
                        // Passes the template from the end of the previous match onward; see
                        // GetParcelNumbersPlaceholderValue.
                        replacementString = GetParcelNumbersPlaceholderValue(document.Handle, text.Substring(lastMatchEndIndex, text.Length - lastMatchEndIndex), isHtml);
                        break;
                    case "referenznummer":
                        string referenceNumber;
                        // An empty reference number falls back to the formatted document number.
                        if (string.IsNullOrEmpty(document.Referenznummer))
                        {
                            referenceNumber = document.BelegnummerFormatiert;
                        }
                        else
                        {
                            referenceNumber = document.Referenznummer;
                        }
                        replacementString = referenceNumber;
                        break;
                    case "referenzzeichen":
                        replacementString = Convert.ToString(document.Referenzzeichen);
                        break;
                    case "rechnungsadresse":
                        replacementString = GetInvoiceAddressPlaceholderValue(document, isHtml);
                        break;
                    case "tracking-link":
                        // A document without a language uses the platform default for the tracking
                        // template lookup.
                        replacementString = GetTrackingLinksPlaceholderValue(document.Handle, document.Sprache ?? _clientContext.PropertyManager.Plattform.DefaultLanguage, isHtml);
                        break;
                    case "versand":
                        replacementString = document.Versand;
                        break;
                    case "valutadatum":
                        replacementString = GetValutaDate(document);
                        break;
                    case "währungskennzeicheneigenwährungmandant":
                        replacementString = _clientContext.Client.WaehrungsManager.GetEigenwaehrung(document.Periode).Wkz.PadRight(3);
                        break;
                    case "währungskennzeichenbeleg":
                        replacementString = document.Wkz.PadRight(3);
                        break;
                    case "zahlungbetrag":
                        // Reads SZahlung of the open item matching the document number, the
                        // account in A0Konto, the client and the currency. The result is 0 when no
                        // row matches. Payment date and difference use the same filter.
                        var zahlungBetrag = _clientContext.DataContext.Lookup("SZahlung", "KHKOpHauptsatz",
                            "KtoKo=" + document.A0Konto.ToSqlString() +
                            $" AND OpNr={document.BelegnummerFormatiert.ToSqlString()} AND Mandant={_clientContext.ClientId} " +
                            $"AND Wkz={document.Wkz.ToSqlString()} AND KtoArt='D' AND SRechnung=0 AND IstAusgebucht=0 AND SAnzahlung=0 AND SSkonto=0 AND SProvision=0 AND SZahlung>0", 0.0M);
                        replacementString = $"{zahlungBetrag.ToString("n2")} {document.Wkz.PadRight(3)}";
                        break;
                    case "zahlungdatum":
                        // Falls back to DateTimeHelper.NullDate when no row matches.
                        var zahlungdatum = _clientContext.DataContext.Lookup("OpDatum", "KHKOpHauptsatz",
                            "KtoKo=" + document.A0Konto.ToSqlString() +
                            $" AND OpNr={document.BelegnummerFormatiert.ToSqlString()} AND Mandant={_clientContext.ClientId} " +
                            $"AND Wkz={document.Wkz.ToSqlString()} AND KtoArt='D' AND SRechnung=0 AND IstAusgebucht=0 AND SAnzahlung=0 AND SSkonto=0 AND SProvision=0 AND SZahlung>0", DateTimeHelper.NullDate);
                        replacementString = $"{zahlungdatum.ToShortDateString()}";
                        break;
                    case "zahlungdifferenz":
                        var zahlungsBetrag2 = _clientContext.DataContext.Lookup("SZahlung", "KHKOpHauptsatz",
                            "KtoKo=" + document.A0Konto.ToSqlString() +
                            $" AND OpNr={document.BelegnummerFormatiert.ToSqlString()} AND Mandant={_clientContext.ClientId} " +
                            $"AND Wkz={document.Wkz.ToSqlString()} AND KtoArt='D' AND SRechnung=0 AND IstAusgebucht=0 AND SAnzahlung=0 AND SSkonto=0 AND SProvision=0 AND SZahlung>0", 0.0M);
                        // Example: Bruttobetrag 119.00 and a payment of 50.00 give 69.00. With no
                        // matching row, the whole gross amount is shown.
                        var difference = document.Bruttobetrag - zahlungsBetrag2;
                        replacementString = $"{difference.ToString("n2")} {document.Wkz.PadRight(3)}";
                        break;
                    case "zahlungsbedingung":
                        replacementString = GetPaymentConditionPlaceholderValue(document);
                        break;
                    case "zahlungsinformation":
                        replacementString = Convert.ToString(document.UserProperties["USER_Zahlungsinformation"].Value);
                        break;
                    default:
                        // Text module keys use the raw name lower-cased, without the HTML decoding
                        // done for the switch. So [D.Gruss] finds the key "d.gruss".
                        if (TextModules.ContainsKey(m.Groups[1].Value.ToLower()))
                        {
                            // The module text is itself passed through
                            // BelegTexte.ErsetzePlatzhalter. When VKIstInteressent is set, the
                            // contact's address number is passed with "I"; otherwise its account
                            // number is passed with "D".
                            if (document.VKIstInteressent)
                                replacementString = BelegTexte.ErsetzePlatzhalter(_clientContext.Client, TextModules[m.Groups[1].Value.ToLower()], document, contact.Value.AddressNumber.ToString(), "I", contact.Value.Title);

                            else
                                replacementString = BelegTexte.ErsetzePlatzhalter(_clientContext.Client, TextModules[m.Groups[1].Value.ToLower()], document, contact.Value.AccountNumber, "D", contact.Value.Title);
                        }
                        else
                        {
                            string dynamicPlaceholder;
                            // Unresolved names return the whole match, brackets included, so the
                            // placeholder stays unchanged in the output.
                            replacementString = DynamicPlaceholderHelper.TryResolveDynamicPlaceholder(document, m.Groups[1].Value, out dynamicPlaceholder) ? dynamicPlaceholder : m.Groups[0].Value;
                        }

                        break;
                }

                // Updated for every match, known or not. This way the text handed to the
                // parcel-number case starts after the previous placeholder, and its prefix cannot
                // take that placeholder in.
                lastMatchEndIndex = m.Index + m.Length;

                return replacementString;
            });
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Follows the dispose pattern: derived classes release their own resources by
            // overriding Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected IDispose-Pattern
        /// </summary>
        /// <param name="disposing">
        /// Gibt an, ob die verwalteten Objekte bereinigt werden sollen.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
