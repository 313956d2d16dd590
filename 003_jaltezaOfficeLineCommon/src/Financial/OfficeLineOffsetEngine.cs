/*
 * Books an offsetting entry that clears open items against each other through the Office Line
 * Verrechnung engine. TryOffset chooses the document date and period, falling back to the initial
 * booking date when the document date has no period or its period is locked. It books on the later
 * of the two dates, adds each position as a customer open item and calls Update. A failed Update
 * returns the client's application-state summary as the error. An exception is logged to the event
 * log and replaced by a generic message, so callers only ever get a bool and a text.
 */
using System;
using System.Collections.Generic;
using jalteza.OfficeLine.Common.Properties;
using Sagede.OfficeLine.Rewe.Buchungsautomat;
using Sagede.OfficeLine.Shared;
using Mandant = Sagede.OfficeLine.Engine.Mandant;

namespace jalteza.OfficeLine.Common.Financial
{
    internal class OfficeLineOffsetEngine : IOffsetEngine
    {
        private const short CustomerAccountType = 1;

        private readonly IOfficeLineClientContext _clientContext;

        public OfficeLineOffsetEngine(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        private Mandant Client => _clientContext.Client;

        public bool TryOffset(DateTime initBookingDate, DateTime documentDate, short journal, string documentNumber, string bookingMemo, int addressId, IReadOnlyCollection<OffsetPosition> positions, out string error)
        {
            try
            {
                // A document date that lies in no defined period is replaced by the initial
                // booking date before the period lookup.
                if (!Client.PeriodenManager.Perioden.PeriodeExist(documentDate))
                {
                    documentDate = initBookingDate;
                }

                // GetPeriod may replace documentDate as well, which is why it takes it by ref and
                // runs before the booking date is derived.
                var period = GetPeriod(initBookingDate, ref documentDate);
                // The booking date is never earlier than the document date: with an initial date
                // on the 5th and a document date on the 9th, the booking uses the 9th.
                var bookingDate = GetMaxDate(initBookingDate, documentDate);
                var offsetEngine = CreateAndInitializeOffsetEngine(bookingDate, documentDate, documentNumber, bookingMemo);

                foreach (var position in positions)
                {
                    AddPosition(offsetEngine, position.AccountId, position.OpenItemNumber, position.Amount);
                }

                if (offsetEngine.Update(addressId, period.Value, journal, true))
                {
                    error = null;
                    return true;
                }

                error = Client.ApplicationStateInfo.GetDescriptionSummary();
                return false;
            }
            catch (Exception exc)
            {
                _clientContext.EventLog.LogError(Resources.OfficeLineOffsetEngine_EventlogSource, documentNumber, exc);
                error = Resources.OfficeLineOffsetEngine_UnexpectedError;
                return false;
            }
        }

        private PeriodenWert GetPeriod(DateTime initBookingDate, ref DateTime documentDate)
        {
            var period = Client.PeriodenManager.Perioden.Date2Periode(documentDate);

            // Only one fallback is tried; if the period of the initial booking date is locked too,
            // it is still returned.
            if (Client.PeriodenManager.Perioden.IsPeriodeLocked(period))
            {
                documentDate = initBookingDate;
                period = Client.PeriodenManager.Perioden.Date2Periode(documentDate);
            }

            return period;
        }

        private Verrechnung CreateAndInitializeOffsetEngine(DateTime bookingDate, DateTime documentDate, string documentNumber, string bookingMemo)
        {
            var offsetEngine = new Verrechnung(Client);
            offsetEngine.AddNew();

            offsetEngine.BuchungsDatum = bookingDate;
            offsetEngine.BelegDatum = documentDate;
            offsetEngine.BelegNummer = documentNumber ?? string.Empty;
            offsetEngine.BuchungsMemo = bookingMemo ?? string.Empty;

            return offsetEngine;
        }

        private static void AddPosition(Verrechnung offsetEngine, string accountId, string openItemNumber, decimal amount)
        {
            var position = offsetEngine.OPPositionen.Add();
            position.KontokorrentNummer = accountId;
            // Every position is given account type 1; no other account type is set anywhere in
            // this class.
            position.KontoTyp = CustomerAccountType;
            position.OPNummer = openItemNumber;
            position.Betrag = amount;
        }

        private static DateTime GetMaxDate(DateTime firstDate, DateTime secondDate)
        {
            return DateTime.Compare(firstDate, secondDate) > 0
                ? firstDate
                : secondDate;
        }
    }
}
