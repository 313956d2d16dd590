/*
 * Builds an HTML table that summarizes a sales document for an email. The table shows a heading,
 * article and text positions with their discounts and part list components, a subtotal, document
 * discounts, surcharges, scaled discounts, taxes and the gross total. The public GenerateText
 * wraps its arguments in a JobState, which holds the output StringBuilder, a running SubTotal, the
 * captions, lookup helpers and render flags. The protected Add steps each append rows to that
 * builder in a fixed order. SubTotal is built up while positions are rendered, so AddPositions
 * must run before AddSubTotal prints it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using jalteza.OfficeLine.Common.Entities;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Email
{
    [ComVisible(false)]
    public class DocumentOverviewHtmlFormatter
    {
        public string GenerateText(IOfficeLineClientContext clientContext, Beleg document, bool expandPartLists)
        {
            // A fresh JobState is created for every call, so the formatter keeps no state between
            // documents and SubTotal starts at zero each time.
            return GenerateText(new JobState(clientContext, document, expandPartLists));
        }

        private string GenerateText(JobState jobState)
        {
            // Every row below either fills or spans the five columns: position number,
            // description, quantity, unit price and total price.
            jobState.Result.AppendLine("<table cellpadding=\"0\" cellspacing=\"2\" width=\"100%\" class=\"table_beleguebersicht\">");

            // The order matters. AddPositions fills SubTotal before AddSubTotal prints it.
            // AddDicounts and AddScaledDiscount lower SubTotal afterwards, but no later row here
            // prints it; AddTotal reads the document's own gross amount instead.
            AddHeading(jobState);
            AddPositions(jobState);
            AddSubTotal(jobState);
            AddDicounts(jobState);
            AddAdditions(jobState);
            AddScaledDiscount(jobState);
            AddTax(jobState);
            AddTotal(jobState);

            jobState.Result.Append("</table>");

            return jobState.Result.ToString();
        }

        protected virtual void AddHeading(JobState jobState)
        {
            // The fourth header cell is left blank. Article rows put the unit price in that column
            // and the total price under the Price caption.
            jobState.Result.AppendFormat("<tr><th width=\"5%\" align=\"left\">{0}</th><th width=\"50%\" align=\"left\">{1}</th><th width=\"15%\" align=\"right\">{2}</th><th width=\"15%\" align=\"right\"></th><th width=\"15%\" align=\"right\">{3}</th></tr>",
                EncodeText(jobState.Lables.Position),
                EncodeText(jobState.Lables.Description),
                EncodeText(jobState.Lables.Quantity),
                EncodeText(jobState.Lables.Price));
        }

        protected virtual void AddPositions(JobState jobState)
        {
            // Only article and text positions are rendered, and every other position type is
            // skipped. Text positions never add to SubTotal.
            foreach (var position in jobState.Document.Positionen.Where(p => p.Positionstyp == Positionstyp.Artikelposition || p.Positionstyp == Positionstyp.Textposition))
            {
                AddPositionLine(jobState, position);
                if (position.Positionstyp == Positionstyp.Artikelposition)
                {
                    AddPositionDiscount(jobState, position);
                    AddPositionPartsListElements(jobState, position);
                    // Each article adds its net amount, total minus position discount. For
                    // example, Gesamtpreis 100 with RabattBetrag 10 adds 90. This matches the
                    // total cell minus the negated discount row.
                    jobState.SubTotal += position.Gesamtpreis - position.RabattBetrag;
                }
            }
        }

        protected virtual void AddPositionLine(JobState jobState, BelegPosition position)
        {
            // AddPositions passes text positions in regardless of the setting. Returning before
            // "<tr>" is written means a disabled text position leaves no empty row behind.
            if (position.Positionstyp == Positionstyp.Textposition && !jobState.RenderTextPositions)
            {
                return;
            }

            jobState.Result.Append("<tr>");

            switch (position.Positionstyp)
            {
                case Positionstyp.Artikelposition:

                    // The description cell collects several pieces joined by "<br />". The second
                    // description, dimension text and long text are added only when they are
                    // non-empty (the last two also need their flag). Variant text is added
                    // whenever HatVarianten is set.
                    var description = EncodeText(position.Bezeichnung1);
                    if (!string.IsNullOrEmpty(position.Bezeichnung2))
                    {
                        description += "<br />" + EncodeText(position.Bezeichnung2);
                    }

                    if (position.HatVarianten)
                    {
                        description += "<br />" + EncodeMultilineText(GetVariationtext(jobState, position));
                    }

                    if (jobState.RenderPositionDimensionText && !string.IsNullOrEmpty(position.Dimensionstext))
                    {
                        description += "<br />" + EncodeMultilineText(position.Dimensionstext);
                    }

                    if (jobState.RenderPositionLongText && !string.IsNullOrEmpty(position.Langtext))
                    {
                        description += "<br />" + EncodeMultilineText(position.Langtext);
                    }

                    jobState.Result.AppendFormat("<td valign=\"top\">{0}</td>", EncodeText(position.Positionsnummer));
                    jobState.Result.AppendFormat("<td>{0}</td>", description);
                    // The format "0.##" drops trailing zeros, so 2.50 prints as "2.5" and 3.00 as
                    // "3". The unit name is translated into the document language.
                    jobState.Result.AppendFormat("<td valign=\"top\" align=\"right\">{0:0.##} {1}</td>", position.Menge, EncodeText(jobState.TranslationService.GetTranslation(jobState.Document.Sprache, position.Mengeneinheit)));
                    // The format "n2" uses the current culture's group separator and two decimals,
                    // so 1234.5 prints as "1,234.50" under en-US.
                    jobState.Result.AppendFormat("<td valign=\"top\" align=\"right\">{0:n2} {1}</td>", position.Einzelpreis, EncodeText(jobState.Document.Wkz));
                    jobState.Result.AppendFormat("<td valign=\"top\" align=\"right\">{0:n2} {1}</td>", position.Gesamtpreis, EncodeText(jobState.Document.Wkz));
                    break;
                case Positionstyp.Textposition:
                    jobState.Result.Append("<td valign=\"top\"></td>");
                    // The long text spans the description, quantity and unit price columns. It
                    // goes through EncodeText only, so line breaks in it are not turned into "<br
                    // />" here, unlike in article rows.
                    jobState.Result.AppendFormat("<td colspan=\"3\">{0}</td>", EncodeText(position.Langtext));
                    jobState.Result.Append("<td valign=\"top\" align=\"right\"></td>");
                    break;
            }
            jobState.Result.AppendLine("</tr>");
        }

        protected virtual string GetVariationtext(JobState jobState, BelegPosition position)
        {
            // The variant text is resolved from the position's characteristic handle and article
            // number, in the document language, using the overview text type.
            return jobState.WawiMethods.GetArtikelVariantenText(position.AuspraegungsHandle, ArtikelVariantenTextType.Beleguebersicht, position.Artikelnummer, jobState.Document.Sprache);
        }

        protected virtual void AddPositionDiscount(JobState jobState, BelegPosition position)
        {
            // A discount row appears only for a non-zero percentage. AddPositions subtracts
            // RabattBetrag from SubTotal whether or not this row is written.
            if (position.Rabatt != 0)
            {
                jobState.Result.Append("<tr>");

                jobState.Result.Append("<td valign=\"top\"></td>");
                jobState.Result.AppendFormat("<td colspan=\"3\" valign=\"top\" align=\"right\">{0} {1:n2} %</td>", EncodeText(jobState.Lables.Less), position.Rabatt);
                // The amount is negated so that it reads as a deduction: RabattBetrag 10 prints as
                // -10.00.
                jobState.Result.AppendFormat("<td valign=\"top\" align=\"right\">{0:n2} {1}</td>", position.RabattBetrag * -1, jobState.Document.Wkz);

                jobState.Result.AppendLine("</tr>");
            }
        }

        protected virtual void AddPositionPartsListElements(JobState jobState, BelegPosition position)
        {
            // Component rows appear only for part list articles, and only when the caller asked
            // for expansion. Components show a quantity but no price, and they do not change
            // SubTotal.
            if (position.Stuecklistentyp != Stuecklistentyp.Normalartikel)
            {
                if (jobState.ExpandPartLists)
                {
                    foreach (var listelement in position.Stueckliste)
                    {
                        jobState.Result.Append("<tr>");
                        jobState.Result.Append("<td></td>");
                        jobState.Result.AppendFormat("<td><li>{0}</li></td>", EncodeText(listelement.Bezeichnung1));
                        // The quantity and unit come from the component's base unit fields, and
                        // the unit name is translated like on article rows.
                        jobState.Result.AppendFormat("<td align=\"right\">{0:0.##} {1}</td>", listelement.MengeBasis, EncodeText(jobState.TranslationService.GetTranslation(jobState.Document.Sprache, listelement.MengeneinheitBasis)));
                        jobState.Result.Append("<td></td>");
                        jobState.Result.Append("<td></td>");

                        jobState.Result.AppendLine("</tr>");
                    }
                }
            }
        }

        protected virtual void AddSubTotal(JobState jobState)
        {
            AddDelimiatorRow(jobState);
            jobState.Result.Append("<tr>");
            jobState.Result.Append("<td></td>");
            jobState.Result.AppendFormat("<td colspan=\"3\" align=\"right\">{0}</td>", EncodeText(jobState.Lables.SubTotal));
            jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", jobState.SubTotal, EncodeText(jobState.Document.Wkz));
            jobState.Result.AppendLine("</tr>");
        }

        protected void AddDicounts(JobState jobState)
        {
            // Up to three document-level discounts are shown. Each appears only when its amount is
            // positive, so a zero amount writes no row and leaves SubTotal unchanged.
            if (jobState.Document.Rabattbetrag1 > decimal.Zero)
            {
                AddDiscount(jobState, jobState.Document.HatAbsolutrabatt1, jobState.Document.Rabatt1, jobState.Document.Rabattbasis1, jobState.Document.Rabattbetrag1, jobState.Document.Rabatttext1);
            }
            if (jobState.Document.Rabattbetrag2 > decimal.Zero)
            {
                AddDiscount(jobState, jobState.Document.HatAbsolutrabatt2, jobState.Document.Rabatt2, jobState.Document.Rabattbasis2, jobState.Document.Rabattbetrag2, jobState.Document.Rabatttext2);
            }
            if (jobState.Document.Rabattbetrag3 > decimal.Zero)
            {
                AddDiscount(jobState, jobState.Document.HatAbsolutrabatt3, jobState.Document.Rabatt3, jobState.Document.Rabattbasis3, jobState.Document.Rabattbetrag3, jobState.Document.Rabatttext3);
            }
        }

        protected virtual void AddDiscount(JobState jobState, bool isAbsolutDiscount, decimal discountPercentage, decimal discountBasis, decimal discountTotal, string discountText)
        {
            AddDelimiatorRow(jobState);
            jobState.Result.Append("<tr>");
            jobState.Result.Append("<td></td>");
            // An absolute discount shows only its caption and text. A percentage discount also
            // shows its rate and basis, e.g. "5.00 % from 200.00" next to an amount of -10.00.
            if (isAbsolutDiscount)
            {
                jobState.Result.AppendFormat("<td colspan=\"3\">{0} {1}</td>", EncodeText(jobState.Lables.Less), EncodeText(discountText));
            }
            else
            {
                jobState.Result.AppendFormat("<td colspan=\"3\">{0} {1} {2:n2} % {3} {4:n2} {5}</td>", EncodeText(jobState.Lables.Less), EncodeText(discountText), discountPercentage, EncodeText(jobState.Lables.From), discountBasis, EncodeText(jobState.Document.Wkz));
            }
            jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", discountTotal * -1, EncodeText(jobState.Document.Wkz));

            jobState.Result.AppendLine("</tr>");

            // This lowers the running SubTotal after the subtotal row has already been printed.
            jobState.SubTotal -= discountTotal;
        }

        protected virtual void AddAdditions(JobState jobState)
        {
            // The separator is written only when at least one surcharge exists, so a document with
            // no surcharges has no empty block.
            if (jobState.Document.Zuschlaege.Count > 0)
            {
                AddDelimiatorRow(jobState);
            }

            foreach (var surcharge in jobState.Document.Zuschlaege)
            {
                var translatedSurchargetypeDescription = (string)null;

                // translated the surcharge type name only if client and work language differ, since the client contains already the correct language (set in DBMan)
                if (jobState.Document.Sprache != jobState.ClientLanguage)
                {
                    // Zuschlagsart name is language dependend, no column in SOLDoc which references the text table, so get the the item id via the referenced table and use its id to get the derscription directly from the deferenced text table
                    string surchargetypeItemId = jobState.ClientContext.DataContext.LookupString("Artikelnummer", "KHKZuschlagsarten", string.Format("Mandant={0} AND ZuschlagID={1}", jobState.ClientContext.Client.Id, surcharge.Handle), string.Empty);
                    // This second lookup uses the item number found by the first one. The language
                    // and item number are quoted with SqlStrings.ToSqlString before being added to
                    // the filter.
                    translatedSurchargetypeDescription = jobState.ClientContext.DataContext.LookupString("Bezeichnung1", "KHKArtikelBezeichnung", string.Format("Mandant={0}", jobState.ClientContext.Client.Id) + " AND Sprache=" + Sagede.Core.Tools.SqlStrings.ToSqlString(jobState.Document.Sprache) + " AND Artikelnummer=" + Sagede.Core.Tools.SqlStrings.ToSqlString(surchargetypeItemId));
                    // The description falls back in stages: first the text table, then the
                    // translation service, and finally the untranslated Zuschlagsart at the next
                    // check.
                    if (string.IsNullOrEmpty(translatedSurchargetypeDescription))
                    {
                        translatedSurchargetypeDescription = jobState.TranslationService.GetTranslation(jobState.Document.Sprache, surcharge.Zuschlagsart);
                    }
                }

                // This check also covers documents in the client language, where no lookup ran and
                // the description is still null.
                if (string.IsNullOrEmpty(translatedSurchargetypeDescription))
                {
                    translatedSurchargetypeDescription = surcharge.Zuschlagsart;
                }

                jobState.Result.Append("<tr>");
                jobState.Result.Append("<td></td>");
                jobState.Result.AppendFormat("<td colspan=\"3\">{0} {1}</td>", EncodeText(jobState.Lables.Additionaly), EncodeText(translatedSurchargetypeDescription));
                // Surcharges print as positive amounts and do not change SubTotal.
                jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", surcharge.Zuschlagsbetrag, EncodeText(jobState.Document.Wkz));
                jobState.Result.AppendLine("</tr>");
            }
        }

        protected virtual void AddScaledDiscount(JobState jobState)
        {           
            // Scaled discounts get no separator row of their own. Each one lowers SubTotal in the
            // same way as the document discounts.
            foreach (var discount in jobState.Document.Staffelrabatte)
            {
                jobState.Result.Append("<tr>");
                jobState.Result.Append("<td></td>");
                jobState.Result.AppendFormat("<td colspan=\"3\">{0} {1} {2:n2} % {3} {4:n2} {5}</td>", EncodeText(jobState.Lables.Less), EncodeText(discount.Rabattart), discount.RabattProzent, EncodeText(jobState.Lables.From), discount.Rabattbasis, EncodeText(jobState.Document.Wkz));
                jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", discount.Rabattwert * -1, EncodeText(jobState.Document.Wkz));
                jobState.Result.AppendLine("</tr>");

                jobState.SubTotal -= discount.Rabattwert;
            }
        }

        protected virtual void AddTax(JobState jobState)
        {
            if (jobState.Document.Steuern.Count > 0)
            {
                AddDelimiatorRow(jobState);
            }

            foreach (var tax in jobState.Document.Steuern)
            {
                // The tax definition is looked up by tax code and currency, and the rate printed
                // is the one valid for the document's period.
                var umsatzsteuer = jobState.ClientContext.Client.UmsatzsteuerManager.GetUmsatzsteuer(tax.Steuercode, jobState.Document.Wkz);
                jobState.Result.Append("<tr>");
                jobState.Result.Append("<td></td>");
                // Documents with gross prices label the tax as included; otherwise it is labelled
                // as additional.
                jobState.Result.AppendFormat("<td>{0} {1}</td>", jobState.Document.HatBruttopreise ? EncodeText(jobState.Lables.Included) : EncodeText(jobState.Lables.Additionaly), EncodeText(jobState.Lables.Tax));
                jobState.Result.AppendFormat("<td colspan=\"2\" align=\"right\">{0:n2} % {1} {2:n2} {3}</td>", umsatzsteuer.GetSteuersatz(jobState.Document.Periode), EncodeText(jobState.Lables.From), tax.Basisbetrag, EncodeText(jobState.Document.Wkz));
                jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", tax.Steuerbetrag, EncodeText(jobState.Document.Wkz));
                jobState.Result.AppendLine("</tr>");
            }
        }

        protected virtual void AddTotal(JobState jobState)
        {
            AddDelimiatorRow(jobState);
            jobState.Result.Append("<tr>");
            jobState.Result.Append("<td></td>");
            jobState.Result.AppendFormat("<td colspan=\"3\" align=\"right\">{0}</td>", EncodeText(jobState.Lables.Total));
            // The total is the document's Bruttobetrag, taken as it is rather than worked out from
            // the running SubTotal.
            jobState.Result.AppendFormat("<td align=\"right\">{0:n2} {1}</td>", jobState.Document.Bruttobetrag, EncodeText(jobState.Document.Wkz));
            jobState.Result.AppendLine("</tr>");
        }

        protected virtual void AddDelimiatorRow(JobState jobState)
        {
            // A single cell spans all five columns and is styled by the "table_hline" CSS class.
            jobState.Result.AppendLine("<tr><td colspan=\"5\" class=\"table_hline\"></td></tr>");
        }

        protected virtual string EncodeText(string text)
        {
            // HtmlEncode escapes characters such as "<", "&" and quotes, so document text cannot
            // add markup to the table.
            return HttpUtility.HtmlEncode(text);
        }

        private string EncodeMultilineText(string text)
        {
            // The text is encoded before newlines are replaced, so the inserted "<br />" tags stay
            // unescaped. Only the exact Environment.NewLine sequence is replaced; a lone "\n" that
            // differs from it stays as it is.
            return EncodeText(text).Replace(Environment.NewLine, "<br />");
        }

        /// <summary>
        /// Holds the per-call state passed through every Add step: the output builder, the running
        /// SubTotal, the captions, the lookup helpers and the render flags.
        /// </summary>
        protected class JobState
        {            
            public JobState(IOfficeLineClientContext clientContext, Beleg document, bool expandPartLists)
            {
                this.ClientContext = clientContext;
                this.Result = new StringBuilder();
                this.SubTotal = decimal.Zero;
                // The client language is compared with the document language to decide whether
                // surcharge names need translating.
                this.ClientLanguage = this.ClientContext.Client.PropertyManager.PropertiesAllUsers.Sprache;
                this.TranslationService = new TranslationService(this.ClientContext.Client);
                this.WawiMethods = new WawiMethods(clientContext.Client.MainDevice, clientContext.Client.Id, clientContext.Client.PropertyManager);
                this.Document = document;
                this.ExpandPartLists = expandPartLists;
                // These three flags are read from the platform settings once, when the object is
                // built, and stay fixed for the rest of the rendering.
                this.RenderTextPositions = clientContext.PropertyManager.Plattform.EmailRenderTextPositionsInDocumentOverview;
                this.RenderPositionLongText = clientContext.PropertyManager.Plattform.RenderLongTextInDocumentOverview;
                this.RenderPositionDimensionText = clientContext.PropertyManager.Plattform.RenderDimensionTextInDocumentOverview;
                // The captions are resolved for the document language, falling back to the client
                // language.
                this.Lables = DocumentOverviewLabels.GetLabelsForLanguage(clientContext, document.Sprache);
            }

            public IOfficeLineClientContext ClientContext { get; set; }
            public string ClientLanguage { get; }
            public TranslationService TranslationService { get; }
            public WawiMethods WawiMethods { get; }
            public Beleg Document { get; }
            public bool ExpandPartLists { get; }
            public bool RenderTextPositions { get; }
            public bool RenderPositionLongText { get; set; }
            public bool RenderPositionDimensionText { get; set; }
            public DocumentOverviewLabels Lables { get; }
            /// <summary>
            /// The running net subtotal, changed by AddPositions, AddDiscount and
            /// AddScaledDiscount.
            /// </summary>
            public decimal SubTotal { get; set; }
            public StringBuilder Result { get; }
        }
    }
}
