/*
 * Supplies the SQL Server text behind the AccountingRepository base class, which receives the
 * client context and database utilities through the constructor. Each override returns a fixed
 * query or command string with named parameters such as @ClientId and @AccountNumber, so the
 * values must be bound by whatever runs the text. The queries look up an account's taxation, type
 * and currency, tax settings by tax code, tax suggestions, and a booking session id; one command
 * inserts a booking session.
 */
using System;
using System.Data.SqlClient;

using jalteza.Common.DataAccess;
using jalteza.OfficeLine.Shared.Classes;
using Sagede.Shared.Core.Data;
using jalteza.OfficeLine.Data.Entities;

namespace jalteza.OfficeLine.Common.Data.Sql
{
    class SqlAccountingRepository : AccountingRepository
    {
        public SqlAccountingRepository(
            IOfficeLineClientContext clientContext,
            jalteza.Common.DataAccess.IDatabaseUtilities databaseUtilities)
            : base(clientContext, databaseUtilities)
        {
        }

        /// <summary>
        /// The insert command builds its target from this property, but the session id query names
        /// the same table literally, so a rename has to change both.
        /// </summary>
        protected override string BookingSessionTable
        {
            get { return "KHKBuchungserfassungSitzungen"; }
        }

        protected override string GetAccountTaxiationQuery()
        {
            return "SELECT Besteuerung FROM KHKKontokorrent WHERE Mandant=@ClientId AND Kto=@AccountNumber";
        }

        protected override string GetAccountTypeQuery()
        {
            return "SELECT KtoArt FROM KHKKontokorrent WHERE Mandant=@ClientId AND Kto=@AccountNumber";
        }

        protected override string GetBookingSessionIdQuery()
        {
            // READUNCOMMITTED reads without shared locks and can return rows not yet committed;
            // Typ is fixed to 0 here.
            return "SELECT Sitzung FROM KHKBuchungserfassungSitzungen WITH(READUNCOMMITTED) WHERE Mandant=@ClientId " +
                "AND Typ=0 AND Periode=@Period AND Benutzer=@UserName AND Bezeichnung=@Description";
        }

        protected override string GetCreateBookingSessionIdCommand()
        {
            // The column list and the VALUES list pair up by position, so adding or reordering a
            // column means changing both lists the same way.
            return " INSERT INTO " + BookingSessionTable + "(Sitzung, Mandant, Typ, Periode, Benutzer, Bezeichnung, Buchungsdatum, Belegnummer, Journal, Dialog, Datum) VALUES " +
            "(@SessionId, @ClientId, @Type, @Period, @UserName, @Description, @BookingDate, @DocumentNumber, @Journal, @Dialog, @Date)";
        }

        protected override string GetTaxiationTypeQuery()
        {
            return "SELECT Steuerberechnung FROM KHKSteuertabelle WHERE Steuercode=@TaxiationCode";
        }

        protected override string GetTaxRateQuery()
        {
            return "SELECT Steuersatz FROM KHKSteuertabelle WHERE Steuercode=@TaxiationCode";
        }

        protected override string GetTaxSuggestQuery()
        {
            // Both account sides are fixed to the literal 'S'; only the debit and credit types are
            // parameters.
            return "SELECT Steuervorschlag FROM KHKBuchungsmatrix WHERE SollKto='S' AND SollArt=@DebitType AND " +
                "HabenKto='S' AND HabenArt=@CreditType";
        }

        protected override string GetAccountCurrencyQuery()
        {
            // ISNULL turns a missing currency into an empty string, and only rows with Aktiv equal
            // to -1 match.
            return "SELECT ISNULL(WKz,'') FROM KHKSachkonten WITH(READUNCOMMITTED) WHERE SaKto=@AccountNumber AND " +
                "Mandant=@ClientId AND Aktiv=-1";
        }
    }
}
