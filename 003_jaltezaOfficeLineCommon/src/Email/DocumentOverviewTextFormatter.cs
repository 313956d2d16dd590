/*
 * Builds a fixed-width plain-text overview of an Office Line document (Beleg). The overview has a
 * heading, the positions, a subtotal, the document discounts, the additions, the scaled discounts,
 * a second subtotal when any of those wrote lines, then the taxes and the total. A new nested
 * JobState is created for each call and carries the output StringBuilder, the running subtotal,
 * the document, the labels for the document language and the render flags read from platform
 * properties. GenerateText calls the Add methods in a fixed order, and each of them appends to
 * that shared builder. The subtotal is summed by this class as positions and adjustments are
 * printed, while the final total is read from the document's Bruttobetrag.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Email
{
    /// <summary>
    /// The only instance state is the six column widths; everything that belongs to one formatting
    /// run lives in a JobState created per call.
    /// </summary>
    [ComVisible(false)]
    public class DocumentOverviewTextFormatter
    {
        /// <summary>
        /// With these defaults the columns add up to 4+52+6+11+11+3 = 87 characters, and the
        /// delimiter rows are 88 characters long.
        /// </summary>
        public DocumentOverviewTextFormatter()
        {
            PositionColumnWidth = 4;
            DescriptionColumnWidth = 52;
            QuantityColumnWidth = 6;
            UnitPriceColumnWidth = 11;
            PriceColumnWidth = 11;
            CurrencyColumnWidth = 3;
        }

        public int PositionColumnWidth { get; set; }

        public int DescriptionColumnWidth { get; set; }

        public int QuantityColumnWidth { get; set; }

        public int UnitPriceColumnWidth { get; set; }

        public int PriceColumnWidth { get; set; }

        public int CurrencyColumnWidth { get; set; }

        /// <summary>
        /// The extra 1 accounts for the single space that every value row writes between the price
        /// column and the currency code. With the default widths this gives 88.
        /// </summary>
        private int DeliminatorLineLength
        {
            get
            {
                return PositionColumnWidth +
                       DescriptionColumnWidth +
                       QuantityColumnWidth +
                       UnitPriceColumnWidth +
                       PriceColumnWidth +
                       CurrencyColumnWidth + 1;
            }
        }

        /// <summary>
        /// Wraps the context, document and part-list flag in a fresh JobState, which also loads the
        /// client settings and the labels, and then runs the section sequence below.
        /// </summary>
        public string GenerateText(IOfficeLineClientContext clientContext, Beleg document, bool expandPartLists)
        {
            return GenerateText(
                new JobState(clientContext, document, expandPartLists)
                );
        }

        private string GenerateText(JobState jobState)
        {
            AddHeading(jobState);

            AddPositions(jobState);

            AddSubTotal(jobState);

            // The builder length is recorded so the code can tell whether the discount, addition
            // or scaled-discount sections wrote anything. Each of those sections writes only when
            // it has entries.
            int numberOfCharactersBeforeAdditions = jobState.Result.Length;

            AddDicounts(jobState);
            AddAdditions(jobState);
            AddScaledDiscount(jobState);

            // A second subtotal is printed only when adjustments were written, so it shows the
            // amount after them. Without adjustments the first subtotal already stands before the
            // tax lines.
            bool newSubTotalLinesAdded = numberOfCharactersBeforeAdditions != jobState.Result.Length;

            if (newSubTotalLinesAdded)
            {
                AddSubTotal(jobState);
            }

            AddTax(jobState);
            AddTotal(jobState);

            return jobState.Result.ToString();
        }

        /// <summary>
        /// The unit price column has no label and is filled with spaces, and the heading row has no
        /// currency column. With the defaults it is therefore 83 characters wide, shorter than the
        /// 88-character delimiter below it.
        /// </summary>
        protected virtual void AddHeading(JobState jobState)
        {
            jobState.Result.Append(jobState.Lables.Position.TrimAndAlign(PositionColumnWidth, TextAlignment.Left));
            jobState.Result.Append(jobState.Lables.Description.TrimAndAlign(DescriptionColumnWidth, TextAlignment.Left));
            jobState.Result.Append(jobState.Lables.Quantity.TrimAndAlign(QuantityColumnWidth, TextAlignment.Right));
            jobState.Result.Append(new string(' ', UnitPriceColumnWidth));
            jobState.Result.AppendLine(jobState.Lables.Price.TrimAndAlign(PriceColumnWidth, TextAlignment.Right));

            AddDelimiatorRow(jobState);
        }

        protected virtual void AddPositions(JobState jobState)
        {
            // Only article and text positions are considered. Positions of any other type print
            // nothing and add nothing to the subtotal.
            var positions = from p in jobState.Document.Positionen
                            where (p.Positionstyp == Positionstyp.Artikel || p.Positionstyp == Positionstyp.Text)
                            select p;

            foreach (BelegPosition position in positions)
            {
                AddPositionLine(jobState, position);

                if (position.Positionstyp == Positionstyp.Artikel)
                {
                    AddPositionDescription2(jobState, position);
                    AddPositionVariationtext(jobState, position);
                    AddPositionDimensionText(jobState, position);
                    AddPositionLongText(jobState, position);
                    AddPositionDiscount(jobState, position);
                    AddPositionPartsListElements(jobState, position);

                    // The subtotal grows by the net amount after the position discount. For
                    // example, Gesamtpreis 100.00 with RabattBetrag 10.00 adds 90.00. Text
                    // positions add nothing.
                    jobState.SubTotal += position.Gesamtpreis - position.RabattBetrag;
                }
            }

            AddDelimiatorRow(jobState);
        }

        protected virtual void AddPositionLine(JobState jobState, BelegPosition position)
        {
            // Text positions are still visited by AddPositions, but when the platform flag is off
            // they produce no row.
            if (position.Positionstyp == Positionstyp.Text && !jobState.RenderTextPositions)
            {
                return;
            }

            switch (position.Positionstyp)
            {
                case Positionstyp.Artikel:
                    jobState.Result.Append(position.Positionsnummer.TrimAndAlign(PositionColumnWidth, TextAlignment.Left));
                    jobState.Result.Append(position.Bezeichnung1.TrimAndAlign(DescriptionColumnWidth, TextAlignment.Left));
                    // The "0.##" format drops trailing zeros, so 2.50 prints as "2.5" and 3 prints
                    // as "3". The "n2" prices below use the current culture's group and decimal
                    // separators.
                    jobState.Result.Append(position.Menge.ToString("0.##").TrimAndAlign(QuantityColumnWidth, TextAlignment.Right));
                    jobState.Result.Append(position.Einzelpreis.ToString("n2").TrimAndAlign(UnitPriceColumnWidth, TextAlignment.Right));
                    jobState.Result.Append(position.Gesamtpreis.ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
                    // This leading space separates the price from the currency code; it is the +1
                    // in DeliminatorLineLength.
                    jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));

                    break;
                case Positionstyp.Text:
                    jobState.Result.Append(new string(' ', PositionColumnWidth));
                    // Only Environment.NewLine sequences are flattened to spaces, so the text fits
                    // one row spanning every column after the position. With the defaults that is
                    // 52+6+11+11+3 = 83 characters.
                    jobState.Result.AppendLine(
                        position.Langtext.Replace(Environment.NewLine, " ").TrimAndAlign(
                            DescriptionColumnWidth +
                            QuantityColumnWidth +
                            UnitPriceColumnWidth +
                            PriceColumnWidth +
                            CurrencyColumnWidth,
                            TextAlignment.Left));
                    break;
            }
        }

        protected virtual void AddPositionDescription2(JobState jobState, BelegPosition position)
        {
            // The second description line is indented under the first one and fitted to the
            // description column only.
            if (!string.IsNullOrEmpty(position.Bezeichnung2))
            {
                jobState.Result.Append(new string(' ', PositionColumnWidth));
                jobState.Result.AppendLine(
                    position.Bezeichnung2.TrimAndAlign(
                        DescriptionColumnWidth,
                        TextAlignment.Left));
            }
        }

        protected virtual void AddPositionVariationtext(JobState jobState, BelegPosition position)
        {
            // A handle above zero marks a variant. Its text is fetched in the document language,
            // and each continuation line is indented by the position width so it lines up under
            // the description. This text is not fitted to any column width.
            if (position.AuspraegungsHandle > 0)
            {
                string variationsText = jobState.WawiMethods.GetArtikelVariantenText(position.AuspraegungsHandle, ArtikelVariantenTextType.MitKostentraegern, position.Artikelnummer, jobState.Document.Sprache);
                if (!string.IsNullOrEmpty(variationsText))
                {
                    jobState.Result.Append(new string(' ', PositionColumnWidth));
                    jobState.Result.AppendLine(variationsText.Replace(Environment.NewLine, Environment.NewLine + new string(' ', PositionColumnWidth)));
                }
            }
        }

        protected virtual void AddPositionDimensionText(JobState jobState, BelegPosition position)
        {
            // Controlled by a platform property read once in JobState.Init.
            if (!jobState.RenderPositionDimensionText)
            {
                return;
            }

            this.AppendMultilineDescriptionText(jobState, position.Dimensionstext);
        }

        protected virtual void AddPositionLongText(JobState jobState, BelegPosition position)
        {
            if (!jobState.RenderPositionLongText)
            {
                return;
            }

            this.AppendMultilineDescriptionText(jobState, position.Langtext);
        }

        /// <summary>
        /// Shared by the dimension text and the long text. Line breaks are kept, and every
        /// following line is indented by the position width. No width limit is applied, so long
        /// lines extend past the delimiter length.
        /// </summary>
        private void AppendMultilineDescriptionText(JobState jobState, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            jobState.Result.Append(new string(' ', PositionColumnWidth));
            jobState.Result.AppendLine(text.Replace(Environment.NewLine, Environment.NewLine + new string(' ', PositionColumnWidth)));
        }

        /// <summary>
        /// This row only displays the discount; the amount was already subtracted from the subtotal
        /// in AddPositions. The Less label is written without a trailing space, and the percentage
        /// is right-aligned in the remaining width. For example, Rabatt 10 and RabattBetrag 9.50
        /// give "10.00 %" and "-9.50".
        /// </summary>
        protected virtual void AddPositionDiscount(JobState jobState, BelegPosition position)
        {
            if (position.Rabatt == 0)
            {
                return;
            }
            jobState.Result.Append(new string(' ', PositionColumnWidth));
            jobState.Result.Append(jobState.Lables.Less);
            jobState.Result.Append(string.Format("{0:n2} %", position.Rabatt).TrimAndAlign((DescriptionColumnWidth + QuantityColumnWidth + UnitPriceColumnWidth) - jobState.Lables.Less.Length, TextAlignment.Right));
            jobState.Result.Append((position.RabattBetrag * -1).ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
            jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));
        }

        protected virtual void AddPositionPartsListElements(JobState jobState, BelegPosition position)
        {
            // Parts are listed only when the position uses part-list processing and the caller
            // passed expandPartLists. Each element shows a "- " prefix, its name and its base
            // quantity, with no price.
            if (position.Stuecklistentyp != Stuecklistentyp.KeineStuecklistenverarbeitung && jobState.ExpandPartLists)
            {
                foreach (BelegStueckliste partsListElement in position.Stueckliste)
                {
                    jobState.Result.Append(new string(' ', PositionColumnWidth));
                    jobState.Result.Append(("- " + partsListElement.Bezeichnung1).TrimAndAlign(DescriptionColumnWidth, TextAlignment.Left));
                    jobState.Result.AppendLine(partsListElement.MengeBasis.ToString("0.##").TrimAndAlign(QuantityColumnWidth, TextAlignment.Right));
                }
            }
        }

        /// <summary>
        /// The document has three fixed discount slots. Each slot is printed only when its amount
        /// is positive, so zero or negative amounts are skipped entirely, and a single delimiter
        /// follows if at least one slot was printed.
        /// </summary>
        protected void AddDicounts(JobState jobState)
        {
            bool anyDiscount = false;

            if (jobState.Document.Rabattbetrag1 > 0)
            {
                anyDiscount = true;
                AddDiscount(
                    jobState,
                    jobState.Document.HatAbsolutrabatt1,
                    jobState.Document.Rabatt1,
                    jobState.Document.Rabattbasis1,
                    jobState.Document.Rabattbetrag1,
                    jobState.Document.Rabatttext1);
            }

            if (jobState.Document.Rabattbetrag2 > 0)
            {
                anyDiscount = true;
                AddDiscount(
                    jobState,
                    jobState.Document.HatAbsolutrabatt2,
                    jobState.Document.Rabatt2,
                    jobState.Document.Rabattbasis2,
                    jobState.Document.Rabattbetrag2,
                    jobState.Document.Rabatttext2);
            }
            if (jobState.Document.Rabattbetrag3 > 0)
            {
                anyDiscount = true;
                AddDiscount(
                    jobState,
                    jobState.Document.HatAbsolutrabatt3,
                    jobState.Document.Rabatt3,
                    jobState.Document.Rabattbasis3,
                    jobState.Document.Rabattbetrag3,
                    jobState.Document.Rabatttext3);
            }

            if (anyDiscount)
            {
                AddDelimiatorRow(jobState);
            }
        }

        /// <summary>
        /// An absolute discount shows only the label and its text. A percentage discount shows
        /// "rate % From basis currency", right-aligned in the width left after the label. For
        /// example, a rate of 5, a basis of 200 and an amount of 10 print "5.00 % &lt;From&gt;
        /// 200.00" plus the currency code, then "-10.00", and the subtotal drops by 10.
        /// </summary>
        protected virtual void AddDiscount(JobState jobState, bool isAbsolutDiscount,
            decimal discountPercentage, decimal discountBasis, decimal discountTotal, string discountText)
        {
            jobState.Result.Append(new string(' ', PositionColumnWidth));

            if (isAbsolutDiscount)
            {
                jobState.Result.Append((jobState.Lables.Less + " " + discountText).TrimAndAlign(
                    DescriptionColumnWidth +
                    QuantityColumnWidth +
                    UnitPriceColumnWidth, TextAlignment.Left));
            }
            else
            {
                discountText = jobState.Lables.Less + " " + discountText;

                jobState.Result.Append(discountText);

                jobState.Result.Append(string.Format("{0:n2} % {1} {2:n2} {3}", discountPercentage, jobState.Lables.From, discountBasis, jobState.Document.Wkz)
                                            .TrimAndAlign(
                                                DescriptionColumnWidth +
                                                QuantityColumnWidth +
                                                UnitPriceColumnWidth -
                                                discountText.Length,
                                                TextAlignment.Right));
            }

            jobState.Result.Append((discountTotal * -1).ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
            jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));

            // Subtracts the printed amount so the second subtotal reflects this discount.
            jobState.SubTotal -= discountTotal;
        }

        protected virtual void AddAdditions(JobState jobState)
        {
            // The amount of each addition is printed as a positive value and added to the
            // subtotal.
            foreach (BelegZuschlag addition in jobState.Document.Zuschlaege)
            {
                jobState.Result.Append(new string(' ', PositionColumnWidth));
                string zuschlagsart = null;

                // A translated name is looked up only when the document language differs from the
                // client's default language. If the lookup yields nothing, the translation service
                // is tried next, and the raw Zuschlagsart text is the last fallback.
                if (jobState.Document.Sprache != jobState.ClientLanguage)
                {
                    // The first lookup maps the addition type to an article number using the
                    // client Id and the addition handle. The second lookup reads that article's
                    // description in the document language. Both string values are quoted with
                    // SqlStrings.ToSqlString.
                    var artikelnummer = jobState.Client.MainDevice.Lookup.GetString("Artikelnummer", "KHKZuschlagsarten", string.Format("Mandant={0} AND ZuschlagID={1}", ((MandantBase)jobState.Client).Id, addition.Handle), string.Empty);
                    zuschlagsart = jobState.Client.MainDevice.Lookup.GetString("Bezeichnung1", "KHKArtikelBezeichnung", string.Format("Mandant={0}", ((MandantBase)jobState.Client).Id) + " AND Sprache=" + Sagede.Core.Tools.SqlStrings.ToSqlString(jobState.Document.Sprache) + " AND Artikelnummer=" + Sagede.Core.Tools.SqlStrings.ToSqlString(artikelnummer));

                    if(string.IsNullOrEmpty(zuschlagsart))
                    {
                        zuschlagsart = jobState.TranslationService.GetTranslation(jobState.Document.Sprache, addition.Zuschlagsart);
                    }
                }

                if (string.IsNullOrEmpty(zuschlagsart))
                {
                    zuschlagsart = addition.Zuschlagsart;
                }

                zuschlagsart = jobState.Lables.Additionaly + " " + zuschlagsart;
                jobState.Result.Append(zuschlagsart.TrimAndAlign(DescriptionColumnWidth + QuantityColumnWidth + UnitPriceColumnWidth, TextAlignment.Left));
                jobState.Result.Append(addition.Zuschlagsbetrag.ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
                jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));
                jobState.SubTotal += addition.Zuschlagsbetrag;
            }

            // The delimiter is written only when the document has additions, so an empty list
            // leaves the output unchanged.
            if (jobState.Document.Zuschlaege.Count > 0)
            {
                AddDelimiatorRow(jobState);
            }
        }

        protected virtual void AddScaledDiscount(JobState jobState)
        {
            // Works like a percentage document discount: a label with the discount type, "rate %
            // From basis currency", the negated value, and then Rabattwert is subtracted from the
            // subtotal.
            foreach (BelegStaffelrabatt scaledDiscount in jobState.Document.Staffelrabatte)
            {
                jobState.Result.Append(new string(' ', PositionColumnWidth));
                string discountText = jobState.Lables.Less + " " + scaledDiscount.Rabattart;
                jobState.Result.Append(discountText);

                jobState.Result.Append(
                string.Format("{0:n2} % {1} {2:n2} {3}", scaledDiscount.RabattProzent, jobState.Lables.From, scaledDiscount.Rabattbasis, jobState.Document.Wkz)
                    .TrimAndAlign(
                        DescriptionColumnWidth +
                        QuantityColumnWidth +
                        UnitPriceColumnWidth -
                        discountText.Length,
                        TextAlignment.Right));

                jobState.Result.Append((scaledDiscount.Rabattwert * -1).ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
                jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(3, TextAlignment.Left));

                jobState.SubTotal -= scaledDiscount.Rabattwert;
            }

            if (jobState.Document.Staffelrabatte.Count > 0)
            {
                AddDelimiatorRow(jobState);
            }
        }

        protected virtual void AddTax(JobState jobState)
        {
            // One row is written per tax entry. The rate is looked up by tax code and currency and
            // evaluated for the document period. Tax amounts are not added to the subtotal,
            // because the total comes from the document.
            foreach (BelegSteuer tax in jobState.Document.Steuern)
            {
                Umsatzsteuer taxItem = jobState.Client.UmsatzsteuerManager.GetUmsatzsteuer(
                    tax.Steuercode, jobState.Document.Wkz);
                jobState.Result.Append(new string(' ', PositionColumnWidth));
                string label;
                // Gross-price documents label the tax as included, and net-price documents label
                // it as added on top.
                if (jobState.Document.HatBruttopreise)
                {
                    label = jobState.Lables.Included + " " + jobState.Lables.Tax;
                }
                else
                {
                    label = jobState.Lables.Additionaly + " " + jobState.Lables.Tax;
                }
                jobState.Result.Append(label);

                jobState.Result.Append(
                    string.Format("{0:n2} % {1} {2:n2} {3}", taxItem.GetSteuersatz(jobState.Document.Periode), jobState.Lables.From, tax.Basisbetrag, jobState.Document.Wkz)
                        .TrimAndAlign(
                            DescriptionColumnWidth + QuantityColumnWidth + UnitPriceColumnWidth - label.Length,
                            TextAlignment.Right));
            
                jobState.Result.Append(tax.Steuerbetrag.ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));
                jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));
            }

            if (jobState.Document.Steuern.Count > 0)
            {
                AddDelimiatorRow(jobState);
            }
        }

        /// <summary>
        /// The label is right-aligned across the first four columns (4+52+6+11 = 73 with the
        /// defaults). The amount printed is the document's Bruttobetrag, not the subtotal summed
        /// here, so the two can differ.
        /// </summary>
        protected virtual void AddTotal(JobState jobState)
        {
            jobState.Result.Append(jobState.Lables.Total.TrimAndAlign(
                PositionColumnWidth +
                DescriptionColumnWidth +
                QuantityColumnWidth +
                UnitPriceColumnWidth, TextAlignment.Right));
            jobState.Result.Append(jobState.Document.Bruttobetrag.ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));

            jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));
            AddDelimiatorRow(jobState);
        }

        /// <summary>
        /// Prints the running subtotal at the moment of the call. GenerateText calls this once
        /// after the positions and again after the adjustments if any of them were written.
        /// </summary>
        protected virtual void AddSubTotal(JobState jobState)
        {
            jobState.Result.Append(jobState.Lables.SubTotal.TrimAndAlign(
                PositionColumnWidth +
                DescriptionColumnWidth +
                QuantityColumnWidth +
                UnitPriceColumnWidth, TextAlignment.Right));
            jobState.Result.Append(jobState.SubTotal.ToString("n2").TrimAndAlign(PriceColumnWidth, TextAlignment.Right));

            jobState.Result.AppendLine(" " + jobState.Document.Wkz.TrimAndAlign(CurrencyColumnWidth, TextAlignment.Left));
            AddDelimiatorRow(jobState);
        }

        protected virtual void AddDelimiatorRow(JobState jobState)
        {
            jobState.Result.AppendLine(new string('-', this.DeliminatorLineLength));
        }

        /// <summary>
        /// Holds everything for one formatting run. The public constructor first chains to the
        /// private one, which sets the builder, a zero subtotal, the document and the part-list
        /// flag. Init then reads the client-dependent services, settings and labels, so Document is
        /// already set when Init runs.
        /// </summary>
        protected class JobState
        {
            public JobState(IOfficeLineClientContext clientContext, Beleg document, bool expandPartLists) : this(document, expandPartLists)
            {
                Init(clientContext, document.Sprache);
            }

            private void Init(IOfficeLineClientContext clientContext, string documentLanguage)
            {
                this.Client = clientContext.Client;
                // WawiMethods is built from the client's main device, Id and property manager, and
                // is used for the variant texts.
                WawiMethods = new WawiMethods(clientContext.Client.MainDevice, ((MandantBase)clientContext.Client).Id, clientContext.Client.PropertyManager);
                // Used by AddAdditions to decide whether addition names need translating into the
                // document language.
                ClientLanguage = clientContext.PropertyManager.Plattform.DefaultLanguage;
                this.TranslationService = new TranslationService(clientContext.Client);

                RenderTextPositions = clientContext.PropertyManager.Plattform.EmailRenderTextPositionsInDocumentOverview;
                RenderPositionDimensionText = clientContext.PropertyManager.Plattform.RenderDimensionTextInDocumentOverview;
                RenderPositionLongText = clientContext.PropertyManager.Plattform.RenderLongTextInDocumentOverview;
                // The labels are chosen by the document language, so the headings match the
                // document rather than the client default.
                Lables = DocumentOverviewLabels.GetLabelsForLanguage(clientContext, documentLanguage);
            }

            private JobState(Beleg document, bool expandPartLists)
            {
                Result = new StringBuilder();
                SubTotal = 0;
                Document = document;
                ExpandPartLists = expandPartLists;
            }

            public Mandant Client { get; private set; }

            public string ClientLanguage { get; private set; }

            public TranslationService TranslationService { get; private set; }

            public WawiMethods WawiMethods { get; private set; }

            public Beleg Document { get; }

            public bool ExpandPartLists { get; }

            public bool RenderTextPositions { get; private set; }

            public bool RenderPositionDimensionText { get; private set; }

            public bool RenderPositionLongText { get; private set; }

            public DocumentOverviewLabels Lables { get; private set; }

            /// <summary>
            /// Starts at zero and is changed by the positions, discounts, additions and scaled
            /// discounts in the order GenerateText calls them.
            /// </summary>
            public decimal SubTotal { get; set; }

            public StringBuilder Result { get; }
        }
    }
}
