/*
 * Builds and saves one business document from imported data. CreateDocument opens a Beleg for the
 * subclass's department type and fills in, in order, the header, account, language, addresses,
 * references, currency and lines. It then adds additions, discounts, template texts, memo and user
 * fields, cuts the fields to length and persists the document. Subclasses supply the tables, the
 * department and the error handling, and can hook into the virtual Set and Process steps. Public
 * callbacks can cancel the save, adjust each line before it is added, or inspect the saved result.
 * Results flow back through the mutable ImportProgressData, and TransactionHelper lets a caller
 * wrap the work in a connection transaction that is rolled back on dispose unless committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common;
using VelnoMex.Data.Contracts;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Documents;
using jalteza.OfficeLine.Common.Properties;
using Sagede.OfficeLine.Wawi.Tools;
using Sagede.OfficeLine.Wawi.BelegEngine;
using System.Diagnostics;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// The generic parameters tie the document data, line data, discounts, additions and result
    /// types together, so each department-specific subclass reuses the same creation pipeline with
    /// its own data shapes.
    /// </summary>
    internal abstract class DocumentImport<TDocumentData, TDocumentImportResult, TDocumentLineImportResult, TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions>
        where TDocumentData : DocumentData<TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions>
        where TDocumentImportResult : DocumentImportResult<TDocumentData, TDocumentLineImportResult, TDocumentLineData>
        where TDocumentLineImportResult : DocumentLineImportResult<TDocumentLineData>
        where TDocumentLineData : DocumentLineData
        where TDocumentDiscount : DocumentDiscount
        where TDocumentAddition : DocumentAddition
        where TDocumentAdditions : DocumentAdditions<TDocumentAddition>, new()
    {
        /// <summary>
        /// Provides the Client (user, periods, currency, tax and property managers), the ClientId
        /// for exchange rates and the EventLog used by TransferToAccounting.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;
        /// <summary>
        /// Maps imported user fields onto the user columns of the tables named by DocumentTable and
        /// DocumentPositionTable.
        /// </summary>
        private readonly IColumnMetadataRepository _columnMetadataRepository;
        /// <summary>
        /// Resolves an imported AdditionId to account and type data; SetAdditions skips an id for
        /// which this returns null.
        /// </summary>
        private readonly IAdditionRepository _additionRepository;

        protected DocumentImport(IOfficeLineClientContext clientContext, IColumnMetadataRepository columnMetadataRepository, IAdditionRepository additionRepository)
        {
            _clientContext = clientContext;
            _columnMetadataRepository = columnMetadataRepository;
            _additionRepository = additionRepository;
        }

        /// <summary>
        /// Used both to create the new Beleg in CreateDocument and to reload it in
        /// TransferToAccounting, so both operate in the same department.
        /// </summary>
        protected abstract Erfassungsart DepartmentType { get; }

        protected abstract string DocumentTable { get; }

        protected abstract string DocumentPositionTable { get; }

        /// <summary>
        /// Called when Persist returns anything other than Success; the still-open document is
        /// passed so the subclass can read its state before it is disposed.
        /// </summary>
        protected abstract void HandleImportError(PersistenceResult persistResult, ImportProgressData progressData, Beleg document);

        /// <summary>
        /// Called when BeforeSaveDocumentCallback returns false; nothing has been persisted and
        /// DocumentId, BusinessCaseId and Lines keep their previous values.
        /// </summary>
        protected abstract void HandleBeforeSaveDocumentCallbackError(ImportProgressData progressData);

        /// <summary>
        /// lineId is the position handle and businessCaseLineId its new business case position
        /// handle; both exist only after a successful Persist.
        /// </summary>
        protected abstract TDocumentLineImportResult CreateLineImportResult(TDocumentLineData importedLine, int lineId, int businessCaseLineId);

        /// <summary>
        /// Not read inside this class; TransactionHelper takes its own flag through its
        /// constructor.
        /// </summary>
        public bool UseTransaction { get; set; }

        /// <summary>
        /// Returning false cancels persisting; when no callback is set, the ?? true in
        /// CreateDocument lets the save go ahead.
        /// </summary>
        public Func<Beleg, TDocumentData, bool> BeforeSaveDocumentCallback { get; set; }

        /// <summary>
        /// Receives a new list built by ToList, so adding or removing entries does not change
        /// progressData.Lines, though the elements are shared.
        /// </summary>
        public Action<Beleg, TDocumentData, IList<TDocumentLineImportResult>> AfterSaveDocumentCallback { get; set; }

        /// <summary>
        /// Runs after the position is calculated and before it joins the document, so changes made
        /// here are not recalculated by AddLines itself.
        /// </summary>
        public Action<Beleg, BelegPosition, TDocumentLineData> BeforeAddPositionCallback { get; set; }

        protected void CreateDocument(ImportProgressData progressData)
        {
            var documentData = progressData.DocumentData;
            using (var document = new Beleg(_clientContext.Client, DepartmentType))
            {
                // The document date is passed without its time part, and the fiscal year comes
                // from the period manager's period for that date, converted to short.
                document.Initialize(documentData.DocumentType, documentData.DocumentDate.Date, Convert.ToInt16(_clientContext.Client.PeriodenManager.Perioden.Date2Periode(documentData.DocumentDate).Jahr));

                // Weitere Felder auf das Dokument übertragen
                document.Bearbeiter = _clientContext.Client.Benutzer.Name;
                // The account is set before language and addresses because SetKonto copies debtor
                // or creditor fields, which the following setters then overwrite or, for the
                // language, fall back on.
                SetAccount(progressData, document);
                SetLanguage(progressData, document);
                SetInvoiceAddress(document, documentData);
                SetShippingAddress(document, documentData);
                SetDocumentReference(document, documentData);
                SetCurrency(document, documentData);

                // Journal is assigned only when a company code is present; otherwise the value
                // from Initialize stays.
                if (documentData.CompanyCode != null)
                    document.Journal = documentData.CompanyCode.Value; // Wenn kein WERT angegeben wird, wird automatisch der Standard genommen

                document.SetZkd(documentData.PaymentCondition);

                // Positionen hinzufügen
                var addedlinesInDocument = AddLines(document, documentData);

                // Shipping, additions and discounts come after AddLines because SetAdditions
                // calculates the document and derives the tax class from the positions already
                // added.
                SetShippingInformation(document, documentData);
                SetAdditions(document, documentData);
                SetDiscounts(document, documentData);

                // Text aus Vorlage laden. Depertment-Positionstexte und Memo überschreiben ggf.
                document.ReadStandardTexte(true);

                // Zu importierender Memotext wird an Memotext aus Vorlage angehängt
                document.AppendMemo(documentData.Memo);
                // User fields and subclass data are applied after ReadStandardTexte and
                // AppendMemo, so the template does not overwrite them.
                SetUserFields(document, documentData);
                ProcessSpecificDocumentData(document, documentData);
                // Length normalization runs after every setter and hook, so values from the
                // account, template and subclass are all cut; changes made by
                // BeforeSaveDocumentCallback are not cut.
                NormalizeDocumentFieldLength(document);

                // Abbruch des der Dokumentanlage über den DocumentData.BeforeSaveDocumentCallback Delegatenproperty möglich
                if (!(BeforeSaveDocumentCallback?.Invoke(document, documentData) ?? true))
                {
                    // Returning here skips Persist, and the using block disposes the unsaved
                    // document.
                    HandleBeforeSaveDocumentCallbackError(progressData);
                    return;
                }

                var persistResult = document.Persist(true, true);
                if (PersistenceResult.Success == persistResult)
                {
                    // Handle and VorgangsHandle are read only after a successful Persist, which is
                    // when CreateDocument treats them as valid.
                    progressData.DocumentId = document.Handle;
                    progressData.BusinessCaseId = document.VorgangsHandle;

                    // Each imported line is paired with its position handles in import order, as
                    // collected by AddLines.
                    progressData.Lines = addedlinesInDocument.Select(t => CreateLineImportResult(t.Item1, t.Item2.Handle, t.Item2.VorgangspositionsHandleNew)).ToList();
                    // Transfer is flagged only when the document type has FibuUebergabe set and
                    // the client property SchnittstelleRechnungswesenRechnungsuebergabe is greater
                    // than zero; TransferToAccounting is the method that performs the transfer.
                    progressData.RequiresTransferToAccounting = document.Belegart.FibuUebergabe && _clientContext.Client.PropertyManager.PropertiesAllUsers.SchnittstelleRechnungswesenRechnungsuebergabe > 0;

                    AfterSaveDocumentCallback?.Invoke(document, documentData, progressData.Lines.ToList());
                }
                else
                {
                    // The document object is still alive here and is disposed when the using block
                    // ends.
                    HandleImportError(persistResult, progressData, document);
                }
            }
        }

        protected virtual void SetAccount(ImportProgressData progressData, Beleg document)
        {
            // Reads progressData.AccountNumber, so the caller must fill it in before calling
            // CreateDocument.
            document.SetKonto(progressData.AccountNumber, false); // Konto setzen, dabei werden Felder von Debitor/Kreditor übertragen
        }

        /// <summary>
        /// An imported language that is not blank wins; otherwise the account's language stays, and
        /// only an empty one is replaced by the client default, e.g. Language null with no language
        /// on the account gives the client's Sprache.
        /// </summary>
        protected virtual void SetLanguage(ImportProgressData progressData, Beleg document)
        {
            // Sprache aus dem Dokument laden
            if (!string.IsNullOrWhiteSpace(progressData.DocumentData.Language))
                document.Sprache = progressData.DocumentData.Language;
            else if (string.IsNullOrEmpty(document.Sprache))
                document.Sprache = _clientContext.Client.PropertyManager.PropertiesAllUsers.Sprache;
        }

        protected virtual void SetInvoiceAddress(Beleg document, TDocumentData documentData)
        {
            // Fills the invoice address block A0; every value is trimmed and inner runs of
            // whitespace are collapsed.
            document.A0Anrede = documentData.InvoiceAddress.Salutation.TrimAndRemoveMultipleWhiteSpaces();
            document.A0Name1 = documentData.InvoiceAddress.Name1.TrimAndRemoveMultipleWhiteSpaces();

            document.A0Name2 = documentData.InvoiceAddress.CompanyName.TrimAndRemoveMultipleWhiteSpaces();
            // Without a company name, Name2 and PostalAddition go to their own fields. With one,
            // the company takes Name2 and the two are merged into Zusatz, e.g. company "Acme",
            // Name2 "Dept X", addition "c/o Y" gives Zusatz "Dept X c/o Y".
            if (string.IsNullOrEmpty(document.A0Name2))
            { // Wenn Firmenname nicht gesetzt ist, "falsche" Felder auflösen
                document.A0Name2 = documentData.InvoiceAddress.Name2.TrimAndRemoveMultipleWhiteSpaces();
                document.A0Zusatz = documentData.InvoiceAddress.PostalAddition.TrimAndRemoveMultipleWhiteSpaces();
            }
            else
            {
                document.A0Zusatz = ConcatAndTrimToLength(documentData.InvoiceAddress.Name2.TrimAndRemoveMultipleWhiteSpaces(),
                    documentData.InvoiceAddress.PostalAddition.TrimAndRemoveMultipleWhiteSpaces(), 64);
            }

            // Street and house number are joined by a space, and Trim drops that space when either
            // part is empty, e.g. "Main St" and "" give "Main St".
            document.A0Strasse = (documentData.InvoiceAddress.Street + " " + documentData.InvoiceAddress.HouseNumber).Trim().TrimAndRemoveMultipleWhiteSpaces();
            document.A0Postleitzahl = documentData.InvoiceAddress.PostalCode.TrimAndRemoveMultipleWhiteSpaces();
            document.A0Ort = documentData.InvoiceAddress.City.TrimAndRemoveMultipleWhiteSpaces();
            document.A0Land = documentData.InvoiceAddress.CountryCode.TrimAndRemoveMultipleWhiteSpaces();
        }

        /// <summary>
        /// Fills the shipping address block A1 by the same rules as SetInvoiceAddress, including
        /// the company name and Zusatz merge.
        /// </summary>
        protected virtual void SetShippingAddress(Beleg document, TDocumentData documentData)
        {
            document.A1Anrede = documentData.ShippingAddress.Salutation.TrimAndRemoveMultipleWhiteSpaces();
            document.A1Name1 = documentData.ShippingAddress.Name1.TrimAndRemoveMultipleWhiteSpaces();

            document.A1Name2 = documentData.ShippingAddress.CompanyName.TrimAndRemoveMultipleWhiteSpaces();
            if (string.IsNullOrEmpty(document.A1Name2))
            { // Wenn Firmenname nicht gesetzt ist, "falsche" Felder auflösen
                document.A1Name2 = documentData.ShippingAddress.Name2.TrimAndRemoveMultipleWhiteSpaces();
                document.A1Zusatz = documentData.ShippingAddress.PostalAddition.TrimAndRemoveMultipleWhiteSpaces();
            }
            else
            {
                document.A1Zusatz = ConcatAndTrimToLength(documentData.ShippingAddress.Name2.TrimAndRemoveMultipleWhiteSpaces(),
                    documentData.ShippingAddress.PostalAddition.TrimAndRemoveMultipleWhiteSpaces(), 64);
            }

            document.A1Strasse = (documentData.ShippingAddress.Street + " " + documentData.ShippingAddress.HouseNumber).Trim().TrimAndRemoveMultipleWhiteSpaces();
            document.A1Postleitzahl = documentData.ShippingAddress.PostalCode.TrimAndRemoveMultipleWhiteSpaces();
            document.A1Ort = documentData.ShippingAddress.City.TrimAndRemoveMultipleWhiteSpaces();
            document.A1Land = documentData.ShippingAddress.CountryCode.TrimAndRemoveMultipleWhiteSpaces();
        }

        /// <summary>
        /// A null part becomes empty through ?. and string concatenation, so two nulls give "". The
        /// joined text is cut to maxLength characters, e.g. 70 characters with maxLength 64 keep
        /// the first 64.
        /// </summary>
        private static string ConcatAndTrimToLength(string part1, string part2, int maxLength)
        {
            var result = (part1?.Trim() + " " + part2?.Trim()).Trim();
            if (result.Length > maxLength)
            {
                return result.Substring(0, maxLength);
            }

            return result;
        }

        protected virtual void SetDocumentReference(Beleg document, TDocumentData documentData)
        {
            // The imported matchcode is written to both the document and its main business case.
            document.Matchcode = document.HauptvorgangsMatchcode = documentData.DocumentMatchcode;
            document.Referenznummer = documentData.ReferenceNumber;
            document.Referenzzeichen = documentData.ReferenceMark;
        }

        /// <summary>
        /// Must run after Initialize because the rate lookup uses document.Periode.
        /// </summary>
        protected virtual void SetCurrency(Beleg document, TDocumentData documentData)
        {
            // The currency code is cut to 3 characters, and the rate starts at 0. An explicit
            // import rate wins; otherwise a foreign currency gets the client's exchange rate for
            // the document period, and a domestic currency keeps 0.
            document.Wkz = documentData.CurrencyCode.Left(3);
            document.Fremdwaehrungskurs = 0;

            if (documentData.ForeignCurrencyRate != null)
            {
                // Wenn ein Kurs angegeben wurde, dann gewünschten Kurs setzen
                document.Fremdwaehrungskurs = documentData.ForeignCurrencyRate.Value;
            }
            else if (_clientContext.Client.WaehrungsManager.IsFremdwaehrung(document.Wkz))
            {
                var currency = _clientContext.Client.WaehrungsManager.GetWaehrung(document.Wkz);
                document.Fremdwaehrungskurs = currency.GetRate(_clientContext.ClientId, document.Periode, WaehrungskursTyp.Wechselkurs);
            }
        }

        /// <summary>
        /// Returns the imported lines paired with the positions built from them, in import order;
        /// CreateDocument uses the pairs after Persist to report handles.
        /// </summary>
        protected virtual IEnumerable<Tuple<TDocumentLineData, BelegPosition>> AddLines(Beleg document, TDocumentData documentData)
        {
            var addedLines = new List<Tuple<TDocumentLineData, BelegPosition>>();

            foreach (var documentLineData in documentData.Lines)
            {
                var docPos = new BelegPosition(document);
                // The order matters: article, quantity and base quantity are set before the price
                // and cost refresh, and the subclass hook, long description and user fields come
                // before Calculate, so the calculation sees final values.
                docPos.Initialize(Positionstyp.HandelsWare);
                docPos.SetArtikel(documentLineData.ItemNumber, documentLineData.VariationId);
                docPos.Menge = documentLineData.Quantity;
                docPos.RefreshBasismenge(true);

                // Setzt den Artikelpreis und MwSt-Schlüssel
                docPos.SetUnitPriceFromSalesPlatform(documentLineData.UnitPrice);
                docPos.RefreshMeanCostPriceAndPackagingUnitFactor(_clientContext);

                ProcessSpecificDocumentLineData(document, docPos, documentLineData);

                docPos.AppendLongDescription(documentLineData.LongDescription);

                // Berücksichtige konfigurierte benutzertabelle
                var docPosColumns = _columnMetadataRepository.GetColumnMetadata(DocumentPositionTable);
                // Column metadata is fetched inside the loop, once per line, and imported user
                // fields are copied into the position's user properties.
                documentLineData.UserFields.CopyTo(docPosColumns, docPos.UserProperties);

                // Berechnung der einzelnen Positionen/ Steuern
                docPos.Calculate();

                BeforeAddPositionCallback?.Invoke(document, docPos, documentLineData);

                document.Positionen.Add(docPos);
                addedLines.Add(Tuple.Create(documentLineData, docPos));
            }

            // Positions are renumbered once, after all lines are added.
            document.Renumber();

            return addedLines;
        }

        protected virtual void SetShippingInformation(Beleg document, TDocumentData documentData)
        {
            // Skips the step only when both are null; if just one is given, the other is set to
            // null, replacing any value from the account.
            if (documentData.Shipper == null && documentData.ShippingType == null)
                return;

            document.Versand = documentData.Shipper;
            document.Lieferbedingung = documentData.ShippingType;
        }

        /// <summary>
        /// Add the document additions to the document.
        /// </summary>
        /// <param name="document">The beleg.</param>
        /// <param name="documentData">The document data.</param>
        protected virtual void SetAdditions(Beleg document, TDocumentData documentData)
        {
            //keine Zuschlaege im Importbeleg vorhanden
            if (documentData.Additions.Count == 0)
                return;

            // Steuerklasse für gesamten Beleg nehmen
            document.Calculate(true);
            // After document.Calculate(true), picks the tax class of goods positions with the
            // largest net total, e.g. class 1 at 100 and class 2 at 250 gives class 2. With no
            // goods positions it is the type's default, and that class applies to every addition.
            var steuerklasse = document.Positionen
                                       .Where(p => p.Positionstyp == Positionstyp.HandelsWare || 
                                                   p.Positionstyp == Positionstyp.NichtBestandsgefuehrteHandelsWare)
                                       .GroupBy(p => p.Steuerklasse)
                                       .Select(taxClassGroup => new {taxClassGroup, completeNet = taxClassGroup.Sum(g => g.GesamtpreisIntern) })
                                       .OrderByDescending(a => a.completeNet)
                                       .Select(a => a.taxClassGroup.Key).FirstOrDefault();

            foreach (var addition in documentData.Additions)
            {
                // An addition whose id the repository does not know is skipped without any
                // message.
                var additionInfo = _additionRepository.GetAdditionInfo(addition.AdditionId);
                if (additionInfo != null)
                {
                    var documentAddition = new BelegZuschlag(document)
                    {
                        Handle = additionInfo.AdditionId,
                        Zuschlagsart = additionInfo.AdditionType,
                        Kontocode = additionInfo.ProceedsCode,
                        Sachkonto = additionInfo.ImpersonalAccount,
                        Steuerklasse = steuerklasse,
                        SteuerPeriode = document.Steuerperiode
                    };
                    // The tax code is taken from OriginalSteuercode after the tax class and tax
                    // period have been assigned in the initializer.
                    documentAddition.Steuercode = documentAddition.OriginalSteuercode;
                    var bBerechneMWST = true;
                    documentAddition.Refresh(ref bBerechneMWST);
                    // The amount and tax are set after Refresh, so Refresh does not overwrite
                    // them, and the addition is added to the document only afterwards.
                    SetAdditionAmountAndCalculateTax(document, documentAddition, addition.Amount);
                    document.Zuschlaege.Add(documentAddition);
                }
            }
        }

        /// <summary>
        /// Setzt die Dokumentrabatte
        /// Implementierung auf 3 Rabatteigenschaften begrenzt
        /// </summary>
        /// <param name="document">Das zu importierende Dokument.</param>
        /// <param name="documentData">Die Importdaten.</param>
        protected virtual void SetDiscounts(Beleg document, TDocumentData documentData)
        {
            // discountIndex is 1-based, so slot 1 reads Discounts[0]. Slots beyond Discounts.Count
            // are left as they are, and entries after the third are ignored.
            void SetDiscount(int discountIndex, Action<bool> setIsAbsoluteDiscount, Action<decimal> setDiscountPercentage, 
                Action<decimal> setDiscountAmount, Action<string> setDiscountText)
            {
                if (documentData.Discounts.Count >= discountIndex)
                {
                    // Nur ein Rabatt ( Betrag oder Prozent ) kann je Position / Beleg gesetzt werden
                    var documentdiscount = documentData.Discounts[discountIndex - 1];

                    // A slot holds either a percentage or an absolute amount, and a missing value
                    // becomes 0 through GetValueOrDefault.
                    if (documentdiscount.IsPercentaged)
                    {
                        setIsAbsoluteDiscount(false);
                        setDiscountPercentage(documentdiscount.Percentage.GetValueOrDefault());
                    }
                    else
                    {
                        setIsAbsoluteDiscount(true);
                        setDiscountAmount(documentdiscount.Amount.GetValueOrDefault());
                    }

                    setDiscountText(documentdiscount.Description);
                }
            }

            // Each call passes setters for one of the document's three numbered discount field
            // sets.
            SetDiscount(1, v => document.HatAbsolutrabatt1 = v, v => document.Rabatt1 = v, v => document.Rabattbetrag1 = v, 
                v => document.Rabatttext1 = v);
            SetDiscount(2, v => document.HatAbsolutrabatt2 = v, v => document.Rabatt2 = v, v => document.Rabattbetrag2 = v, 
                v => document.Rabatttext2 = v);
            SetDiscount(3, v => document.HatAbsolutrabatt3 = v, v => document.Rabatt3 = v, v => document.Rabattbetrag3 = v, 
                v => document.Rabatttext3 = v);
        }

        /// <summary>
        /// Cuts header fields to fixed character limits. This includes block A2, which this class
        /// never sets but which the account or the template may fill.
        /// </summary>
        protected virtual void NormalizeDocumentFieldLength(Beleg document)
        {
            // Feldlängen Kopfdaten Dokument
            document.VKRechnungsempfaenger = document.VKRechnungsempfaenger.Left(20);
            document.Sprache = document.Sprache.Left(3);
            document.Kontogruppe = document.Kontogruppe.Left(10);

            document.A0Anrede = document.A0Anrede.Left(50);
            document.A0Name1 = document.A0Name1.Left(50);
            document.A0Name2 = document.A0Name2.Left(50);
            document.A0Zusatz = document.A0Zusatz.Left(64);
            document.A0Strasse = document.A0Strasse.Left(64);
            document.A0Postleitzahl = document.A0Postleitzahl.Left(24);
            document.A0Ort = document.A0Ort.Left(40);
            document.A0Land = document.A0Land.Left(3);
            document.A1Anrede = document.A1Anrede.Left(50);
            document.A1Name1 = document.A1Name1.Left(50);
            document.A1Name2 = document.A1Name2.Left(50);
            document.A1Zusatz = document.A1Zusatz.Left(64);
            document.A1Strasse = document.A1Strasse.Left(64);
            document.A1Postleitzahl = document.A1Postleitzahl.Left(24);
            document.A1Ort = document.A1Ort.Left(40);
            document.A1Land = document.A1Land.Left(3);
            document.A2Anrede = document.A2Anrede.Left(50);
            document.A2Name1 = document.A2Name1.Left(50);
            document.A2Name2 = document.A2Name2.Left(50);
            document.A2Zusatz = document.A2Zusatz.Left(64);
            document.A2Strasse = document.A2Strasse.Left(64);
            document.A2Postleitzahl = document.A2Postleitzahl.Left(24);
            document.A2Ort = document.A2Ort.Left(40);
            document.A2Land = document.A2Land.Left(3);
            document.Matchcode = document.Matchcode.Left(50);
            document.HauptvorgangsMatchcode = document.HauptvorgangsMatchcode.Left(50);
            document.Referenznummer = document.Referenznummer.Left(50);
            document.Referenzzeichen = document.Referenzzeichen.Left(80);
            document.Wkz = document.Wkz.Left(3);
            document.Rabatttext1 = document.Rabatttext1.Left(40);
            document.Rabatttext2 = document.Rabatttext2.Left(40);
            document.Rabatttext3 = document.Rabatttext3.Left(40);

            // Feldlängen Liefer- und Verteildaten
            document.Versand = document.Versand.Left(10);
            // Versand and Lieferbedingung are limited to 10 characters.
            document.Lieferbedingung = document.Lieferbedingung.Left(10);
        }

        /// <summary>
        /// Set the additions amount and taxes on the beleg additions.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="addition">The beleg zuschlag.</param>
        /// <param name="additionAmount">The additions amount.</param>
        protected virtual void SetAdditionAmountAndCalculateTax(Beleg document, BelegZuschlag addition, decimal additionAmount)
        {
            // Amounts are rounded with the document currency's cash rounding.
            var currency = _clientContext.Client.WaehrungsManager.GetWaehrung(document.Wkz);
            addition.Zuschlagsbetrag = currency.RoundCash(additionAmount);

            var tax = _clientContext.Client.UmsatzsteuerManager.GetUmsatzsteuer(addition.Steuercode, document.Wkz);

            // With gross prices the imported amount includes tax, so the internal amount is the
            // amount minus the rounded tax, e.g. 119 with a tax of 19 gives 100. With net prices
            // tax is computed on the amount, and the internal amount equals it.
            if (document.HatBruttopreise)
            {
                addition.Steuerbetrag = currency.RoundCash(tax.GetSteuerBrutto(addition.Zuschlagsbetrag, document.Periode));
                addition.ZuschlagsbetragIntern = addition.Zuschlagsbetrag - addition.Steuerbetrag;
            }
            else
            {
                addition.Steuerbetrag = currency.RoundCash(tax.GetSteuerNetto(addition.Zuschlagsbetrag, document.Periode));
                addition.ZuschlagsbetragIntern = addition.Zuschlagsbetrag;
            }
        }

        /// <summary>
        /// Reloads a saved document by id and hands it to accounting dated today. An id that fails
        /// to load is ignored, and any exception is only logged as a hint with the method name and
        /// document id, not rethrown.
        /// </summary>
        protected void TransferToAccounting(int documentId)
        {
            try
            {
                using (var document = new Beleg(_clientContext.Client, DepartmentType))
                {
                    if (!document.Load(documentId))
                    {
                        return;
                    }

                    document.ReweUebergabe(DateTime.Today);
                }
            }
            catch (Exception ex)
            {
                _clientContext.EventLog.LogHint(nameof(DocumentImport<TDocumentData, TDocumentImportResult, TDocumentLineImportResult, TDocumentLineData, TDocumentDiscount, TDocumentAddition, TDocumentAdditions>) + "." + nameof(TransferToAccounting), string.Format("Beleg-ID {0}", documentId), ex.ToString());
            }
        }

        /// <summary>
        /// An empty hook; SetUserFields calls it before copying the imported header user fields.
        /// </summary>
        protected virtual void SetSpecificUserFields(Beleg document)
        {
        }

        /// <summary>
        /// An empty hook, called for each position after pricing and before the long description,
        /// user fields and Calculate.
        /// </summary>
        protected virtual void ProcessSpecificDocumentLineData(Beleg document, BelegPosition position, TDocumentLineData lineData)
        {
        }

        /// <summary>
        /// An empty hook, called after user fields and before length normalization, so values set
        /// here are still cut to length.
        /// </summary>
        protected virtual void ProcessSpecificDocumentData(Beleg document, TDocumentData documentData)
        {
        }

        private void SetUserFields(Beleg document, TDocumentData documentData)
        {
            SetSpecificUserFields(document);

            // Imported header user fields are mapped through the DocumentTable column metadata
            // onto the document's user properties.
            var docColumns = _columnMetadataRepository.GetColumnMetadata(DocumentTable);
            documentData.UserFields.CopyTo(docColumns, document.UserProperties);
        }

        /// <summary>
        /// Carries one document's input into CreateDocument and its outcome back out. AccountNumber
        /// must be set beforehand; DocumentId, BusinessCaseId, Lines and
        /// RequiresTransferToAccounting are set only after a successful save.
        /// </summary>
        protected class ImportProgressData
        {
            public ImportProgressData(TDocumentData documentData)
            {
                DocumentData = documentData;
            }

            public TDocumentData DocumentData { get; }

            public string AccountNumber { get; set; }

            public int BusinessCaseId { get; set; }

            public int DocumentId { get; set; }

            public bool RequiresTransferToAccounting { get; set; }

            public List<TDocumentLineImportResult> Lines { get; set; }

            public TDocumentImportResult ErrorResult { get; set; }
        }

        /// <summary>
        /// With the flag on, the constructor begins a transaction and records the starting level.
        /// Commit commits every level above that start, and Dispose rolls back whatever is still
        /// open, so disposing after a Commit finds nothing to undo.
        /// </summary>
        protected sealed class TransactionHelper : IDisposable
        {
            private IGenericConnection _connection;

            private readonly bool _useTransaction;

            public TransactionHelper(IGenericConnection connection, bool useTransaction)
            {
                // A null connection throws at once, even when transactions are disabled.
                _connection = connection ?? throw new InvalidOperationException(Resources.TransactionHelper_NoConnectionAvailableError);
                _useTransaction = useTransaction;

                StartTransaction();
            }

            /// <summary>
            /// Receives exceptions thrown while rolling back; if it is not set they are swallowed.
            /// </summary>
            public Action<Exception> TransactionLevelPolicyExceptionCallback { get; set; }

            /// <summary>
            /// Receives the operation name, the current level and the initial level when they
            /// differ by more than one.
            /// </summary>
            public Action<string, int, int> UnexpectedTransactionLevelCallback { get; set; }

            public bool PendingRollback => _connection.PendingRollback;

            /// <summary>
            /// Remains 0 when transactions are disabled, because StartTransaction records it only
            /// when the flag is on.
            /// </summary>
            public int InitialTransactionLevel { get; private set; }

            public int CurrentTransactionLevel => _connection.TransactionLevel;

            private void StartTransaction()
            {
                if (_useTransaction)
                {
                    InitialTransactionLevel = CurrentTransactionLevel;
                    _connection.BeginTransaction();
                }
            }

            public void Commit()
            {
                if (!_useTransaction)
                    return;

                CheckAndCallbackUnexpectedTransactionLevel("Commit");
                // Nothing to commit when no level above the start is open, for example after an
                // earlier Commit.
                if (CurrentTransactionLevel <= InitialTransactionLevel)
                    return;

                // Alle geöffneten Transactions beenden, da im Bedarfsfall ein Rollback gemacht wird.
                for (var counter = CurrentTransactionLevel; counter > InitialTransactionLevel; counter--)
                {
                    _connection.CommitTransaction();
                }
            }

            private void CheckAndCallbackUnexpectedTransactionLevel(string operation)
            {
                // Reports a gap of more than one level, e.g. initial 0 and current 3, which means
                // nested transactions are still open.
                if (Math.Abs(CurrentTransactionLevel - InitialTransactionLevel) > 1)
                {
                    UnexpectedTransactionLevelCallback?.Invoke(operation, CurrentTransactionLevel, InitialTransactionLevel);
                }
            }

            public void Dispose()
            {
                RollbackAccordingTransactionLevel();
            }

            private void RollbackAccordingTransactionLevel()
            {
                if (!_useTransaction)
                {
                    return;
                } 

                CheckAndCallbackUnexpectedTransactionLevel("Rollback");
                // Skips the rollback when every level above the start has already been closed.
                if (CurrentTransactionLevel <= InitialTransactionLevel)
                    return;

                try
                {
                    // Alle geöffneten Transactions schließen / rückgängig machen.
                    for (var counter = CurrentTransactionLevel; counter > InitialTransactionLevel; counter--)
                    {
                        _connection.RollbackTransaction();
                    }
                }
                catch (Exception ex)
                {
                    TransactionLevelPolicyExceptionCallback?.Invoke(ex);
                }
                finally
                {
                    // The connection is cleared only after a rollback has been attempted; the
                    // early returns keep it.
                    _connection = null;
                }
            }
        }
    }
}
