/*
 * Fills text templates with data from the ERP database. Each public Replace* method handles one
 * family of placeholders, written as [Prefix.Column] or [PrefixLanguage.Column]. It reads the
 * matching rows for the current client and returns the text with column values put in. Most
 * methods first check that their prefix occurs and otherwise return the input untouched, so a
 * caller can run many of them over one template without a query for each absent family. Direct
 * queries run on ClientContext.DbConnection inside an OpenConnectionContainer, and client-specific
 * tables are filtered by ClientContext.ClientId as Mandant. Language-aware methods walk the
 * KHKGruppen rows of Typ 2 or fall back to the platform DefaultLanguage, and ReplaceBilderUrls
 * builds on ReplaceArtikelOnlinebezeichnung to turn stored image values into URLs.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;
using jalteza.Common;
using jalteza.Common.Data;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using Converter = jalteza.Common.Converter;

namespace jalteza.OfficeLine.Common
{
    /// <summary>
    /// Placeholder-Klasse zum Ersetzen von Platzhaltern zu Onlineshops.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Placeholder
    {
        /// <summary>
        /// Stellt den <see cref="IClientContext"/> bereit.
        /// </summary>
        /// <value>Der <see cref="IClientContext"/>.</value>
        public IClientContext ClientContext { get; set; }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="Placeholder"/>-Klasse.
        /// </summary>
        /// <param name="clientContext">Der <see cref="IClientContext"/>.</param>
        public Placeholder(IClientContext clientContext)
        {
            // The context is stored without a null check. Every method reaches through
            // ClientContext once its prefix check passes, so a null context fails at the first
            // query rather than here. The property has a public setter, so the context can be
            // swapped between calls.
            this.ClientContext = clientContext;
        }

        /// <summary>
        /// Ersetzt allgemeine Artikelparamter zu Artikelnummer
        /// anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceArtikel(string value, string artikelnummer)
        {
            // This pre-check skips the database when no "[Artikel." placeholder exists. The check
            // ignores case under the current culture, but Replace is ordinal and case-sensitive,
            // so "[artikel.Bezeichnung]" passes the check and still stays unchanged.
            // "[ArtikelVarianten." does not match, because the dot must follow "Artikel" directly.
            // A null value throws here.
            if (value.IndexOf("[Artikel.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            // The shared ClientContext.DbConnection is wrapped for the whole query. The container
            // is disposed when the block ends, which includes the early return inside it.
            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // Every column is selected so that each column name can act as a placeholder
                    // suffix. Client and article number go in as parameters, not as text spliced
                    // into the SQL.
                    dbCommand.CommandText = "SELECT * FROM KHKArtikel (READUNCOMMITTED) WHERE Mandant = @Mandant AND Artikelnummer = @Artikelnummer";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        // When no article row exists, the text comes back with all its [Artikel.*]
                        // placeholders still in place.
                        if (!dataReader.HasRows)
                        {
                            return value;
                        }

                        // The reader is turned into a DataTable so columns and values can be read
                        // by name. Only Rows[0] is used, so any further rows that match the key
                        // are ignored.
                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn spalte in dataTable.Columns)
                            {
                                // Every column is replaced whether or not its placeholder occurs;
                                // for a missing one Replace changes nothing. Example: a column
                                // Bezeichnung holding "Hammer" turns "[Artikel.Bezeichnung]" into
                                // "Hammer" everywhere in the text.
                                value = Replace(value, "[Artikel." + spalte.ColumnName + "]", Converter.ToString(dataTable.Rows[0][spalte.ColumnName]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Artikelvariantendaten zu
        /// Artikelnummer und Auspraegung anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceArtikelVarianten(string value, string artikelnummer, int auspraegungId)
        {
            // This is the same pre-check for the variant family. The prefix needs the dot right
            // after "ArtikelVarianten", so it does not react to the plain [Artikel.*]
            // placeholders.
            if (value.IndexOf("[ArtikelVarianten.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // A variant row is keyed by client, article number and AuspraegungId, so at
                    // most the row of that one option is read.
                    dbCommand.CommandText = "SELECT * FROM KHKArtikelVarianten (READUNCOMMITTED) WHERE Mandant = @Mandant AND Artikelnummer = @Artikelnummer AND AuspraegungId = @AuspraegungId";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            // When no such variant exists, the [ArtikelVarianten.*] placeholders
                            // are left as they are.
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn spalte in dataTable.Columns)
                            {
                                // This works the same way as the article method: every column of
                                // the first row goes into "[ArtikelVarianten.<Column>]", with the
                                // value converted by Converter.ToString.
                                value = Replace(value, "[ArtikelVarianten." + spalte.ColumnName + "]", Converter.ToString(dataTable.Rows[0][spalte.ColumnName]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Preislistenartikeldaten zu
        /// Artikelnummer und Auspraegung anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplacePreislistenArtikel(string value, string artikelnummer, int auspraegungId)
        {
            // The price-list lookup joins five tables, so it runs only when a
            // "[PreislistenArtikel." placeholder is present.
            if (value.IndexOf("[PreislistenArtikel.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // For each price list there is one row holding the list's Bezeichnung and a
                    // unit price. That price is Einzelpreis times a conversion factor, divided by
                    // 10^(PreiseinheitVK - 1). The variant's factor from LBSysArtikelVarianten is
                    // used when it is above 0. Otherwise the article's factor is used, which
                    // covers a missing LEFT JOIN row, because a NULL factor fails "> 0". Example:
                    // Einzelpreis 12.5, variant factor 2, PreiseinheitVK 1 gives 12.5 * 2 / 10^0 =
                    // 25. With PreiseinheitVK 3 it gives 25 / 100 = 0.25. Only rows with AbMenge =
                    // 0 are taken.
                    dbCommand.CommandText = "SELECT KHKPreislisten.Bezeichnung AS Bezeichnung, ((KHKPreislistenArtikel.Einzelpreis * " +
                                            "CASE WHEN LBSysArtikelVarianten.UmrechnungsfaktorVPVK > 0 THEN LBSysArtikelVarianten.UmrechnungsfaktorVPVK ELSE KHKArtikel.UmrechnungsfaktorVPVK END) / POWER(10, " +
                                            "KHKArtikel.PreiseinheitVK - 1)) AS Einzelpreis " +
                                            "FROM KHKArtikelVarianten (READUNCOMMITTED) INNER JOIN KHKArtikel (READUNCOMMITTED) ON " +
                                            " KHKArtikelVarianten.Artikelnummer=KHKArtikel.Artikelnummer AND " +
                                            " KHKArtikelVarianten.Mandant=KHKArtikel.Mandant " +
                                            "INNER JOIN KHKPreislistenArtikel (READUNCOMMITTED) ON " +
                                            " KHKArtikelVarianten.Artikelnummer=KHKPreislistenArtikel.Artikelnummer AND " +
                                            " KHKArtikelVarianten.AuspraegungID=KHKPreislistenArtikel.AuspraegungID AND " +
                                            " KHKArtikelVarianten.Mandant=KHKPreislistenArtikel.Mandant " +
                                            "INNER JOIN KHKPreislisten (READUNCOMMITTED) ON KHKPreislistenArtikel.ListeID = KHKPreislisten.ID AND KHKPreislistenArtikel.Mandant = KHKPreislisten.Mandant " +
                                            "LEFT JOIN LBSysArtikelVarianten (READUNCOMMITTED) ON " +
                                            " KHKArtikelVarianten.Artikelnummer=LBSysArtikelVarianten.Artikelnummer AND " +
                                            " KHKArtikelVarianten.AuspraegungID=LBSysArtikelVarianten.AuspraegungID AND " +
                                            " KHKArtikelVarianten.Mandant=LBSysArtikelVarianten.Mandant " +
                                            "WHERE KHKArtikelVarianten.Artikelnummer = @Artikelnummer AND " +
                                            " KHKArtikelVarianten.AuspraegungID = @AuspraegungID AND " +
                                            " KHKArtikelVarianten.Mandant = @Mandant AND " +
                                            " KHKPreislistenArtikel.AbMenge=0";

                    // The same three key values as in the other variant methods are bound here:
                    // client, article number and option id.
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        // Unlike the single-row methods, this one reads every row, because each
                        // row belongs to a different price list and fills its own placeholder.
                        while (dataReader.Read())
                        {
                            // A NULL price gives an empty string. Otherwise "###0.00" prints at
                            // least one integer digit and exactly two decimals, using the current
                            // culture's separator. Example: 1234.5 becomes "1234.50" and 0.25
                            // becomes "0.25".
                            var preis = dataReader["Einzelpreis"] == DBNull.Value ? string.Empty : Converter.ToDouble(dataReader["Einzelpreis"]).ToString("###0.00");
                            // The placeholder name is built from the list's Bezeichnung. A list
                            // called "Standard" fills "[PreislistenArtikel.Standard]". If two
                            // lists share a name, the first row read wins, because its Replace has
                            // already removed the placeholder.
                            value = Replace(value, $"[PreislistenArtikel.{dataReader["Bezeichnung"]}]", preis);
                        }
                    }

                    // Placeholders for lists that returned no row stay in the text. So does
                    // everything when the query returns nothing.
                    return value;
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Bestandsdaten zu
        /// Artikelnummer und Auspraegung anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceSysStock(string value, string artikelnummer, int auspraegungId)
        {
            // The stock lookup runs only if some "[SysStock." placeholder is present.
            if (value.IndexOf("[SysStock.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // LBSysStock is read for this client, article and option. The same table feeds
                    // the Verfuegbar check in ReplaceArtikelVariantenBezeichnung.
                    dbCommand.CommandText = "SELECT * FROM LBSysStock (READUNCOMMITTED) WHERE Mandant = @Mandant AND Artikelnummer = @Artikelnummer AND AuspraegungId = @AuspraegungId";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            // Without a stock row, the [SysStock.*] placeholders remain in the
                            // text and are not set to zero or emptied.
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn spalte in dataTable.Columns)
                            {
                                // Every column of the first stock row is put into
                                // "[SysStock.<Column>]". Example: Verfuegbar 7 turns
                                // "[SysStock.Verfuegbar]" into the converted text of 7.
                                value = Replace(value, "[SysStock." + spalte.ColumnName + "]", Converter.ToString(dataTable.Rows[0][spalte.ColumnName]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt die Artikelbezeichnungen anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceArtikelBezeichnung(string value, string artikelnummer)
        {
            // There is no dot in this prefix, because the language code comes right after it, as
            // in "[ArtikelBezeichnungD.Bezeichnung]".
            if (value.IndexOf("[ArtikelBezeichnung", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // The query returns one row for each KHKGruppen entry of Typ 2, which are
                    // joined to descriptions through Sprache. The client and article filters sit
                    // in the ON clause, not in WHERE. This limits which descriptions join without
                    // dropping language rows, so a language with no description for this article
                    // still yields a row with NULL description columns.
                    dbCommand.CommandText = "SELECT KHKGruppen.Gruppe as Gruppe, KHKArtikelBezeichnung.* " +
                                            "FROM KHKGruppen (READUNCOMMITTED) " +
                                            "LEFT JOIN KHKArtikelBezeichnung (READUNCOMMITTED) ON " +
                                            " KHKGruppen.Gruppe = KHKArtikelBezeichnung.Sprache AND " +
                                            " KHKArtikelBezeichnung.Mandant = @Mandant AND " +
                                            " KHKArtikelBezeichnung.Artikelnummer = @Artikelnummer " +
                                            "WHERE KHKGruppen.Typ = 2";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        // Because of the LEFT JOIN, this is empty only when there are no Typ-2
                        // groups at all. A missing article does not empty it.
                        if (!dataReader.HasRows)
                        {
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            // Each language row is combined with each column. Example: two
                            // languages D and E and five columns try ten placeholder names, from
                            // "[ArtikelBezeichnungD.<Column>]" to
                            // "[ArtikelBezeichnungE.<Column>]".
                            foreach (DataRow row in dataTable.Rows)
                            {
                                foreach (DataColumn spalte in dataTable.Columns)
                                {
                                    // Gruppe is itself a selected column, so
                                    // "[ArtikelBezeichnungD.Gruppe]" resolves to "D". For
                                    // languages without a description, the other columns hold
                                    // DBNull, and Converter.ToString decides what text that
                                    // becomes.
                                    value = Replace(value, "[ArtikelBezeichnung" + Convert.ToString(row["Gruppe"]) + "." + spalte.ColumnName + "]", Converter.ToString(row[spalte.ColumnName]));
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt die Artikelonlinebezeichnungen anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die Auspraegungsid.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceArtikelOnlinebezeichnung(string value, string artikelnummer, int auspraegungId)
        {
            // This pre-check covers the online-description family, including the
            // "[ArtikelOnlinebezeichnung<Lang>.Bild<n>]" names that ReplaceBilderUrls passes in.
            if (value.IndexOf("[ArtikelOnlinebezeichnung", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // The layout is the same as for the article descriptions, with the option id
                    // added to the ON clause. Each Typ-2 language yields one row, filled from
                    // LBSysArtikelOnlinebezeichnung for the requested option or left NULL.
                    dbCommand.CommandText = "SELECT KHKGruppen.Gruppe as Gruppe, LBSysArtikelOnlinebezeichnung.* " +
                                            "FROM KHKGruppen (READUNCOMMITTED) " +
                                            "LEFT JOIN LBSysArtikelOnlinebezeichnung (READUNCOMMITTED) ON " +
                                            " KHKGruppen.Gruppe = LBSysArtikelOnlinebezeichnung.Sprache AND " +
                                            " LBSysArtikelOnlinebezeichnung.Mandant = @Mandant AND " +
                                            " LBSysArtikelOnlinebezeichnung.Artikelnummer = @Artikelnummer AND " +
                                            " LBSysArtikelOnlinebezeichnung.AuspraegungId = @AuspraegungId " +
                                            "WHERE KHKGruppen.Typ = 2";
                    // The three parameters match the three ON-clause filters. The language is not
                    // a parameter here, because it comes from the KHKGruppen rows.
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            // Rows are missing only if no Typ-2 groups exist. In that case the
                            // online-description placeholders stay unchanged.
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataRow row in dataTable.Rows)
                            {
                                foreach (DataColumn spalte in dataTable.Columns)
                                {
                                    // Only placeholders that actually occur are handled, checked
                                    // ordinally and with exact case. This keeps the up to three
                                    // fallback lookups below to placeholders that are really in
                                    // the text.
                                    if (value.IndexOf($"[ArtikelOnlinebezeichnung{row["Gruppe"]}.{spalte.ColumnName}]", StringComparison.Ordinal) >= 0)
                                    {
                                        // The first candidate is the value stored for the
                                        // requested option in this row's language.
                                        string elementdata = Converter.ToString(row[spalte.ColumnName]);

                                        // Bezeichnung für den Artikel, nicht aus für die Auspraegung suchen, wenn leer...
                                        if (elementdata.Length == 0)
                                        {
                                            // The first fallback uses the same language with
                                            // AuspraegungId 0, which is the entry for the article
                                            // as a whole. The filter is a text literal, so the
                                            // article number and language are passed through
                                            // EscapeSqlLiteral and the client id is inserted as a
                                            // number.
                                            elementdata = this.ClientContext.DataContext.LookupString(spalte.ColumnName, "LBSysArtikelOnlinebezeichnung", $"Artikelnummer='{EscapeSqlLiteral(artikelnummer)}' AND Sprache='{EscapeSqlLiteral(Convert.ToString(row["Gruppe"]))}' AND Mandant={this.ClientContext.ClientId} AND AuspraegungId=0", string.Empty);
                                        }

                                        // Bezeichnung für die angeforderte Auspraegung zur Sprache fuer den Shop...
                                        if (elementdata.Length == 0)
                                        {
                                            // The second fallback uses the platform
                                            // DefaultLanguage with the requested option id. It
                                            // applies when the row's language has nothing for
                                            // either the option or the article.
                                            elementdata = this.ClientContext.DataContext.LookupString(spalte.ColumnName, "LBSysArtikelOnlinebezeichnung", $"Artikelnummer='{EscapeSqlLiteral(artikelnummer)}' AND Sprache='{EscapeSqlLiteral(this.ClientContext.PropertyManager.Plattform.DefaultLanguage)}' AND Mandant={this.ClientContext.ClientId} AND AuspraegungId={auspraegungId}", string.Empty);
                                        }

                                        // Bezeichnung für den Artikel, nicht aus für die Auspraegung suchen, wenn leer...
                                        if (elementdata.Length == 0)
                                        {
                                            // The last fallback uses the DefaultLanguage with
                                            // AuspraegungId 0. The full order is: option in the
                                            // row's language, then article in that language, then
                                            // option in the default language, then article in the
                                            // default language. Example: an English row for option
                                            // 5 with no English text takes the default-language
                                            // text of option 5, if there is one.
                                            elementdata = this.ClientContext.DataContext.LookupString(spalte.ColumnName, "LBSysArtikelOnlinebezeichnung", $"Artikelnummer='{EscapeSqlLiteral(artikelnummer)}' AND Sprache='{EscapeSqlLiteral(this.ClientContext.PropertyManager.Plattform.DefaultLanguage)}' AND Mandant={this.ClientContext.ClientId} AND AuspraegungId=0", string.Empty);
                                        }

                                        // The placeholder is replaced even when every step found
                                        // nothing, so an unresolved online description turns into
                                        // an empty string rather than staying visible.
                                        value = Replace(value, "[ArtikelOnlinebezeichnung" + Convert.ToString(row["Gruppe"]) + "." + spalte.ColumnName + "]", elementdata);
                                    }
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt die Artikelvariantenbezeichnungen anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die Auspraegungsid.</param>
        /// <param name="sprache">Die sprache.</param>
        /// <returns>Der ersetzte String.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        public string ReplaceArtikelVariantenBezeichnung(string value, string artikelnummer, int auspraegungId, string sprache)
        {
            // Only the family for the given language is checked, for example
            // "[VariantenBezeichnungD.Auspraegung". Placeholders for other languages do not cause
            // a query.
            if (value.IndexOf("[VariantenBezeichnung" + sprache + ".Auspraegung", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                // Four lists are built. The first two collect the first and second option labels
                // of all selected variants. The last two collect only the variants with stock
                // above zero.
                var variantenname1 = new StringBuilder();
                var variantenname2 = new StringBuilder();
                var varianten1 = new StringBuilder();
                var varianten2 = new StringBuilder();
                var sqlCommand = new StringBuilder();

                // In the default language, the base labels are read directly. The comparison is
                // ordinal and case-sensitive, so a language code written in a different case takes
                // the translation branch below.
                if (sprache == this.ClientContext.PropertyManager.Plattform.DefaultLanguage)
                {
                    sqlCommand.Append("SELECT KHKArtikelVarianten.AuspraegungID as AuspraegungID, KHKVariantenAuspraegungen.Auspraegung1 as Auspraegung1, KHKVariantenAuspraegungen.Auspraegung2 as Auspraegung2 ");
                    sqlCommand.Append("FROM KHKArtikelVarianten (READUNCOMMITTED) ");
                    sqlCommand.Append("INNER JOIN KHKVariantenAuspraegungen (READUNCOMMITTED) ON ");
                    sqlCommand.Append("KHKArtikelVarianten.AuspraegungID = KHKVariantenAuspraegungen.AuspraegungID AND ");
                    sqlCommand.Append("KHKArtikelVarianten.Mandant = KHKVariantenAuspraegungen.Mandant ");
                    sqlCommand.Append("WHERE KHKArtikelVarianten.Artikelnummer = @Artikelnummer AND KHKArtikelVarianten.Mandant = @Mandant");
                    // An option id of 0 means "all variants": the filter becomes NOT AuspraegungId
                    // = 0 and excludes only the article-level entry. Any other id selects just
                    // that one variant. Example: 0 over options 0, 11 and 12 lists 11 and 12.
                    if (auspraegungId == 0)
                    {
                        sqlCommand.Append(" AND NOT KHKArtikelVarianten.AuspraegungId = @AuspraegungId");
                    }
                    else
                    {
                        sqlCommand.Append(" AND KHKArtikelVarianten.AuspraegungId = @AuspraegungId");
                    }

                    // This sort sets the order in which labels appear in the comma-separated
                    // lists.
                    sqlCommand.Append(" ORDER BY KHKVariantenAuspraegungen.Sortierung1, KHKVariantenAuspraegungen.Sortierung2");
                }
                else
                {
                    // ISNULL falls back to the base label per column. The LEFT JOIN to the texts
                    // keeps variants that have no translation row in this language, so those
                    // variants show their base labels.
                    sqlCommand.Append("SELECT KHKArtikelVarianten.AuspraegungID as AuspraegungID, ISNULL(KHKVariantenAuspraegungenTexte.Auspraegung1, KHKVariantenAuspraegungen.Auspraegung1) as Auspraegung1, ISNULL(KHKVariantenAuspraegungenTexte.Auspraegung2, KHKVariantenAuspraegungen.Auspraegung2) as Auspraegung2 ");
                    sqlCommand.Append("FROM KHKArtikelVarianten (READUNCOMMITTED) ");
                    sqlCommand.Append("INNER JOIN KHKVariantenAuspraegungen (READUNCOMMITTED) ON ");
                    sqlCommand.Append("KHKArtikelVarianten.AuspraegungID = KHKVariantenAuspraegungen.AuspraegungID AND ");
                    sqlCommand.Append("KHKArtikelVarianten.Mandant = KHKVariantenAuspraegungen.Mandant ");
                    sqlCommand.Append("LEFT JOIN KHKVariantenAuspraegungenTexte (READUNCOMMITTED) ON ");
                    sqlCommand.Append("KHKArtikelVarianten.AuspraegungID = KHKVariantenAuspraegungenTexte.AuspraegungID AND ");
                    sqlCommand.Append("KHKArtikelVarianten.Mandant = KHKVariantenAuspraegungenTexte.Mandant AND ");
                    sqlCommand.Append("KHKVariantenAuspraegungenTexte.Sprache = @Sprache ");
                    sqlCommand.Append("WHERE KHKArtikelVarianten.Artikelnummer = @Artikelnummer AND KHKArtikelVarianten.Mandant = @Mandant");
                    // The option filter is the same as in the default-language branch, so both
                    // branches select the same set of variants.
                    if (auspraegungId == 0)
                    {
                        sqlCommand.Append(" AND NOT KHKArtikelVarianten.AuspraegungId = @AuspraegungId");
                    }
                    else
                    {
                        sqlCommand.Append(" AND KHKArtikelVarianten.AuspraegungId = @AuspraegungId");
                    }

                    sqlCommand.Append(" ORDER BY KHKVariantenAuspraegungen.Sortierung1, KHKVariantenAuspraegungen.Sortierung2");
                }

                // The command is created only after the SQL text has been put together, and it
                // uses the same shared connection.
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandText = sqlCommand.ToString();
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);
                    // @Sprache appears only in the translation SQL, so the parameter is bound only
                    // in that case.
                    if (sprache != this.ClientContext.PropertyManager.Plattform.DefaultLanguage)
                    {
                        dbCommand.AppendAnsiStringParameter("Sprache", 3, sprache);
                    }

                    // The rows are copied into a table and the reader is closed before the loop.
                    // As a result, no reader is still open on the connection while the per-row
                    // stock lookups run.
                    DataTable table;
                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        table = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader);
                    }

                    foreach (DataRow row in table.Rows)
                    {
                        // A separator is added only once a list is non-empty. An empty first label
                        // therefore adds no leading comma: labels "", "M" and "L" give "M, L".
                        if (variantenname1.Length > 0)
                        {
                            variantenname1.Append(", ");
                        }

                        if (variantenname2.Length > 0)
                        {
                            variantenname2.Append(", ");
                        }

                        variantenname1.Append(Converter.ToString(row["Auspraegung1"]));
                        variantenname2.Append(Converter.ToString(row["Auspraegung2"]));

                        // Verfuegbarkeit prüfen...
                        decimal verfuegbar = this.ClientContext.DataContext.Lookup<decimal>("Verfuegbar", "LBSysStock", $"Artikelnummer='{EscapeSqlLiteral(artikelnummer)}' AND AuspraegungID={row["AuspraegungID"]} AND Mandant={this.ClientContext.ClientId}", decimal.Zero);
                        // Stock comes from LBSysStock.Verfuegbar for the row's option, with zero
                        // as the default. A variant without a stock row therefore counts as
                        // unavailable. Example: red with 5 and blue with 0 give Auspraegung1 "red,
                        // blue" but Auspraegung1Verfuegbar "red".
                        if (verfuegbar > decimal.Zero)
                        {
                            if (varianten1.Length > 0)
                            {
                                varianten1.Append(", ");
                            }

                            if (varianten2.Length > 0)
                            {
                                varianten2.Append(", ");
                            }

                            varianten1.Append(Converter.ToString(row["Auspraegung1"]));
                            varianten2.Append(Converter.ToString(row["Auspraegung2"]));
                        }
                    }

                    // All four placeholders are always replaced. When no variants were found, they
                    // become empty strings.
                    value = Replace(value, "[VariantenBezeichnung" + sprache + ".Auspraegung1]", variantenname1.ToString());
                    value = Replace(value, "[VariantenBezeichnung" + sprache + ".Auspraegung2]", variantenname2.ToString());
                    value = Replace(value, "[VariantenBezeichnung" + sprache + ".Auspraegung1Verfuegbar]", varianten1.ToString());
                    value = Replace(value, "[VariantenBezeichnung" + sprache + ".Auspraegung2Verfuegbar]", varianten2.ToString());

                    // The table was filled outside a using block, so it is disposed here after the
                    // last read.
                    table.Dispose();
                    return value;
                }
            }
        }

        /// <summary>
        /// Ersetzt die Bezeichnungen der Auspraegungen aus den Varianten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die Auspraegungsid.</param>
        /// <param name="sprache">Die sprache.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenBezeichnungAuspraegung(string value, string artikelnummer, int auspraegungId, string sprache)
        {
            // The check is specific to the language, for example "[VariantenD.BezAuspraegung". It
            // does not overlap "[Varianten." because the language code or dot comes right after
            // "Varianten".
            if (value.IndexOf("[Varianten" + sprache + ".BezAuspraegung", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                // Both names start out empty. Placeholders are therefore emptied whenever no query
                // runs or no row is found.
                var bezAuspraegung1 = string.Empty;
                var bezAuspraegung2 = string.Empty;
                // The query runs only for a concrete option (id above 0) in the default language.
                // For option 0 or any other language, both placeholders are simply removed.
                if ((auspraegungId > 0) && sprache == this.ClientContext.PropertyManager.Plattform.DefaultLanguage)
                {
                    using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                    {
                        dbCommand.CommandType = CommandType.Text;
                        // The joins go from the variant to its article and from there to
                        // KHKVarianten, matched on the article's Variante. This yields the names
                        // of the two option dimensions.
                        dbCommand.CommandText = "SELECT KHKArtikelVarianten.AuspraegungId, KHKVarianten.BezAuspraegung1, KHKVarianten.BezAuspraegung2 " +
                                                "FROM KHKArtikelVarianten (READUNCOMMITTED) " +
                                                "INNER JOIN KHKArtikel (READUNCOMMITTED) ON KHKArtikelVarianten.Mandant = KHKArtikel.Mandant AND KHKArtikelVarianten.Artikelnummer = KHKArtikel.Artikelnummer " +
                                                "INNER JOIN KHKVarianten (READUNCOMMITTED) ON KHKArtikel.Mandant = KHKVarianten.Mandant AND KHKArtikel.Variante = KHKVarianten.Variante " +
                                                "WHERE KHKArtikelVarianten.Mandant = @Mandant AND KHKArtikelVarianten.Artikelnummer = @Artikelnummer AND KHKArtikelVarianten.AuspraegungId = @AuspraegungId";
                        dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                        dbCommand.AppendAnsiStringParameter("Artikelnummer", 31, artikelnummer);
                        dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                        using (DbDataReader dataReader = dbCommand.ExecuteReader())
                        {
                            if (dataReader.HasRows)
                            {
                                using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                                {
                                    // Only the first row is used. The option id in the select list
                                    // is not read.
                                    bezAuspraegung1 = Converter.ToString(dataTable.Rows[0]["BezAuspraegung1"]);
                                    bezAuspraegung2 = Converter.ToString(dataTable.Rows[0]["BezAuspraegung2"]);
                                }
                            }
                        }
                    }
                }

                // Both placeholders are replaced whether or not names were found.
                value = Replace(value, "[Varianten" + sprache + ".BezAuspraegung1]", bezAuspraegung1);
                value = Replace(value, "[Varianten" + sprache + ".BezAuspraegung2]", bezAuspraegung2);

                return value;
            }
        }

        /// <summary>
        /// Ersetzt die Eigenschaften der Auspraegungen aus den Varianten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="auspraegungId">Die Auspraegungsid.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenEigenschaften(string value, string artikelnummer, int auspraegungId)
        {
            // Only this one exact placeholder belongs to the family, so the check tests for the
            // full name instead of a prefix.
            if (value.IndexOf("[VariantenEigenschaft.VPMEenthVKME]", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                // Lookup<decimal?> returns null by default, and calling ToString on a null
                // Nullable gives "". An empty string therefore means "no variant value". A stored
                // 0 prints as "0" and does not trigger the fallback. Numbers are formatted in the
                // current culture.
                var verpackungsMengenEinheitVPVK = this.ClientContext.DataContext.Lookup<decimal?>("UmrechnungsfaktorVPVK", "LBSysArtikelVarianten (READUNCOMMITTED)", $"Mandant={this.ClientContext.ClientId} AND Artikelnummer='{EscapeSqlLiteral(artikelnummer)}' AND AuspraegungId={auspraegungId}", null).ToString();
                if (verpackungsMengenEinheitVPVK.Length == 0)
                {
                    // The fallback is the article's own UmrechnungsfaktorVPVK. If that is also
                    // missing, the placeholder becomes an empty string.
                    verpackungsMengenEinheitVPVK = this.ClientContext.DataContext.Lookup<decimal?>("UmrechnungsfaktorVPVK", "KHKArtikel (READUNCOMMITTED)", $"Mandant={this.ClientContext.ClientId} AND Artikelnummer='{EscapeSqlLiteral(artikelnummer)}'", null).ToString();
                }

                value = Replace(value, "[VariantenEigenschaft.VPMEenthVKME]", verpackungsMengenEinheitVPVK);

                return value;
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantendaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVarianten(string value, string artikelnummer)
        {
            if (value.IndexOf("[Varianten.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                // The article's Variante comes back as an empty string when the article is
                // unknown, and the later queries then search with that empty key.
                var variante = this.ClientContext.DataContext.LookupString("Variante", "KHKArtikel (READUNCOMMITTED)", $"Mandant={this.ClientContext.ClientId} AND Artikelnummer='{EscapeSqlLiteral(artikelnummer)}'", string.Empty);

                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // This query is used only for its column names. The values for each
                    // placeholder are fetched again through LookupString below.
                    dbCommand.CommandText = "SELECT * FROM KHKVarianten WHERE Mandant = @Mandant AND Variante = @Variante";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Variante", 10, variante);

                    DataTable table;
                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        table = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader);
                    }

                    // Only columns whose placeholder occurs, ignoring case, cause a lookup. Each
                    // hit runs its own query on KHKVarianten for that column.
                    foreach (DataColumn col in table.Columns)
                    {
                        if (value.IndexOf("[Varianten." + col.ColumnName + "]", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            // With no matching KHKVarianten row, LookupString returns its default
                            // of "", so the placeholder is emptied, not left in place.
                            value = Replace(value, "[Varianten." + col.ColumnName + "]", this.ClientContext.DataContext.LookupString(col.ColumnName, "KHKVarianten (READUNCOMMITTED)", $"Variante='{EscapeSqlLiteral(variante)}' AND Mandant={this.ClientContext.ClientId}", string.Empty));
                        }
                    }

                    // The table was created outside a using block and is disposed here once the
                    // column loop is done.
                    table.Dispose();

                    return value;
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantenbezeichnungsdaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenTexte(string value, string artikelnummer)
        {
            if (value.IndexOf("[VariantenTexte", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                // The Variante is looked up once and handed to the per-language overload, so the
                // repeated calls do not each query KHKArtikel.
                var variante = this.ClientContext.DataContext.LookupString("Variante", "KHKArtikel (READUNCOMMITTED)", $"Mandant={this.ClientContext.ClientId} AND Artikelnummer='{EscapeSqlLiteral(artikelnummer)}'", string.Empty);

                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // Every Typ-2 group is treated as a language, in sorted order. Unlike the
                    // other lookups this query has no client filter.
                    dbCommand.CommandText = "SELECT Gruppe FROM KHKGruppen WHERE Typ=2 ORDER BY Gruppe";

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            // Without any languages there is nothing to try, and the text is
                            // returned unchanged.
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataRow row in dataTable.Rows)
                            {
                                // The per-language overload checks its own prefix, so only
                                // languages that actually occur in the text cause a query.
                                value = this.ReplaceVariantenTexte(value, artikelnummer, variante, Converter.ToString(row["Gruppe"]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantenbezeichnungsdaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="artikelnummer">Die Artikelnummer.</param>
        /// <param name="variante">Die Variante.</param>
        /// <param name="sprache">Die Sprache.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenTexte(string value, string artikelnummer, string variante, string sprache)
        {
            // The prefix has no dot after the language. A code that is a leading part of another
            // code, such as D and DE, passes the check and runs a query, but the replacement below
            // uses the full name with a dot, so only exact matches change.
            if (value.IndexOf("[VariantenTexte" + sprache, 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // Texts are keyed by client, language and Variante. Only the first row is
                    // used.
                    dbCommand.CommandText = "SELECT * FROM KHKVariantenTexte (READUNCOMMITTED) WHERE Mandant = @Mandant AND Sprache = @Sprache AND Variante = @Variante";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Sprache", 3, sprache);
                    dbCommand.AppendAnsiStringParameter("Variante", 10, variante);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        using (DataTable table = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn col in table.Columns)
                            {
                                if (value.IndexOf("[VariantenTexte" + sprache + "." + col.ColumnName + "]", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                {
                                    // Matching placeholders are filled from the first row, or
                                    // emptied when the query returned no row. Placeholders for
                                    // columns the table lacks stay in the text.
                                    value = Replace(value, "[VariantenTexte" + sprache + "." + col.ColumnName + "]", table.Rows.Count > 0 ? Converter.ToString(table.Rows[0][col.ColumnName]) : string.Empty);
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantenauspraegungsdaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenAuspraegungen(string value, int auspraegungId)
        {
            // The option data is read only when a "[VariantenAuspraegungen." placeholder exists.
            // Its dot keeps it apart from the "[VariantenAuspraegungenTexte" family.
            if (value.IndexOf("[VariantenAuspraegungen.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // This table is keyed only by client and option id. No article number is
                    // needed.
                    dbCommand.CommandText = "SELECT * FROM KHKVariantenAuspraegungen (READUNCOMMITTED) WHERE Mandant = @Mandant AND AuspraegungId = @AuspraegungId";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        using (DataTable table = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn col in table.Columns)
                            {
                                if (value.IndexOf("[VariantenAuspraegungen." + col.ColumnName + "]", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                {
                                    // As with the variant texts, a missing row empties each
                                    // present placeholder, and other column names are not touched.
                                    value = Replace(value, "[VariantenAuspraegungen." + col.ColumnName + "]", table.Rows.Count > 0 ? Converter.ToString(table.Rows[0][col.ColumnName]) : string.Empty);
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantenauspraegungsdaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenAuspraegungenTexte(string value, int auspraegungId)
        {
            // This outer overload dispatches once for each language present in KHKGruppen Typ 2.
            if (value.IndexOf("[VariantenAuspraegungenTexte", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandText = "SELECT Gruppe FROM KHKGruppen (READUNCOMMITTED) WHERE Typ=2 ORDER BY Gruppe";

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataRow row in dataTable.Rows)
                            {
                                // Each language is handled by the three-argument overload, which
                                // skips languages absent from the text.
                                value = this.ReplaceVariantenAuspraegungenTexte(value, auspraegungId, Converter.ToString(row["Gruppe"]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Variantenauspraegungssdaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="auspraegungId">Die AuspraegungsId.</param>
        /// <param name="sprache">Die Sprache.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVariantenAuspraegungenTexte(string value, int auspraegungId, string sprache)
        {
            // Unlike the matching variant-text check, this prefix ends with the dot. Only
            // placeholders for exactly this language code pass.
            if (value.IndexOf("[VariantenAuspraegungenTexte" + sprache + ".", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // Keyed by client, language and option id, this gives the translated option
                    // labels for one language.
                    dbCommand.CommandText = "SELECT * FROM KHKVariantenAuspraegungenTexte (READUNCOMMITTED) WHERE Mandant = @Mandant AND Sprache = @Sprache AND AuspraegungId = @AuspraegungId";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendAnsiStringParameter("Sprache", 3, sprache);
                    dbCommand.AppendInt32Parameter("AuspraegungId", auspraegungId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn col in dataTable.Columns)
                            {
                                if (value.IndexOf("[VariantenAuspraegungenTexte" + sprache + "." + col.ColumnName + "]", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                {
                                    // The first row fills each placeholder that occurs. When no
                                    // row exists, the placeholder becomes an empty string.
                                    value = Replace(value, "[VariantenAuspraegungenTexte" + sprache + "." + col.ColumnName + "]", dataTable.Rows.Count > 0 ? Converter.ToString(dataTable.Rows[0][col.ColumnName]) : string.Empty);
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Ebay-Artikeldaten zu
        /// OfficeLine-ItemId anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="ebayItemId">Die Ebay-ItemId.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceEbayItems(string value, int ebayItemId)
        {
            // This prefix starts with a lowercase "ebay". The case-insensitive check accepts other
            // spellings, but only the exact "[ebayItems." form is replaced below.
            if (value.IndexOf("[ebayItems.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // The item is keyed by client and the numeric ItemID.
                    dbCommand.CommandText = "SELECT * FROM LBebayItems (READUNCOMMITTED) WHERE Mandant = @Mandant AND ItemID = @ItemID";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendInt32Parameter("ItemID", ebayItemId);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        if (!dataReader.HasRows)
                        {
                            // An unknown ItemID leaves all [ebayItems.*] placeholders in the text.
                            return value;
                        }

                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn spalte in dataTable.Columns)
                            {
                                // Every column of the item row is replaced, in the same way as the
                                // article method.
                                value = Replace(value, "[ebayItems." + spalte.ColumnName + "]", Converter.ToString(dataTable.Rows[0][spalte.ColumnName]));
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Versandklassendaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="versandklasse">Die Versandklasse.</param>
        /// <returns>Der ersetzte String.</returns>
        public string ReplaceVersandklassen(string value, int versandklasse)
        {
            // The general shipping-class data shares its prefix with
            // ReplaceVersandklassenZuordnung, so both methods react to any "[Versandklassen."
            // text.
            if (value.IndexOf("[Versandklassen.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    // The class row is keyed by client and the numeric Versandklasse.
                    dbCommand.CommandText = "SELECT * FROM LBVersandklassen (READUNCOMMITTED) WHERE Mandant = @Mandant AND Versandklasse = @Versandklasse";
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendInt32Parameter("Versandklasse", versandklasse);

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        using (DataTable dataTable = jalteza.Common.Converter.DbDataReaderToDataTable(dataReader))
                        {
                            foreach (DataColumn col in dataTable.Columns)
                            {
                                if (value.IndexOf("[Versandklassen." + col.ColumnName + "]", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                {
                                    // Column placeholders that occur are filled from the first
                                    // row, or emptied if the class does not exist. Keys that match
                                    // no column, such as the price keys of the other method, are
                                    // left alone.
                                    value = Replace(value, "[Versandklassen." + col.ColumnName + "]", dataTable.Rows.Count > 0 ? Converter.ToString(dataTable.Rows[0][col.ColumnName]) : string.Empty);
                                }
                            }

                            return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ersetzt allgemeine Versandklassendaten anhand eines String.
        /// </summary>
        /// <param name="value">Der String, in dem ersetzt werden soll.</param>
        /// <param name="versandklasse">Die Versandklasse.</param>
        /// <param name="kundengruppe">Die Kundengruppe.</param>
        /// <returns>Der ersetzte String.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
        public string ReplaceVersandklassenZuordnung(string value, int versandklasse, string kundengruppe)
        {
            // The pre-check is the same prefix as in ReplaceVersandklassen, so this query runs for
            // any [Versandklassen.*] placeholder, including plain column ones.
            if (value.IndexOf("[Versandklassen.", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                return value;
            }

            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                var sqlCommand = new StringBuilder();
                // Only the rows with AbMenge = 0 are read, so each combination of country, WKz and
                // Zahlungskond gives one price.
                sqlCommand.Append("SELECT * FROM LBVersandklassenZuordnung (READUNCOMMITTED) WHERE Mandant = @Mandant AND Versandklasse = @Versandklasse AND AbMenge = 0");
                // The text "NULL", in any case, selects the rows with no customer group, using IS
                // NULL. A null kundengruppe throws here once the pre-check has passed.
                if (kundengruppe.ToUpperInvariant() == "NULL")
                {
                    sqlCommand.Append(" AND Kundengruppe IS NULL");
                }
                else
                {
                    sqlCommand.Append(" AND Kundengruppe = @Kundengruppe");
                }

                using (DbCommand dbCommand = this.ClientContext.DbConnection.CreateCommand())
                {
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandText = sqlCommand.ToString();
                    dbCommand.AppendInt16Parameter("Mandant", this.ClientContext.ClientId);
                    dbCommand.AppendInt32Parameter("Versandklasse", versandklasse);
                    // @Kundengruppe is bound only when the SQL refers to it.
                    if (kundengruppe.ToUpperInvariant() != "NULL")
                    {
                        dbCommand.AppendAnsiStringParameter("Kundengruppe", 10, kundengruppe);
                    }

                    using (DbDataReader dataReader = dbCommand.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // An empty Land becomes "*", so rows without a country fill keys such
                            // as "[Versandklassen.*EUR...]".
                            var land = Converter.ToString(dataReader["Land"]);
                            if (land == string.Empty)
                            {
                                land = "*";
                            }

                            // An empty Zahlungskond is also written as "*" in the key.
                            var zahlungskond = Converter.ToString(dataReader["Zahlungskond"]);
                            if (zahlungskond == string.Empty)
                            {
                                zahlungskond = "*";
                            }

                            // The key is Land + WKz + Zahlungskond + "Preis". Example: Land "",
                            // WKz "EUR", Zahlungskond "" and Preis 4.9 turn
                            // "[Versandklassen.*EUR*Preis]" into "4.90", with two decimals in the
                            // current culture.
                            value = Replace(value, "[Versandklassen." + land + Converter.ToString(dataReader["WKz"]) + zahlungskond + "Preis]", Converter.ToDouble(dataReader["Preis"]).ToString("#0.00"));
                            // The same key with the suffix "Zusatz" takes Zusatzkosten, formatted
                            // the same way.
                            value = Replace(value, "[Versandklassen." + land + Converter.ToString(dataReader["WKz"]) + zahlungskond + "Zusatz]", Converter.ToDouble(dataReader["Zusatzkosten"]).ToString("#0.00"));
                        }
                    }

                    // Fallbacks
                    value = Replace(value, "[Versandklassen.DEEURVorausPreis]", string.Empty);
                    // These fixed keys run after the loop. Any of them that no row filled is
                    // removed instead of staying visible. Keys already replaced are no longer in
                    // the text, so they are unaffected, while other unfilled keys of the loop's
                    // form remain.
                    value = Replace(value, "[Versandklassen.DEEURVorausZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.DEEURVorausUnvPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.DEEURVorausUnvZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.DEEURNNPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.DEEURNNZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURVorausPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURVorausZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURVorausUnvPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURVorausUnvZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURNNPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.ITEURNNZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.EURVorausPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.EURVorausZusatz]", string.Empty);
                    value = Replace(value, "[Versandklassen.EURVorausUnvPreis]", string.Empty);
                    value = Replace(value, "[Versandklassen.EURVorausUnvZusatz]", string.Empty);

                    // The text is returned after every row and every fixed key has been applied.
                    return value;
                }
            }
        }

        /// <summary>
        /// Ersetzt einkommende String.
        /// </summary>
        /// <param name="expression">Die Expression.</param>
        /// <param name="find">Der Platzhalter.</param>
        /// <param name="replacement">Der neue Wert.</param>
        /// <returns>Der ersetzte String.</returns>
        private static string Replace(string expression, string find, string replacement)
        {
            // string.Replace is ordinal and case-sensitive and replaces every occurrence, scanning
            // left to right. Example: "[A.x]-[A.x]" with "1" gives "1-1". A null replacement
            // removes the match, and a null expression throws.
            return expression.Replace(find, replacement);
        }

        /// <summary>
        /// Maskiert einfache Hochkommas für die Verwendung in SQL-Literalen.
        /// </summary>
        /// <param name="value">Der Wert.</param>
        /// <returns>Der maskierte Wert.</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Single quotes are doubled for the literal filters built for LookupString and Lookup,
            // so O'Neil becomes O''Neil. A null value returns null. No other characters are
            // changed.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Ersetzt die einkommenden Bilder in einem String.
        /// </summary>
        /// <param name="value">Der String.</param>
        /// <param name="itemNumber">Die Artikelnummer.</param>
        /// <param name="variationId">Die Variationssid.</param>
        /// <returns>Der neue String.</returns>
        public string ReplaceBilderUrls(string value, string itemNumber, int variationId)
        {
            // Alle Bilderplatzhalter im Text finden.
            foreach (Match match in Regex.Matches(value, @"(\[ArtikelOnlinebezeichnung[A-Za-z]{1,10}.Bild(\d|1\d|2[01234])Url\])", RegexOptions.IgnoreCase))
            {
                // The pattern allows image numbers 0 to 24; 1 to 24 have a configured path. Image
                // 0 leaves the server path empty and uses the stored value as it is.
                short bildNummer;
                // Bildnummer aus dem Platzhalter herausziehen.
                if (short.TryParse(Regex.Match(match.Value, @"(\d+)").Value, out bildNummer))
                {
                    // Pfad aus den Einstellungen holen
                    var serverPfad = string.Empty;
                    // Bildpfad aus dem Platzhalter holen, Url im Namen weglassen da es sonst ein Enderlooping auslöst.
                    var bild = this.ReplaceArtikelOnlinebezeichnung(match.Value.Replace("Url", ""), itemNumber, variationId);
                    // Bild prüfen, wenn nicht die URL im Platzhalter vorhanden ist dann den Teil anhaengen.
                    if (!bild.StartsWith("http://") && !bild.StartsWith("https://"))
                    {
                        switch (bildNummer)
                        {
                            // Each case n reads the platform setting Bild{n}Link as the server
                            // path. Image 0 has no case, so its path stays empty.
                            case 1:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild1Link;
                                break;
                            case 2:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild2Link;
                                break;
                            case 3:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild3Link;
                                break;
                            case 4:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild4Link;
                                break;
                            case 5:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild5Link;
                                break;
                            case 6:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild6Link;
                                break;
                            case 7:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild7Link;
                                break;
                            case 8:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild8Link;
                                break;
                            case 9:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild9Link;
                                break;
                            case 10:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild10Link;
                                break;
                            case 11:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild11Link;
                                break;
                            case 12:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild12Link;
                                break;
                            case 13:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild13Link;
                                break;
                            case 14:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild14Link;
                                break;
                            case 15:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild15Link;
                                break;
                            case 16:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild16Link;
                                break;
                            case 17:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild17Link;
                                break;
                            case 18:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild18Link;
                                break;
                            case 19:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild19Link;
                                break;
                            case 20:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild20Link;
                                break;
                            case 21:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild21Link;
                                break;
                            case 22:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild22Link;
                                break;
                            case 23:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild23Link;
                                break;
                            // Case 24 is the highest number the pattern accepts, so every parsed
                            // number is either listed here or is 0.
                            case 24:
                                serverPfad = ClientContext.PropertyManager.Plattform.Bild24Link;
                                break;
                        }
                    }
                    value = value.Replace(match.Value, string.IsNullOrEmpty(bild) ? string.Empty : serverPfad + bild);
                }
            }
            // A text with no image placeholder is returned unchanged without any database access.
            // Otherwise each matched placeholder has cost one ReplaceArtikelOnlinebezeichnung
            // call.
            return value;
        }
    }
}
