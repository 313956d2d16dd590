/*
 * Finds the customer account and document that an incoming payment belongs to by trying a fixed
 * series of database searches and keeping the first one that returns a result. Search walks an
 * ordered array of strategies lazily, so once a hook or search yields a non-null result the later
 * ones never run, and an After hook then sees that result and may replace it. Each search checks
 * its own enable flag and inputs in BookingAssignmentOptions, builds a parameterized query on the
 * shared client connection and maps a matching row to a BookingAssignmentSearchResult. Amount
 * tolerances come from CreateAmountClause, which adds its parameters to the same command, while
 * reference terms are cut to column lengths read once in the constructor and pass through
 * CreateReferenceSearchValue. Defining CODE_ANALYSIS keeps the SuppressMessage attributes below in
 * the compiled output, because that attribute is conditional on this symbol.
 */
#define CODE_ANALYSIS

namespace jalteza.OfficeLine.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using jalteza.Common;
    using jalteza.Common.DataAccess;
    using jalteza.Common.DataAccess.Extensions;
    using jalteza.Common.Utilities;
    using jalteza.OfficeLine.Common.Client;
    using Sagede.OfficeLine.Shared;

    /// <summary>
    /// Holds no per-search state: the fields are set once in the constructor and only read
    /// afterwards, so one instance can run Search repeatedly with different options.
    /// </summary>
    public class BookingAssignmentSearch
    {
        /// <summary>
        /// Passed together with Method as the first two arguments to
        /// CommonMethodsHandler.ExecuteCommonMethod for both the Before and the After hook call.
        /// </summary>
        private const string Token = "jalteza.OfficeLine.Common";

        /// <summary>
        /// Resolves to the class name and is used both as a hook argument and as the source name
        /// when a failed hook is logged.
        /// </summary>
        private const string Method = nameof(BookingAssignmentSearch);

        internal const string AmountParameterName = "Betrag";

        /// <summary>
        /// Added to a command only when the underpayment tolerance is nonzero; CreateAmountClause
        /// then writes it into the clause text.
        /// </summary>
        internal const string UnderpaymentParameterName = "ToleranzUnterzahlung";

        /// <summary>
        /// Added to a command only when the overpayment tolerance is nonzero, in the same way as
        /// the underpayment parameter.
        /// </summary>
        internal const string OverpaymentParameterName = "ToleranzUeberzahlung";

        /// <summary>
        /// Supplies the database connection, client id, platform properties, event log, IoC
        /// container and the Client object handed to a custom search callback.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;

        /// <summary>
        /// Maximum length of KHKVKBelege.Referenznummer; the reference search term is cut to this
        /// before it becomes a LIKE pattern, and it is the smallest parameter size used for that
        /// column.
        /// </summary>
        private readonly int _referenceNumberFieldLength;

        /// <summary>
        /// Maximum length of KHKVKBelege.USER_Zahlungsreferenz, used in the same way as the
        /// reference number length for the second reference column.
        /// </summary>
        private readonly int _userPaymentReferenceFieldLength;

        /// <summary>
        /// Ready-made SQL list text for an IN clause, spliced straight into the command text of the
        /// four order searches.
        /// </summary>
        private readonly string _convertedOrderConfirmationDocumentTypes;

        /// <summary>
        /// Convenience constructor that takes the database utilities from the client's IoC
        /// container.
        /// </summary>
        internal BookingAssignmentSearch(IOfficeLineClientContext clientContext)
            : this(clientContext, clientContext.IocContainer.Resolve<IDatabaseUtilities>())
        {
        }

        /// <summary>
        /// Reads column metadata and the order confirmation document types once, so creating an
        /// instance already touches the database utilities and the client details provider.
        /// </summary>
        public BookingAssignmentSearch(IOfficeLineClientContext clientContext, IDatabaseUtilities databaseUtilities)
        {
            _clientContext = clientContext;

            // Both lengths come from the same KHKVKBelege table; if the two columns differ in
            // length, one search term yields two different cut values.
            _referenceNumberFieldLength = databaseUtilities.GetColumnMaxLength("KHKVKBelege", "Referenznummer");
            _userPaymentReferenceFieldLength = databaseUtilities.GetColumnMaxLength("KHKVKBelege", "USER_Zahlungsreferenz");
            var orderTypes = _clientContext.IocContainer.Resolve<IClientDetailsProvider>().GetOrderConfirmationDocumentTypes();
            // The list is built once here and reused unchanged by every order search this instance
            // runs.
            _convertedOrderConfirmationDocumentTypes = SqlStatementConverter.GetSqlListForInStatement(orderTypes);
        }

        /// <summary>
        /// Returns the first non-null strategy result, possibly replaced by the After hook, or else
        /// a result that only carries the payment condition from the options.
        /// </summary>
        internal BookingAssignmentSearchResult Search(BookingAssignmentOptions assignmentOptions)
        {
            // The array order is the priority order: the Before hook can pre-empt every search,
            // invoice reference searches come before order searches, order searches before
            // open-item searches, and the caller's custom callback runs last.
            var func = new Func<BookingAssignmentOptions, BookingAssignmentSearchResult>[]
            {
                (a => CallBookingAssignmentSearchCommonMethod("BeforeBookingAssignmentSearch", a, null)),
                SearchForInvoiceWithZahlungsreferenzAndReferenznummer,
                SearchForInvoiceBySearchTermInputs,
                SearchForOrderWithZahlungsreferenzAndReferenznummer,
                SearchForOrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer,
                SearchForOrderWithBelegnummer,
                SearchForOrderWithEmail,
                SearchForOpenInvoiceWithBelegnummer,
                SearchForOpenInvoiceWithEmail,
                ExecuteCustomSearch,
            };

            // Select is lazy and FirstOrDefault stops at the first element that passes the null
            // filter, so a strategy after the first hit is never invoked and never queries the
            // database; a hook or search returning a non-null result with Found false also ends
            // the chain.
            var assignmentResult = func.Select(s => s(assignmentOptions)).Where(r => r != null).FirstOrDefault();
            // Runs even when nothing was found, in which case the hook receives null and may
            // supply a result of its own.
            assignmentResult = CallBookingAssignmentSearchCommonMethod("AfterBookingAssignmentSearch", assignmentOptions, assignmentResult);

            if (assignmentResult != null)
            {
                return assignmentResult;
            }

            // Fallback when neither the searches nor the After hook produced anything, keeping the
            // caller's payment condition so it is not lost.
            return new BookingAssignmentSearchResult { PaymentCondition = assignmentOptions.PaymentCodition };
        }

        /// <summary>
        /// Wraps the options and the current result in a ParameterBag, runs the named hook and
        /// reads the result back from the bag, so a hook replaces the result by overwriting that
        /// bag entry.
        /// </summary>
        private BookingAssignmentSearchResult CallBookingAssignmentSearchCommonMethod(string property, BookingAssignmentOptions assignmentOptions, BookingAssignmentSearchResult searchResult)
        {
            // Filled by reference by ExecuteCommonMethod and only used when it reports failure.
            var errorMessage = string.Empty;

            ParameterBag parameterBag = new ParameterBag();
            parameterBag.ObjectValues["BookingAssignmentOptions"] = assignmentOptions;
            parameterBag.ObjectValues["BookingAssignmentSearchResult"] = searchResult;

            var result = CommonMethodsHandler.ExecuteCommonMethod(BookingAssignmentSearch.Token, BookingAssignmentSearch.Method, property, this._clientContext, ref parameterBag, ref errorMessage);

            if (!result)
            {
                // A failed hook is only logged; the method still returns whatever is in the bag,
                // which is the incoming result unless the hook changed it before failing.
                this._clientContext.EventLog.LogError(BookingAssignmentSearch.Method, string.Empty, errorMessage);
            }

            // The cast is an explicit conversion of the bag entry, so a hook that stores an object
            // of another type makes this throw.
            return (BookingAssignmentSearchResult)parameterBag.ObjectValues["BookingAssignmentSearchResult"];
        }

        /// <summary>
        /// Suppresses the code analysis warning about SQL text for this method; the attribute
        /// exists in the build only because CODE_ANALYSIS is defined at the top.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForInvoiceWithZahlungsreferenzAndReferenznummer(BookingAssignmentOptions assignmentOptions)
        {
            // Skipped when disabled or when there is no reference term; null lets Search move on
            // to the next strategy.
            if (!assignmentOptions.SearchForInvoiceWithZahlungsreferenzAndReferenznummer || string.IsNullOrEmpty(assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm))
            {
                return null;
            }

            // The term is cut to the column length before fuzzy expansion: with a column length of
            // 10, a 14 character term keeps its first 10 characters and only then may grow through
            // bracket classes.
            string referenceNumber = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._referenceNumberFieldLength));
            string zahlungsreferenz = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._userPaymentReferenceFieldLength));

            // Number of days before now that an invoice date may lie; zero or negative settings
            // fall back to one day.
            var lookBackDays = this._clientContext.PropertyManager.Plattform.BookingAssignmentSearchForInvoiceDocumentDateLookBackDays;
            if (lookBackDays <= 0)
            {
                lookBackDays = 1; // Set default to 1 day
            }

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            using (var command = this._clientContext.DbConnection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // There is no ORDER BY and no amount filter here: every invoice with either
                // reference column matching in the window is returned, and the closest amount is
                // chosen in code below. The pattern has no percent signs, so LIKE compares the
                // whole column value, with only the fuzzy bracket classes matching more than one
                // character.
                command.CommandText = @"
                SELECT KHKVKBelege.Rechnungsempfaenger, KHKVKBelege.Belegjahr, KHKVKBelege.Belegnummer, KHKVKBelegeZKD.Zahlungskond, KHKVKBelege.Bruttobetrag
                FROM KHKVKBelege WITH(ReadUncommitted)
                LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted)
	            ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant
		        AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID
                WHERE KHKVKBelege.Mandant=@Mandant
	            AND KHKVKBelege.WKz=@WKz
	            AND KHKVKBelege.Belegnummer != 0
	            AND KHKVKBelege.Belegkennzeichen IN (
		            SELECT Kennzeichen FROM KHKVKBelegarten WITH(ReadUncommitted)
		            WHERE KHKVKBelegarten.MitFibuUebergabe=-1
		            AND KHKVKBelegarten.FibuUebergabeMode=0)
	            AND (KHKVKBelege.Referenznummer LIKE @Referenznummer
		        OR KHKVKBelege.USER_Zahlungsreferenz LIKE @Zahlungsreferenz)
	            AND KHKVKBelege.Belegdatum >= @Belegdatum";

                // ClientId restricts the query to the current client's rows in every search in
                // this class.
                command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);
                // The size is the larger of column length and value length because fuzzy expansion
                // makes the value longer than the column: a 10 character term with three zeros
                // becomes 10 + 3 × 3 = 19 characters, and a size of 10 would cut it. A null value
                // falls back to the column length.
                command.AppendAnsiStringParameter("Referenznummer", Math.Max(this._referenceNumberFieldLength, referenceNumber?.Length ?? 0), referenceNumber);
                command.AppendAnsiStringParameter("Zahlungsreferenz", Math.Max(this._userPaymentReferenceFieldLength, zahlungsreferenz?.Length ?? 0), zahlungsreferenz);
                // Cutoff is now minus the look-back days, for example 30 days before the current
                // moment when the setting is 30.
                command.AppendDateParameter("Belegdatum", DateTime.Now.AddDays(-lookBackDays));

                // Each candidate is kept with its distance to the payment amount so the ranking
                // can happen after the reader is closed.
                var searchResultsWithOffsetDifference = new List<(BookingAssignmentSearchResult searchResult, decimal offsetDifference)>();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Calculate the absolute difference between the expected amount and the actual amount
                        decimal offsetDifference = Math.Abs(reader.GetDecimal("Bruttobetrag") - assignmentOptions.Amount);

                        // The invoice number is built as year, hyphen, number, for example 12-345,
                        // the same shape TrySplitDocumentNumber accepts.
                        var searchResult = new BookingAssignmentSearchResult
                        {
                            Found = true,
                            MatchedSearch = BookingAssignmentSearchMethods.InvoiceWithZahlungsreferenzAndReferenznummer,
                            AccountId = reader.GetString("Rechnungsempfaenger"),
                            OpenInvoiceNumber = $"{reader.GetInt16("Belegjahr")}-{reader.GetInt32("Belegnummer")}",
                            OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Rechnung mit Zahlungsreferenz und Referenznummer.",
                            PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                        };
                        searchResultsWithOffsetDifference.Add((searchResult, offsetDifference));
                    }
                }

                // OrderBy is a stable sort, so among equal distances the row the reader returned
                // first wins, and the reader order itself is not fixed by the query.
                var orderedResult = searchResultsWithOffsetDifference
                    .OrderBy(r => r.offsetDifference)
                    .FirstOrDefault();

                // With no rows FirstOrDefault yields the default tuple whose searchResult is null,
                // so this returns null and Search continues with the next strategy.
                var finalResult = orderedResult.searchResult;
                return finalResult;
            }
        }

        /// <summary>
        /// Matches invoices whose reference number or payment reference contains any of several
        /// free search terms, and returns the one whose gross amount is closest to the payment;
        /// there is no amount tolerance and no date limit.
        /// </summary>
        internal BookingAssignmentSearchResult SearchForInvoiceBySearchTermInputs(BookingAssignmentOptions assignmentOptions)
        {
            // A null or empty term list disables this search just like the option flag does.
            if (!assignmentOptions.SearchForInvoiceBySearchTermInputs || assignmentOptions.SearchTermInputs == null || assignmentOptions.SearchTermInputs.Count == 0)
            {
                return null;
            }

            // Blank and whitespace-only entries are dropped; if only those were supplied the
            // search returns null instead of building an empty OR clause.
            var searchTerms = assignmentOptions.SearchTermInputs.Where(term => !string.IsNullOrWhiteSpace(term)).ToList();
            if (searchTerms.Count == 0)
            {
                return null;
            }

            // Build dynamic WHERE clause based on the number of search terms
            var whereClause = new List<string>();
            // Only numbered parameter names go into the SQL text; the term values are bound as
            // parameters further down, in the same index order.
            for (int i = 0; i < searchTerms.Count; i++)
            {
                // Each term is wrapped in percent signs, so it matches anywhere inside either
                // column, not only the whole value.
                whereClause.Add($"(KHKVKBelege.Referenznummer LIKE '%' + @SearchTerm_{i} + '%' OR KHKVKBelege.USER_Zahlungsreferenz LIKE '%' + @SearchTerm_{i} + '%')");
            }

            // Two terms give "(...@SearchTerm_0...) OR (...@SearchTerm_1...)", and the whole group
            // is bracketed again in the query so the OR cannot escape the other conditions.
            var referenceSearchClause = string.Join(" OR ", whereClause);

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            using (var command = this._clientContext.DbConnection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // The document type filter is written as a join on KHKVKBelegarten here rather
                // than a subquery, and ORDER BY ABS of the difference puts the invoice with the
                // closest gross amount first.
                command.CommandText = $@"
SELECT KHKVKBelege.Rechnungsempfaenger, KHKVKBelege.Belegjahr, KHKVKBelege.Belegnummer, KHKVKBelegeZKD.Zahlungskond
FROM KHKVKBelege WITH(ReadUncommitted)
INNER JOIN KHKVKBelegarten WITH(ReadUncommitted)
ON KHKVKBelege.Belegkennzeichen=KHKVKBelegarten.Kennzeichen
LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted)
ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant
AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID
WHERE KHKVKBelege.Mandant=@Mandant
AND KHKVKBelege.WKz=@WKz
AND KHKVKBelege.Belegnummer != 0
AND KHKVKBelegarten.MitFibuUebergabe=-1
AND KHKVKBelegarten.FibuUebergabeMode=0
AND ({referenceSearchClause})
ORDER BY ABS(KHKVKBelege.Bruttobetrag-@Betrag)";

                command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);

                // Dynamically append search terms as parameters
                for (int i = 0; i < searchTerms.Count; i++)
                {
                    // Must match the name written into the WHERE clause for the same index i.
                    var parameterName = $"SearchTerm_{i}";
                    // One parameter serves both columns, so the term is cut to the longer of the
                    // two column lengths before fuzzy expansion.
                    var referenceValue = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, searchTerms[i].Left(Math.Max(_referenceNumberFieldLength, _userPaymentReferenceFieldLength)));
                    // Sized to the exact length of the final pattern, so expansion never gets
                    // truncated.
                    command.AppendAnsiStringParameter(parameterName, referenceValue.Length, referenceValue);
                }

                // Added directly rather than through CreateAmountClause because the amount only
                // orders the rows and does not filter them.
                command.AppendCurrencyParameter(AmountParameterName, assignmentOptions.Amount);

                using (var reader = command.ExecuteReader())
                {
                    // Only the first row, the closest amount, is used; further matches are
                    // ignored.
                    if (reader.Read())
                    {
                        return new BookingAssignmentSearchResult
                        {
                            Found = true,
                            MatchedSearch = BookingAssignmentSearchMethods.InvoiceWithSearchTermInputs,
                            AccountId = reader.GetString("Rechnungsempfaenger"),
                            OpenInvoiceNumber = $"{reader.GetInt16("Belegjahr")}-{reader.GetInt32("Belegnummer")}",
                            OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Rechnung mit Suchbegriffen.",
                            PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                        };
                    }
                }
            }

            // Reached when no invoice matched any term.
            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOrderWithZahlungsreferenzAndReferenznummer(BookingAssignmentOptions assignmentOptions)
        {
            // Needs both the option flag and a reference term; otherwise null passes control on.
            if (!assignmentOptions.SearchForOrderWithZahlungsreferenzAndReferenznummer ||
                string.IsNullOrEmpty(assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm))
            {
                return null;
            }

            // Same cutting and fuzzy expansion as in the invoice reference search, so both
            // searches compare against identical patterns.
            string referenceNumber = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._referenceNumberFieldLength));
            string zahlungsreferenz = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._userPaymentReferenceFieldLength));

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            using (var command = this._clientContext.DbConnection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // Must run on this command before execution because it adds @Betrag and any
                // tolerance parameters to it and returns only the text that refers to them.
                var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKVKBelege.Bruttobetrag", assignmentOptions.Amount, assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                // The join through KHKVKBelegeVorgaenge to KHKVKVorgaenge exists only to apply
                // GGErfuellt=0; the first row is taken with no ordering.
                command.CommandText =
                  "SELECT KHKVKBelege.Rechnungsempfaenger, " +
                         "KHKVKBelege.Belegjahr, " +
                         "KHKVKBelege.Belegnummer, " +
                         "KHKVKBelegeZKD.Zahlungskond " +
                  "FROM KHKVKBelege WITH(ReadUncommitted) " +
                  "INNER JOIN KHKVKBelegeVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelege.Mandant = KHKVKBelegeVorgaenge.Mandant AND KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID " +
                  "INNER JOIN KHKVKVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID " +
                  "LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted) ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID " +
                  "WHERE KHKVKBelege.Mandant=@Mandant " +
                  $"AND {amountClause} " +
                  "AND KHKVKBelege.WKz=@WKz " +
                  "AND KHKVKBelege.Belegnummer != 0 " +
                  "AND KHKVKVorgaenge.GGErfuellt=0 " +
                  $"AND KHKVKBelege.Belegkennzeichen IN {_convertedOrderConfirmationDocumentTypes} " +
                  "AND (KHKVKBelege.Referenznummer LIKE @Referenznummer OR KHKVKBelege.USER_Zahlungsreferenz LIKE @Zahlungsreferenz)";

                command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);
                // Sizes follow the same rule as in the invoice search: at least the column length,
                // more when fuzzy expansion made the pattern longer.
                command.AppendAnsiStringParameter("Referenznummer", Math.Max(this._referenceNumberFieldLength, referenceNumber?.Length ?? 0), referenceNumber);
                command.AppendAnsiStringParameter("Zahlungsreferenz", Math.Max(this._userPaymentReferenceFieldLength, zahlungsreferenz?.Length ?? 0), zahlungsreferenz);

                using (var reader = command.ExecuteReader())
                {
                    // Without ORDER BY the first row is whichever the database returns first when
                    // several orders match.
                    if (reader.Read())
                    {
                        return new BookingAssignmentSearchResult
                        {
                            Found = true,
                            MatchedSearch = BookingAssignmentSearchMethods.OrderWithZahlungsreferenzAndReferenznummer,
                            AccountId = reader.GetString("Rechnungsempfaenger"),
                            OpenInvoiceNumber = $"{reader.GetInt16("Belegjahr")}-{reader.GetInt32("Belegnummer")}",
                            OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Auftrag mit Zahlungsreferenz und Referenznummer.",
                            PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                        };
                    }
                }
            }

            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer(BookingAssignmentOptions assignmentOptions)
        {
            // Runs after the stricter order search in the chain, so it only matters when that one
            // found nothing or was disabled.
            if (!assignmentOptions.SearchForOrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer ||
                string.IsNullOrEmpty(assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm))
            {
                return null;
            }

            string referenceNumber = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._referenceNumberFieldLength));
            string zahlungsreferenz = CreateReferenceSearchValue(assignmentOptions.UseFuzzyReferenceNumberSearch, assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm.Left(this._userPaymentReferenceFieldLength));

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            using (var command = this._clientContext.DbConnection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // Math.Abs makes a payment of -120.00 match an order of 120.00; this is the only
                // search that ignores the sign of the amount.
                var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKVKBelege.Bruttobetrag", Math.Abs(assignmentOptions.Amount), assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                command.CommandText =
                  "SELECT KHKVKBelege.Rechnungsempfaenger, " +
                         "KHKVKBelege.Belegjahr, " +
                         "KHKVKBelege.Belegnummer, " +
                         "KHKVKBelegeZKD.Zahlungskond " +
                  "FROM KHKVKBelege WITH(ReadUncommitted) " +
                  "INNER JOIN KHKVKBelegeVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelege.Mandant = KHKVKBelegeVorgaenge.Mandant AND KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID " +
                  "LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted) ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID " +
                  "WHERE KHKVKBelege.Mandant=@Mandant " +
                  $"AND {amountClause} " +
                  "AND KHKVKBelege.WKz=@WKz " +
                  "AND KHKVKBelege.Belegnummer != 0 " +
                  $"AND KHKVKBelege.Belegkennzeichen IN {_convertedOrderConfirmationDocumentTypes} " +
                  "AND (KHKVKBelege.Referenznummer LIKE @Referenznummer OR KHKVKBelege.USER_Zahlungsreferenz LIKE @Zahlungsreferenz)";

                command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);
                command.AppendAnsiStringParameter("Referenznummer", Math.Max(this._referenceNumberFieldLength, referenceNumber?.Length ?? 0), referenceNumber);
                command.AppendAnsiStringParameter("Zahlungsreferenz", Math.Max(this._userPaymentReferenceFieldLength, zahlungsreferenz?.Length ?? 0), zahlungsreferenz);

                using (var reader = command.ExecuteReader())
                {
                    // First row only, with no ordering, as in the other order searches.
                    if (reader.Read())
                    {
                        return new BookingAssignmentSearchResult
                        {
                            Found = true,
                            MatchedSearch = BookingAssignmentSearchMethods.OrderIgnoreBusinessCaseWithZahlungsreferenzAndReferenznummer,
                            AccountId = reader.GetString("Rechnungsempfaenger"),
                            OpenInvoiceNumber = $"{reader.GetInt16("Belegjahr")}-{reader.GetInt32("Belegnummer")}",
                            OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach möglicherweise erledigtem Auftrag mit Zahlungsreferenz und Referenznummer.",
                            PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                        };
                    }
                }
            }

            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOrderWithBelegnummer(BookingAssignmentOptions assignmentOptions)
        {
            // The search term must split into a year and a number; any other shape, such as a term
            // without a hyphen, skips this search.
            if (!assignmentOptions.SearchForOrderWithBelegnummer || !TrySplitDocumentNumber(assignmentOptions.BelegnummerSearchTerm, out var documentYear, out var documentNumber))
            {
                return null;
            }

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            using (var command = this._clientContext.DbConnection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKVKBelege.Bruttobetrag", assignmentOptions.Amount, assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                command.CommandText =
                  "SELECT KHKVKBelege.Rechnungsempfaenger, " +
                         "KHKVKBelegeZKD.Zahlungskond " +
                  "FROM KHKVKBelege WITH(ReadUncommitted) " +
                  "INNER JOIN KHKVKBelegeVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelege.Mandant = KHKVKBelegeVorgaenge.Mandant AND KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID " +
                  "INNER JOIN KHKVKVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID " +
                  "LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted) ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID " +
                  "WHERE KHKVKBelege.Mandant=@Mandant " +
                  $"AND KHKVKBelege.Belegjahr=@Belegjahr AND KHKVKBelege.Belegnummer=@Belegnummer " +
                  $"AND {amountClause} " +
                  "AND KHKVKBelege.WKz=@WKz " +
                  "AND KHKVKVorgaenge.GGErfuellt=0 " +
                  $"AND KHKVKBelege.Belegkennzeichen IN {_convertedOrderConfirmationDocumentTypes}";

                command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                // A short parameter, matching the short produced by TrySplitDocumentNumber.
                command.AppendInt16Parameter("Belegjahr", documentYear);
                command.AppendInt32Parameter("Belegnummer", documentNumber);
                command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return new BookingAssignmentSearchResult
                        {
                            Found = true,
                            MatchedSearch = BookingAssignmentSearchMethods.OrderWithBelegnummer,
                            AccountId = reader.GetString("Rechnungsempfaenger"),
                            OpenInvoiceNumber = assignmentOptions.BelegnummerSearchTerm,
                            OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Auftrag mit Belegnummer.",
                            PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Splits text such as 12-345 into year 12 and number 345; it needs exactly one hyphen and
        /// both parts parseable.
        /// </summary>
        private static bool TrySplitDocumentNumber(string documentNumberAndYear, out short documentYear, out int documentNumber)
        {
            documentYear = 0;
            documentNumber = 0;

            // Null or empty input fails without touching the out values beyond their zero
            // defaults.
            if (string.IsNullOrEmpty(documentNumberAndYear))
            {
                return false;
            }

            // A term like 12-345-6 yields three parts and is rejected, as is a term with no
            // hyphen.
            var parts = documentNumberAndYear.Split('-');
            if (parts.Length != 2)
            {
                return false;
            }

            // The year must fit a short, so 40000-1 fails; an empty part such as in -345 also
            // fails. When parsing fails the out values are not meaningful, and callers only read
            // them after a true result.
            return short.TryParse(parts[0], out documentYear) && int.TryParse(parts[1], out documentNumber);
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOrderWithEmail(BookingAssignmentOptions assignmentOptions)
        {
            // A term only counts as an e-mail address when it contains an at sign; either address
            // alone is enough to run the search.
            bool searchByMainEmail = !string.IsNullOrEmpty(assignmentOptions.EmailSearchTerm) && assignmentOptions.EmailSearchTerm.Contains("@");
            bool searchByAltEmail = !string.IsNullOrEmpty(assignmentOptions.AlternativEmailSearchTerm) && assignmentOptions.AlternativEmailSearchTerm.Contains("@");

            if (assignmentOptions.SearchForOrderWithEmail && (searchByMainEmail || searchByAltEmail))
            {
                using (new OpenConnectionContainer(this._clientContext.DbConnection))
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKVKBelege.Bruttobetrag", assignmentOptions.Amount, assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                    // The text deliberately ends with an open bracket, which the e-mail conditions
                    // below fill and the final append closes.
                    command.CommandText =
                      "SELECT KHKVKBelege.Rechnungsempfaenger, " +
                             "KHKVKBelege.Belegjahr, " +
                             "KHKVKBelege.Belegnummer, " +
                             "KHKVKBelegeZKD.Zahlungskond " +
                      "FROM KHKVKBelege WITH(ReadUncommitted) " +
                      "INNER JOIN KHKVKBelegeVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelege.Mandant = KHKVKBelegeVorgaenge.Mandant AND KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID " +
                      "INNER JOIN KHKVKVorgaenge WITH(READUNCOMMITTED) ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID " +
                      "INNER JOIN KHKAdressen WITH(READUNCOMMITTED) ON KHKVKBelege.Mandant = KHKAdressen.Mandant AND KHKVKBelege.A0AdressNr = KHKAdressen.Adresse " +
                      "LEFT JOIN KHKVKBelegeZKD WITH(ReadUncommitted) ON KHKVKBelege.Mandant=KHKVKBelegeZKD.Mandant AND KHKVKBelege.BelID = KHKVKBelegeZKD.BelID " +
                      "WHERE KHKVKBelege.Mandant=@Mandant " +
                      $"AND {amountClause} " +
                      "AND KHKVKBelege.WKz=@WKz " +
                      "AND KHKVKBelege.Belegnummer != 0 " +
                      "AND KHKVKVorgaenge.GGErfuellt=0 " +
                      $"AND KHKVKBelege.Belegkennzeichen IN {_convertedOrderConfirmationDocumentTypes} AND (";

                    command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                    command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);

                    // With only the alternative address set, the group becomes just the @Email2
                    // comparison and no parameter named Email is added.
                    if (searchByMainEmail)
                    {
                        // Exact equality on KHKAdressen.EMail, so no wildcard or fuzzy matching
                        // applies to e-mail addresses.
                        command.CommandText += "KHKAdressen.EMail=@Email";
                        command.AppendAnsiStringParameter("Email", 255, assignmentOptions.EmailSearchTerm);
                    }

                    if (searchByAltEmail)
                    {
                        if (searchByMainEmail)
                        {
                            // The OR is only needed when both addresses are searched, giving
                            // "(EMail=@Email OR EMail=@Email2)".
                            command.CommandText += " OR ";
                        }

                        command.CommandText += "KHKAdressen.EMail=@Email2";
                        command.AppendAnsiStringParameter("Email2", 255, assignmentOptions.AlternativEmailSearchTerm);
                    }

                    // Closes the bracket opened at the end of the base text; without it the SQL
                    // would not parse.
                    command.CommandText += ")";

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            var result = new BookingAssignmentSearchResult
                            {
                                Found = true,
                                MatchedSearch = BookingAssignmentSearchMethods.OrderWithEmail,
                                AccountId = reader.GetString("Rechnungsempfaenger"),
                                OpenInvoiceNumber = $"{reader.GetInt16("Belegjahr")}-{reader.GetInt32("Belegnummer")}",
                                OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Auftrag mit E-Mailadresse.",
                                PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                            };

                            // A second row makes the match ambiguous and the search returns null;
                            // this holds for any second row, including one that belongs to the
                            // same document through a duplicated join row.
                            return reader.Read() ? null : result;
                        }
                    }
                }
            }

            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOpenInvoiceWithBelegnummer(BookingAssignmentOptions assignmentOptions)
        {
            // Any non-empty term runs this search; the term is compared as text and does not have
            // to be in year-hyphen-number form.
            if (assignmentOptions.SearchForOpenInvoiceWithBelegnummer && !string.IsNullOrEmpty(assignmentOptions.BelegnummerSearchTerm))
            {
                using (new OpenConnectionContainer(this._clientContext.DbConnection))
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    // The amount field is an expression, the invoice total minus what has been
                    // paid, so with a 100.00 invoice and 40.00 paid the payment is compared to
                    // 60.00; the expression is spliced unbracketed, and left-to-right subtraction
                    // keeps the tolerance arithmetic correct.
                    var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKOpHauptsatz.SRechnung-KHKOpHauptsatz.SZahlung", assignmentOptions.Amount, assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                    command.CommandText =
                      "SELECT KHKOpHauptsatz.KtoKo, " +
                             "KHKOpHauptsatz.OpNr, " +
                             "KHKOpHauptsatz.Zahlungskond " +
                      "FROM KHKOpHauptsatz WITH(ReadUncommitted) " +
                      "WHERE KHKOpHauptsatz.Mandant=@Mandant " +
                      "AND KHKOpHauptsatz.Belegnummer=@Belegnummer " +
                      $"AND {amountClause} " +
                      "AND KHKOpHauptsatz.WKz=@WKz " +
                      "AND KHKOpHauptsatz.IstAusgebucht=0";

                    command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                    // Bound with a fixed size of 20; longer terms are bound with that size.
                    command.AppendAnsiStringParameter("Belegnummer", 20, assignmentOptions.BelegnummerSearchTerm);
                    command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return new BookingAssignmentSearchResult
                            {
                                Found = true,
                                MatchedSearch = BookingAssignmentSearchMethods.OpenInvoiceWithBelegnummer,
                                AccountId = reader.GetString("KtoKo"),
                                OpenInvoiceNumber = reader.GetString("OpNr"),
                                PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                            };
                        }
                    }
                }
            }

            return null;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        private BookingAssignmentSearchResult SearchForOpenInvoiceWithEmail(BookingAssignmentOptions assignmentOptions)
        {
            bool searchByMainEmail = !string.IsNullOrEmpty(assignmentOptions.EmailSearchTerm) && assignmentOptions.EmailSearchTerm.Contains("@");
            bool searchByAltEmail = !string.IsNullOrEmpty(assignmentOptions.AlternativEmailSearchTerm) && assignmentOptions.AlternativEmailSearchTerm.Contains("@");

            if (assignmentOptions.SearchForOpenInvoiceWithEmail && (searchByMainEmail || searchByAltEmail))
            {
                using (new OpenConnectionContainer(this._clientContext.DbConnection))
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    var amountClause = BookingAssignmentSearch.CreateAmountClause(command, "KHKOpHauptsatz.SRechnung-KHKOpHauptsatz.SZahlung", assignmentOptions.Amount, assignmentOptions.UnderpaymentTolerance, assignmentOptions.OverpaymentTolerance);

                    command.CommandText =
                      "SELECT KHKOpHauptsatz.KtoKo, " +
                             "KHKOpHauptsatz.OpNr, " +
                             "KHKOpHauptsatz.Zahlungskond " +
                      "FROM KHKOpHauptsatz WITH(ReadUncommitted) " +
                      "INNER JOIN KHKAdressen WITH(READUNCOMMITTED) ON KHKOpHauptsatz.Mandant=KHKAdressen.Mandant AND KHKOpHauptsatz.Adresse=KHKAdressen.Adresse " +
                      "WHERE KHKOpHauptsatz.Mandant=@Mandant " +
                      $"AND {amountClause} " +
                      "AND KHKOpHauptsatz.WKz=@WKz " +
                      "AND KHKOpHauptsatz.IstAusgebucht=0 AND (";

                    command.AppendInt16Parameter("Mandant", this._clientContext.ClientId);
                    command.AppendAnsiStringParameter("WKz", 3, assignmentOptions.Currency);

                    if (searchByMainEmail)
                    {
                        command.CommandText += "KHKAdressen.EMail=@Email";
                        command.AppendAnsiStringParameter("Email", 255, assignmentOptions.EmailSearchTerm);
                    }

                    if (searchByAltEmail)
                    {
                        if (searchByMainEmail)
                        {
                            // Inserted only when both addresses are present, so a single address
                            // never leaves a dangling OR.
                            command.CommandText += " OR ";
                        }

                        command.CommandText += "KHKAdressen.EMail=@Email2";
                        command.AppendAnsiStringParameter("Email2", 255, assignmentOptions.AlternativEmailSearchTerm);
                    }

                    command.CommandText += ")";

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            var result = new BookingAssignmentSearchResult
                            {
                                Found = true,
                                MatchedSearch = BookingAssignmentSearchMethods.OpenInvoiceWithEmail,
                                AccountId = reader.GetString("KtoKo"),
                                OpenInvoiceNumber = reader.GetString("OpNr"),
                                OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Rechnung mit E-Mailadresse.",
                                PaymentCondition = string.IsNullOrEmpty(assignmentOptions.PaymentCodition) ? reader.GetNullableString("Zahlungskond") : assignmentOptions.PaymentCodition
                            };

                            // Returns null when a second row exists, so several open items for the
                            // same address never produce a guess.
                            return reader.Read() ? null : result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the amount parameter, and any nonzero tolerance parameters, to the command and
        /// returns SQL text that limits the amount field to the range from amount minus overpayment
        /// tolerance to amount plus underpayment tolerance.
        /// </summary>
        internal static string CreateAmountClause(DbCommand command, string amountField, decimal amount, decimal underpaymentTolerance, decimal overpaymentTolerance)
        {
            StringBuilder result = new StringBuilder();
            // @Betrag is always added, even when the clause turns out to be an exact comparison,
            // so each command must call this only once.
            command.AppendCurrencyParameter(AmountParameterName, amount);

            // With both tolerances zero the clause is a plain equality, for example
            // Bruttobetrag=@Betrag with a payment of 100.00 matching only 100.00.
            if (underpaymentTolerance == 0 && overpaymentTolerance == 0)
            {
                // "Bruttobetrag=@Betrag"
                result.AppendFormat("{0}=@{1}", amountField, BookingAssignmentSearch.AmountParameterName);
            }
            else
            {
                result.Append("(");

                if (underpaymentTolerance == 0)
                {
                    // Without underpayment tolerance the field may not exceed the payment:
                    // Bruttobetrag<=@Betrag.
                    result.AppendFormat("{0}<=@{1}", amountField, BookingAssignmentSearch.AmountParameterName);
                }
                else
                {
                    command.AppendCurrencyParameter(UnderpaymentParameterName, underpaymentTolerance);
                    // Field minus tolerance must not exceed the payment: for a payment of 100 and
                    // a tolerance of 5 the field may be at most 105, so the document may be up to
                    // 5 more than what was paid.
                    result.AppendFormat("{0}-@{2}<=@{1}", amountField, BookingAssignmentSearch.AmountParameterName, UnderpaymentParameterName);
                }

                if (overpaymentTolerance == 0)
                {
                    // Without overpayment tolerance the field may not be below the payment:
                    // Bruttobetrag>=@Betrag.
                    result.AppendFormat(" AND {0}>=@{1}", amountField, BookingAssignmentSearch.AmountParameterName);
                }
                else
                {
                    command.AppendCurrencyParameter(OverpaymentParameterName, overpaymentTolerance);
                    // Field plus tolerance must reach the payment: for a payment of 100 and a
                    // tolerance of 2 the field must be at least 98; together with an underpayment
                    // tolerance of 5 the accepted range is 98 to 105.
                    result.AppendFormat(" AND {0}+@{2}>=@{1}", amountField, BookingAssignmentSearch.AmountParameterName, OverpaymentParameterName);
                }

                // The bracket keeps both bounds together when the clause is joined to the rest of
                // the WHERE with AND.
                result.Append(")");
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns the reference unchanged when it is null or fuzzy search is off; otherwise it
        /// turns each 0 or O and each 5 or S into a LIKE character class so the database treats
        /// these look-alike characters as interchangeable.
        /// </summary>
        internal static string CreateReferenceSearchValue(bool useFuzzySearch, string reference)
        {
            if (reference == null || !useFuzzySearch)
            {
                return reference;
            }

            // Each single 0 or O becomes the four-character class [0O], adding three characters
            // per match.
            reference = Regex.Replace(reference, "[0O]", "[0O]");
            // Runs on the output of the first replacement without harm, since [0O] contains
            // neither 5 nor S. SO-105 becomes [5S][0O]-1[0O][5S]; the regex is case-sensitive, so
            // lowercase o and s are left alone.
            reference = Regex.Replace(reference, "[5S]", "[5S]");

            return reference;
        }

        /// <summary>
        /// Calls the caller-supplied callback as the last strategy and labels any found result as a
        /// custom match.
        /// </summary>
        private BookingAssignmentSearchResult ExecuteCustomSearch(BookingAssignmentOptions assignmentOptions)
        {
            // With no callback this strategy simply yields null.
            if (assignmentOptions.CustomSearchCallback == null)
            {
                return null;
            }

            try
            {
                var result = assignmentOptions.CustomSearchCallback(this._clientContext.Client, assignmentOptions);

                // Labels and memo are only touched when the callback reports a match; a result
                // with Found false is returned as it is.
                if (result?.Found == true)
                {
                    result.MatchedSearch = BookingAssignmentSearchMethods.CustomSearch;

                    // A memo set by the callback is kept; only a missing one gets the default
                    // text.
                    if (result.OpenInvoiceAssignmentMemo == null)
                    {
                        result.OpenInvoiceAssignmentMemo = "Gefunden durch Suche nach Auftrag mit externe Suche.";
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception from the callback is logged with the reference term and swallowed,
                // so a failing callback counts as no match and Search goes on to the After hook.
                this._clientContext.EventLog.LogError(nameof(ExecuteCustomSearch), assignmentOptions.ZahlungsreferenzAndReferenznummerSearchTerm, e.Message, e);
                return null;
            }
        }
    }
}
