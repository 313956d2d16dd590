using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using Sagede.Core.MultiUser;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Rewe.Buchungsautomat;
using Sagede.OfficeLine.Shared;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Entities;
using Sagede.OfficeLine.Wawi;
using Sagede.OfficeLine.Wawi.Tools;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.BelegBasic;
using jalteza.OfficeLine.Common.Documents;
using jalteza.OfficeLine.Common.Properties;
using jalteza.OfficeLine.Common.Tasks;
using jalteza.Common;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using BelegEngine = Sagede.OfficeLine.Wawi.BelegEngine;

namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Enthält Common Methods, die mit Belegen zu tun haben.
	/// </summary>
	[ComVisible(false)]
	public class DocumentLibrary
	{
		#region Task attributes

		private const string CommonMethodToken = "jalteza.OfficeLine.Common";
		private const string EventlogSource = "DocumentLibrary";
		
		#endregion

		#region Private fields

		private readonly IOfficeLineClientContext _clientContext;

		#endregion

		#region Semaphore

		private const string CalculatePrepaymentSemaphoreName = "CalculatePrepayment";
		
		#endregion

		#region Constructors

		/// <summary>
		/// Initialisiert eine neue Instanz der <c>DocumentLibrary</c>-Klasse.
		/// </summary>
		/// <param name="clientContext">Der OfficeLine-Mandantenkontext mit Informationen zum Zielmandanten.</param>
		public DocumentLibrary(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}
		
		#endregion

		#region CalculatePrepayment

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// die Flags, die angeben, ob eine Vorauszahlung bezahlt, zu wenig oder zu viel bezahlt ist.
		/// Liefert die Common Method <code>BeforeCalculation</code> ein Ergebnis, wird die Berechnung übersprungen.
		/// </summary>
		/// <returns>Der Wert des Parameters <code>Result</code> der Common Method, falls gesetzt; sonst <code>CommandExecutionStatus.Success</code>
		/// oder <code>CommandExecutionStatus.Error</code>, wenn eine der Berechnungen fehlgeschlagen ist.</returns>
		public CommandExecutionStatus CalculatePrepayment()
		{
			var beforeCalculatePrepaymentCommonMethodResult = ExecuteBeforeCalculatePrepaymentCommonMethod();
			if (beforeCalculatePrepaymentCommonMethodResult.HasValue) 
			{
				_clientContext.EventLog.LogDebug(CalculatePrepaymentSemaphoreName, "Durch CommonMethod übersprungen.");
				return beforeCalculatePrepaymentCommonMethodResult.Value;	
			}

			// All three updates always run, even after one fails, and any single failure makes the
			// overall result Error. The order matters when flags overlap, because the later
			// overpaid update overwrites values the earlier ones set.
			var result = CommandExecutionStatus.Success;
			if (UpdatePaidPrepayments() != CommandExecutionStatus.Success) { result = CommandExecutionStatus.Error; }
			if (UpdateUnderpaidPrepayments() != CommandExecutionStatus.Success) { result = CommandExecutionStatus.Error; }
			if (UpdateOverpaidPrepayments() != CommandExecutionStatus.Success) { result = CommandExecutionStatus.Error; }

			return result;
		}

		/// <summary>
		/// Returns null both when the common method fails and when it leaves Result unset, so a
		/// failing hook never skips the calculation.
		/// </summary>
		private CommandExecutionStatus? ExecuteBeforeCalculatePrepaymentCommonMethod()
		{
			var para = new ParameterBag();
			para.ObjectValues["Result"] = null;
			string exceptionMessage = null;

			if (!CommonMethodsHandler.ExecuteCommonMethod(CommonMethodToken, "BeforeCalculation", CalculatePrepaymentSemaphoreName, _clientContext, ref para, ref exceptionMessage))
			{
				_clientContext.EventLog.LogError("Aufruf CommonMethod", "Token: " + CommonMethodToken + ", Method: BeforeCalculation, Property: CalculatePrepayment" + Environment.NewLine + exceptionMessage);
				return null;
			}

			if (para.ExistParameter("Result"))
			{
				// The hook must put a CommandExecutionStatus or null into Result; any other type
				// makes this cast throw.
				return (CommandExecutionStatus?)para.ObjectValues["Result"];
			}
			return null;
		}
		
		#endregion
		
		#region WithSettledPrepayment

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// das Flag, das angibt, ob eine Vorauszahlung bezahlt ist.
		/// </summary>
		/// <returns>Der Rückgabewert von <code>UpdatePaidPrepayments</code>.</returns>
		public CommandExecutionStatus UpdateSettledPrepayments()
		{
			return UpdatePaidPrepayments();
		}

		#endregion

		#region WithQuestionablePrepayment

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// das Flag, das angibt, ob eine Vorauszahlung zu wenig bezahlt ist.
		/// </summary>
		/// <returns>Der Rückgabewert von <code>UpdateUnderpaidPrepayments</code>.</returns>
		public CommandExecutionStatus UpdateQuestionablePrepayments()
		{
			return UpdateUnderpaidPrepayments();
		}

		#endregion

		#region UpdatePaidPrepayments

		/// <summary>
		/// Konvertiert die angegebenen Zahlungsbedingungen in eine kommagetrennte Liste
		/// von SQL-Zeichenketten für eine <c> IN </c> Klausel.
		/// </summary>
		/// <param name="prepaidPaymentConditions">Die zu konvertierenden Zahlungsbedingungen.</param>
		/// <returns>Die Liste der Zahlungsbedingungen als SQL Klausel.</returns>
		private string GetPrepaidPaymentConditionsSqlString(IEnumerable<string> prepaidPaymentConditions)
		{
			// Each condition is wrapped in quotes with embedded quotes doubled, and null becomes
			// ''. The callers only get here after checking that the list is non-empty; an empty
			// list would produce "IN ()", which is invalid SQL.
			var paymentConditionSqlStrings = prepaidPaymentConditions.ToList().Select(s => "'" + (s ?? string.Empty).Replace("'", "''") + "'");
			return string.Join(",", paymentConditionSqlStrings).Trim(',');
		}

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// das Flag, das angibt, ob eine Vorauszahlung bezahlt ist.
		/// </summary>
		/// <returns><code>CommandExecutionStatus.Success</code> oder <code>CommandExecutionStatus.Error</code> bei einem Fehler.</returns>
		public CommandExecutionStatus UpdatePaidPrepayments() 
		{
			try
			{
				var prepaidPaymentConditions = _clientContext.PropertyManager.Plattform.PrepaidPaymentConditions;
				var underpaymentTolerance = _clientContext.PropertyManager.Plattform.UnderpaymentTolerance;
				var overpaymentTolerance = _clientContext.PropertyManager.Plattform.OverpaymentTolerance;

				if (prepaidPaymentConditions == null || !prepaidPaymentConditions.Any())
				{
					// Ohne Zahlungsbedingung kann es keine Vorauszahlungen geben
					return CommandExecutionStatus.Success;
				}

				var isPaymentDifferenceAdditionTaxFree = IsPaymentDifferenceAdditionTaxFree();

				// All three flag updates share one exclusive semaphore name, so concurrent runs
				// for the same task and database are serialised.
				if (!ExecuteWithSemaphore(CalculatePrepaymentSemaphoreName, delegate
				{
					using (new OpenConnectionContainer(_clientContext.DbConnection))
					using (var sqlCommand = _clientContext.DbConnection.CreateCommand())
					{
						sqlCommand.CommandType = CommandType.Text;
						// Marks an order as paid (1) when its open item has payments but no
						// invoice, discount, commission or write-off, and the payment lies within
						// the tolerance band around the prepayment amount. Example with the
						// tolerance applied: amount 100, underpayment tolerance 2, overpayment
						// tolerance 3; any payment from 98 to 103 counts as paid.
						sqlCommand.CommandText = @"
UPDATE KHKVKBelege SET
    USER_Bezahlt = 1
FROM KHKVKVorgaenge WITH (READUNCOMMITTED)
INNER JOIN dbo.KHKVKBelegeVorgaenge WITH (READUNCOMMITTED)
	ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant
	AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID
JOIN KHKVKBelege WITH (READUNCOMMITTED)
	ON KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID
	AND KHKVKBelege.Mandant = KHKVKVorgaenge.Mandant
INNER JOIN KHKOpHauptsatz WITH(ReadUncommitted)
    ON  KHKOpHauptsatz.Mandant = KHKVKBelege.Mandant
    AND KHKOpHauptsatz.KtoKo = KHKVKBelege.Rechnungsempfaenger
    AND KHKOpHauptsatz.Wkz = KHKVKBelege.Wkz
    AND KHKOpHauptsatz.OpNr = KHKVKBelege.USER_BelegjahrBelegnummer
    AND KHKOpHauptsatz.KtoArt = 'D'
    AND KHKOpHauptsatz.SRechnung = 0
    AND KHKOpHauptsatz.IstAusgebucht = 0
    AND KHKOpHauptsatz.SSkonto = 0
    AND KHKOpHauptsatz.SProvision = 0
    AND KHKOpHauptsatz.SZahlung > 0
INNER JOIN (
    SELECT Mandant, BelID, SUM(Betrag) AS Betrag
    FROM KHKVKBelegeZKD WITH(ReadUncommitted)
    WHERE Zahlungskond IN (" + GetPrepaidPaymentConditionsSqlString(prepaidPaymentConditions) + ")" +
	@"
    GROUP BY Mandant, BelID
) AS KHKVKBelegeZKD
    ON  KHKVKBelegeZKD.Mandant = KHKVKBelege.Mandant
    AND KHKVKBelegeZKD.BelID = KHKVKBelege.BelID
    AND " + GetOverpaymentComparisionAmount(isPaymentDifferenceAdditionTaxFree) + @" >= KHKOpHauptsatz.sZahlung
    AND " + GetUnderpaymentComparisionAmount(isPaymentDifferenceAdditionTaxFree) + @" <= KHKOpHauptsatz.sZahlung
 WHERE  KHKVKVorgaenge.Mandant = @Mandant 
    AND KHKVKVorgaenge.GGErfuellt = 0 
    AND KHKVKBelege.SaveStatus = 2
    AND (
            KHKVKBelege.USER_Bezahlt <> 1
        OR  KHKVKBelege.USER_Bezahlt IS NULL
    )
;";
						sqlCommand.AppendInt16Parameter("Mandant", _clientContext.ClientId);
						sqlCommand.AppendCurrencyParameter("ToleranzUnterzahlung", underpaymentTolerance);
						sqlCommand.AppendCurrencyParameter("ToleranzUeberzahlung", overpaymentTolerance);
						// This second statement runs in the same batch and also sets 1 when the
						// prepayment conditions sum to zero on at least one row, or the gross
						// amount is zero or negative. Such orders have no payment to match, so no
						// open item is required for them.
						sqlCommand.CommandText += 
	@"
UPDATE KHKVKBelege SET
    USER_Bezahlt = 1
FROM KHKVKVorgaenge WITH (READUNCOMMITTED)
INNER JOIN dbo.KHKVKBelegeVorgaenge WITH (READUNCOMMITTED)
	ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant
	AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID
JOIN KHKVKBelege WITH (READUNCOMMITTED)
	ON KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID
	AND KHKVKBelege.Mandant = KHKVKVorgaenge.Mandant
INNER JOIN (
    SELECT Mandant, BelID, SUM(Betrag) AS Betrag, COUNT(0) AS Anzahl
    FROM KHKVKBelegeZKD WITH(ReadUncommitted)
    WHERE Zahlungskond IN (" + GetPrepaidPaymentConditionsSqlString(prepaidPaymentConditions) + ")" +
	@"
    GROUP BY BelID, Mandant
) AS KHKVKBelegeZKD
    ON  KHKVKBelegeZKD.BelID = KHKVKBelege.BelID
    AND KHKVKBelegeZKD.Mandant = KHKVKBelege.Mandant
WHERE   KHKVKVorgaenge.Mandant = @Mandant 
    AND KHKVKVorgaenge.GGErfuellt = 0 
    AND KHKVKBelege.SaveStatus = 2
    AND (
            KHKVKBelege.USER_Bezahlt <> 1
        OR  KHKVKBelege.USER_Bezahlt IS NULL
    )
    AND (
            (
                KHKVKBelegeZKD.Betrag = 0
            AND KHKVKBelegeZKD.Anzahl > 0
        )
        OR  KHKVKBelege.Bruttobetrag <= 0
    )
";
						// Both UPDATE statements and their parameters go out in a single call.
						// @ToleranzUnterzahlung and @ToleranzUeberzahlung must stay defined here,
						// because both comparison expressions in the first statement refer to
						// them.
						sqlCommand.ExecuteNonQuery();
					}
				}))
				{
					return CommandExecutionStatus.Error;
				}

			}
			catch (Exception ex)
			{
				LogError("UpdatePaidPrepayments", ex.Message);
				return CommandExecutionStatus.Error;
			}

			return CommandExecutionStatus.Success;
		}
		
		#endregion

		#region UpdateUnderpaidPrepayments

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// das Flag, das angibt, ob eine Vorauszahlung zu wenig bezahlt ist.
		/// </summary>
		/// <returns><code>CommandExecutionStatus.Success</code> oder <code>CommandExecutionStatus.Error</code> bei einem Fehler.</returns>
		public CommandExecutionStatus UpdateUnderpaidPrepayments()
		{
			try
			{
				var prepaidPaymentConditions = _clientContext.PropertyManager.Plattform.PrepaidPaymentConditions;
				var underpaymentTolerance = _clientContext.PropertyManager.Plattform.UnderpaymentTolerance;

				if (prepaidPaymentConditions == null || !prepaidPaymentConditions.Any())
				{
					// Ohne Zahlungsbedingung kann es keine Vorauszahlungen geben
					return CommandExecutionStatus.Success;
				}

				var isPaymentDifferenceAdditionTaxFree = IsPaymentDifferenceAdditionTaxFree();

				if (!ExecuteWithSemaphore(CalculatePrepaymentSemaphoreName, delegate
				{
					using (new OpenConnectionContainer(_clientContext.DbConnection))
					using (var sqlCommand = _clientContext.DbConnection.CreateCommand())
					{
						sqlCommand.CommandType = CommandType.Text;
						// Sets 2 (underpaid) when the payment is below the amount minus the
						// underpayment tolerance. This band starts exactly where the paid band of
						// UpdatePaidPrepayments ends, so the two never overlap.
						sqlCommand.CommandText = 
@"
UPDATE KHKVKBelege SET
    USER_Bezahlt = 2
FROM KHKVKVorgaenge WITH (READUNCOMMITTED)
INNER JOIN dbo.KHKVKBelegeVorgaenge WITH (READUNCOMMITTED)
	ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant
	AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID
JOIN KHKVKBelege WITH (READUNCOMMITTED)
	ON KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID
	AND KHKVKBelege.Mandant = KHKVKVorgaenge.Mandant
INNER JOIN KHKOpHauptsatz WITH(ReadUncommitted)
    ON  KHKOpHauptsatz.Mandant = KHKVKBelege.Mandant
    AND KHKOpHauptsatz.KtoKo = KHKVKBelege.Rechnungsempfaenger
    AND KHKOpHauptsatz.Wkz = KHKVKBelege.Wkz
    AND KHKOpHauptsatz.OpNr = KHKVKBelege.USER_BelegjahrBelegnummer
    AND KHKOpHauptsatz.KtoArt = 'D'
    AND KHKOpHauptsatz.SRechnung = 0
    AND KHKOpHauptsatz.IstAusgebucht = 0
    AND KHKOpHauptsatz.SSkonto = 0
    AND KHKOpHauptsatz.SProvision = 0
    AND KHKOpHauptsatz.SZahlung > 0
INNER JOIN (
    SELECT Mandant, BelID, SUM(Betrag) AS Betrag
    FROM KHKVKBelegeZKD WITH(ReadUncommitted)
    WHERE Zahlungskond IN (" + GetPrepaidPaymentConditionsSqlString(prepaidPaymentConditions) + ")" +
	@"
    GROUP BY Mandant, BelID
) AS KHKVKBelegeZKD
    ON  KHKVKBelegeZKD.Mandant = KHKVKBelege.Mandant
    AND KHKVKBelegeZKD.BelID = KHKVKBelege.BelID
    AND " + GetUnderpaymentComparisionAmount(isPaymentDifferenceAdditionTaxFree) + @" > KHKOpHauptsatz.sZahlung
WHERE   KHKVKVorgaenge.Mandant = @Mandant 
    AND KHKVKVorgaenge.GGErfuellt = 0 
    AND KHKVKBelege.SaveStatus = 2
    AND (
            KHKVKBelege.USER_Bezahlt <> 2
        OR  KHKVKBelege.USER_Bezahlt IS NULL
    )
";
						sqlCommand.AppendInt16Parameter("Mandant", _clientContext.ClientId);
						sqlCommand.AppendCurrencyParameter("ToleranzUnterzahlung", underpaymentTolerance);
						sqlCommand.ExecuteNonQuery();
					}	
				}))
				{
					return CommandExecutionStatus.Error;
				}

			}
			catch (Exception ex)
			{
				LogError("UpdateUnderpaidPrepayments", ex.Message);
				return CommandExecutionStatus.Error;
			}

			return CommandExecutionStatus.Success;
		}
		
		#endregion

		#region UpdateOverpaidPrepayments

		/// <summary>
		/// Berechnet für alle Vorauszahlungen im Zielmandanten, bei denen Teilzahlungen getätigt wurden,
		/// das Flag, das angibt, ob eine Vorauszahlung zu viel bezahlt ist.
		/// </summary>
		/// <returns><code>CommandExecutionStatus.Success</code> oder <code>CommandExecutionStatus.Error</code> bei einem Fehler.</returns>
		public CommandExecutionStatus UpdateOverpaidPrepayments()
		{
			try
			{
				var prepaidPaymentConditions = _clientContext.PropertyManager.Plattform.PrepaidPaymentConditions;
				var overpaymentTolerance = _clientContext.PropertyManager.Plattform.OverpaymentTolerance;

				if (prepaidPaymentConditions == null || !prepaidPaymentConditions.Any())
				{
					// Ohne Zahlungsbedingung kann es keine Vorauszahlungen geben
					return CommandExecutionStatus.Success;
				}

				var isPaymentDifferenceAdditionTaxFree = IsPaymentDifferenceAdditionTaxFree();

				if (!ExecuteWithSemaphore(CalculatePrepaymentSemaphoreName, delegate
				{
					using (new OpenConnectionContainer(_clientContext.DbConnection))
					using (var sqlCommand = _clientContext.DbConnection.CreateCommand())
					{
						sqlCommand.CommandType = CommandType.Text;
						// Sets 3 (overpaid) when the payment is above the amount plus the
						// overpayment tolerance. Because only documents not already at 3 are
						// updated, a document can move from 1 or 2 to 3 on a later run.
						sqlCommand.CommandText = 
@"
UPDATE KHKVKBelege SET
    USER_Bezahlt = 3
FROM KHKVKVorgaenge WITH (READUNCOMMITTED)
INNER JOIN dbo.KHKVKBelegeVorgaenge WITH (READUNCOMMITTED)
	ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant
	AND KHKVKBelegeVorgaenge.VorID = KHKVKVorgaenge.VorID
JOIN KHKVKBelege WITH (READUNCOMMITTED)
	ON KHKVKBelege.BelID = KHKVKBelegeVorgaenge.BelID
	AND KHKVKBelege.Mandant = KHKVKVorgaenge.Mandant
INNER JOIN KHKOpHauptsatz WITH(ReadUncommitted)
    ON  KHKOpHauptsatz.Mandant = KHKVKBelege.Mandant
    AND KHKOpHauptsatz.KtoKo = KHKVKBelege.Rechnungsempfaenger
    AND KHKOpHauptsatz.Wkz = KHKVKBelege.Wkz
    AND KHKOpHauptsatz.OpNr = KHKVKBelege.USER_BelegjahrBelegnummer
    AND KHKOpHauptsatz.KtoArt = 'D'
    AND KHKOpHauptsatz.SRechnung = 0
    AND KHKOpHauptsatz.IstAusgebucht = 0
    AND KHKOpHauptsatz.SSkonto = 0
    AND KHKOpHauptsatz.SProvision = 0
    AND KHKOpHauptsatz.SZahlung > 0
INNER JOIN (
    SELECT Mandant, BelID, SUM(Betrag) AS Betrag
    FROM KHKVKBelegeZKD WITH(ReadUncommitted)
    WHERE Zahlungskond IN (" + GetPrepaidPaymentConditionsSqlString(prepaidPaymentConditions) + ")" +
	@"
    GROUP BY Mandant, BelID
) AS KHKVKBelegeZKD
    ON  KHKVKBelegeZKD.Mandant = KHKVKBelege.Mandant
    AND KHKVKBelegeZKD.BelID = KHKVKBelege.BelID
    AND " + GetOverpaymentComparisionAmount(isPaymentDifferenceAdditionTaxFree) + @" < KHKOpHauptsatz.sZahlung
WHERE   KHKVKVorgaenge.Mandant = @Mandant 
    AND KHKVKVorgaenge.GGErfuellt = 0 
    AND KHKVKBelege.SaveStatus = 2
    AND (
            KHKVKBelege.USER_Bezahlt <> 3
        OR  KHKVKBelege.USER_Bezahlt IS NULL
    )
";
						sqlCommand.AppendInt16Parameter("Mandant", _clientContext.ClientId);
						sqlCommand.AppendCurrencyParameter("ToleranzUeberzahlung", overpaymentTolerance);
						sqlCommand.ExecuteNonQuery();
					}	
				}))
				{
					return CommandExecutionStatus.Error;
				}

			}
			catch (Exception ex)
			{
				LogError("UpdateOverpaidPrepayments", ex.Message);
				return CommandExecutionStatus.Error;
			}

			return CommandExecutionStatus.Success;
		}
		
		#endregion
	
		/// <summary>
		/// Prüft, ob der Artikel der als "Zahlungsdifferenzaufschlag" eingestellten Zuschlagsart
		/// steuerfrei ist.
		/// </summary>
		/// <returns>true, wenn die Steuerklasse des Artikels 0 ist, false sonst.</returns>
		public bool IsPaymentDifferenceAdditionTaxFree()
		{
			var additionId = _clientContext.PropertyManager.Plattform.PaymentDifferenceAdditionId;
			// If no surcharge is configured, it is treated as not tax-free, so Preiskennzeichen 0
			// documents get no tolerance.
			if (additionId == null)
			{
				return false;
			}

			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (var sqlCommand = _clientContext.DbConnection.CreateCommand())
			{
				sqlCommand.CommandType = CommandType.Text;
				sqlCommand.CommandText = @"
SELECT
    KHKArtikel.Steuerklasse
FROM KHKZuschlagsarten WITH(ReadUncommitted)
INNER JOIN KHKArtikel WITH(ReadUncommitted)
    ON  KHKArtikel.Mandant = KHKZuschlagsarten.Mandant
    AND KHKArtikel.Artikelnummer = KHKZuschlagsarten.Artikelnummer
WHERE   KHKZuschlagsarten.Mandant = @ClientId
    AND KHKZuschlagsarten.ZuschlagID = @AdditionId
";
				sqlCommand.AppendInt16Parameter("ClientId", _clientContext.ClientId);
				sqlCommand.AppendInt32Parameter("AdditionId", additionId.Value);

				var result = sqlCommand.ExecuteScalar();
				if (result == null || result == DBNull.Value)
				{
					return false;
				}

				// A missing article or an unknown surcharge also yields false.
				return Convert.ToInt16(result) == 0;
			}
		}

		/// <summary>
		/// Holt die Betragstoleranzbegrenzung für die Überzahlung.
		/// </summary>
		/// <param name="isPaymentDifferenceAdditionTaxFree">true, wenn der Artikel des "Zahlungsdifferenzaufschlag" steuerfrei ist.</param>
		/// <returns>Der SQL-Ausdruck aus Betrag und Toleranz; ist der Aufschlag nicht steuerfrei, wird die Toleranz bei Belegen mit Preiskennzeichen 0 nicht berücksichtigt.</returns>
		private static String GetOverpaymentComparisionAmount(bool isPaymentDifferenceAdditionTaxFree)
		{
			// With a non-tax-free surcharge article, documents with Preiskennzeichen 0 get no
			// tolerance, so their payment must match the amount exactly to count as paid. Example:
			// amount 100, tolerance 3 and Preiskennzeichen 0 give an upper bound of 100, not 103.
			return isPaymentDifferenceAdditionTaxFree
			           ? "(KHKVKBelegeZKD.Betrag + @ToleranzUeberzahlung)"
			           : "(KHKVKBelegeZKD.Betrag + CASE KHKVKBelege.Preiskennzeichen WHEN 0 THEN $0 ELSE @ToleranzUeberzahlung END)";
		}

		/// <summary>
		/// Holt die Betragstoleranzbegrenzung für die Unterzahlung.
		/// </summary>
		/// <param name="isPaymentDifferenceAdditionTaxFree">true, wenn der Artikel des "Zahlungsdifferenzaufschlag" steuerfrei ist.</param>
		/// <returns>Der SQL-Ausdruck aus Betrag und Toleranz; ist der Aufschlag nicht steuerfrei, wird die Toleranz bei Belegen mit Preiskennzeichen 0 nicht berücksichtigt.</returns>
		private static String GetUnderpaymentComparisionAmount(bool isPaymentDifferenceAdditionTaxFree)
		{
			// This is the mirror of the overpayment expression. It is pasted into the SQL text as
			// a literal fragment and depends on the alias KHKVKBelegeZKD and on the parameter
			// @ToleranzUnterzahlung being present in the calling command.
			return isPaymentDifferenceAdditionTaxFree
			           ? "(KHKVKBelegeZKD.Betrag - @ToleranzUnterzahlung)"
			           : "(KHKVKBelegeZKD.Betrag - CASE KHKVKBelege.Preiskennzeichen WHEN 0 THEN $0 ELSE @ToleranzUnterzahlung END)";
		}
		
		/// <summary>
		/// Führt die übergebene Aktion in einem semaphorengesicherten Kontext aus.
		/// </summary>
		/// <param name="methodName">Name des Belegvorgangs.</param>
		/// <param name="action">Die Aktion, die nach dem Abholen des Semaphors ausgeführt werden soll.</param>
		/// <returns>true, wenn die Aktion ausgeführt wurde, false, wenn der Semaphor nicht innerhalb von drei Minuten belegt werden konnte.</returns>
		private bool ExecuteWithSemaphore(string methodName, Action action)
		{
			// Retries once a second for up to three minutes. After that it logs a hint and returns
			// false without running the action; the callers report this as Error.
			var semaphoreDescription = SemaphoreDescription.CreateForTaskJobAndDatabase(_clientContext.Client, EventlogSource, methodName, Assembly.GetExecutingAssembly().GetName().Name);

			using (var semaphore = _clientContext.Client.MultiUserServiceMain.AquireSemaphore(semaphoreDescription.Name, semaphoreDescription.Atom, SemaphoreLockMode.Exclusive))
			{
				var stopwatch = Stopwatch.StartNew();

				while (semaphore.Failed)
				{
					if (stopwatch.Elapsed.TotalSeconds > 60*3)
					{
						LogHint(methodName, Resources.DocumentLibrary_CouldNotAcquireSemaphore_Hint);
						return false;
					}

					Thread.Sleep(1000);
					semaphore.Retry();
				}

				// Any exception from the action passes through the using block, which releases the
				// semaphore, and is then caught by the caller.
				action();
				return true;
			}
		}
		
		/// <summary>
		/// Gets the document id table for the given dunning level 3 open orders.
		/// </summary>
		/// <param name="documentDateAge">Age of the document dates.</param>
		/// <param name="documentCustomerGroups">The document customer groups.</param>
		/// <param name="documentPaymentConditons">The document payment conditions.</param>
		/// <param name="feeFlag">The Fee Flags.</param>
		/// <returns>Returns the document id table for the given dunning level 3 open orders.</returns>
		public DataTable GetDunningLevel3OpenOrdersIdsTable(int documentDateAge, List<string> documentCustomerGroups, List<string> documentPaymentConditons, FeeFlags feeFlag)
		{
			return GetDunningLevel3OpenOrdersIdsTable(documentDateAge, documentCustomerGroups, documentPaymentConditons, feeFlag, null);
		}

		/// <summary>
		/// Gets the document id table for the given dunning level 3 open orders.
		/// </summary>
		/// <param name="documentDateAge">Age of the document dates.</param>
		/// <param name="documentCustomerGroups">The document customer groups.</param>
		/// <param name="documentPaymentConditons">The document payment conditions.</param>
		/// <param name="feeFlag">The Fee Flags.</param>
		/// <param name="module">The module.</param>
		/// <returns>Returns the document id table for the given dunning level 3 open orders.</returns>
		public DataTable GetDunningLevel3OpenOrdersIdsTable(int documentDateAge, List<string> documentCustomerGroups, List<string> documentPaymentConditons, FeeFlags feeFlag, Modules module)
		{
			return GetDunningLevel3OpenOrdersIdsTable(documentDateAge, documentCustomerGroups, documentPaymentConditons, feeFlag, (Modules?)module);
		}

		/// <summary>
		/// Gets the document id table for the given dunning level 3 open orders.
		/// </summary>
		/// <param name="documentDateAge">Age of the document dates.</param>
		/// <param name="documentCustomerGroups">The document customer groups.</param>
		/// <param name="documentPaymentConditions">The document payment conditions.</param>
		/// <param name="feeFlag">The Fee Flags.</param>
		/// <param name="module">The module.</param>
		/// <returns>Returns the document id table for the given dunning level 3 open orders.</returns>
		private DataTable GetDunningLevel3OpenOrdersIdsTable(int documentDateAge, IReadOnlyCollection<string> documentCustomerGroups, IReadOnlyCollection<string> documentPaymentConditions, FeeFlags feeFlag, Modules? module)
		{
			// Lists VVA orders of the open process whose date is at least documentDateAge days in
			// the past, with dunning level 3 and USER_Bezahlt = 0. Orders whose flag is NULL are
			// not included.
			var strBuilder = new StringBuilder();

			strBuilder.Append(" SELECT KHKVKBelege.BelId as BelId " +
			                  "FROM KHKVKBelege WITH(ReadUncommitted) " +
			                  "INNER JOIN KHKVKBelegeVorgaenge WITH(ReadUncommitted) " +
			                  "ON KHKVKBelege.Mandant = KHKVKBelegeVorgaenge.Mandant AND KHKVKBelege.BelId = KHKVKBelegeVorgaenge.BelId " +
			                  "INNER JOIN KHKVKVorgaenge WITH(ReadUncommitted) " +
			                  "ON KHKVKBelegeVorgaenge.Mandant = KHKVKVorgaenge.Mandant AND KHKVKBelegeVorgaenge.VorId = KHKVKVorgaenge.VorId AND KHKVKVorgaenge.GGErfuellt = 0 " +
			                  "WHERE KHKVKBelege.Belegkennzeichen = 'VVA' AND KHKVKBelege.Belegdatum <= DATEADD(d, @Days, getdate()) " +
			                  "AND KHKVKBelege.Mandant = @Mandant AND KHKVKBelege.USER_Mahnstufe = 3 AND KHKVKBelege.USER_Bezahlt = 0 AND KHKVKBelege.BelId " +
			                  "IN (SELECT BelId FROM KHKVKBelegeZKD WITH(ReadUncommitted) WHERE KHKVKBelegeZKD.Mandant = @Mandant");

			// The subquery parenthesis is closed in both branches. The condition filter is added
			// inside the subquery only when conditions are given; otherwise any order with at
			// least one condition row qualifies.
			if (documentPaymentConditions != null && documentPaymentConditions.Count > 0)
			{
				strBuilder.Append(" AND KHKVKBelegeZKD.Zahlungskond IN (");

				foreach (var paymentCondition in documentPaymentConditions)
					strBuilder.Append("'" + paymentCondition.Replace("'", "''") + "',");

				// Removes the trailing comma after the last quoted value.
				strBuilder.Remove(strBuilder.Length - 1, 1);
				strBuilder.Append("))");
			}
			else
				strBuilder.Append(")");

			// Any other fee flag value adds no price-flag filter.
			switch (feeFlag)
			{
				case FeeFlags.Gross:
					strBuilder.Append(" AND KHKVKBelege.Preiskennzeichen = -1");
					break;
				
				case FeeFlags.Net:
					strBuilder.Append(" AND KHKVKBelege.Preiskennzeichen = 0");
					break;			
			}

			if (documentCustomerGroups != null && documentCustomerGroups.Count > 0)
			{
				strBuilder.Append(" AND KHKVKBelege.Kundengruppe IN (");

				foreach (var customerGroups in documentCustomerGroups)
					strBuilder.Append("'" + customerGroups.Replace("'", "''") + "',");

				strBuilder.Remove(strBuilder.Length - 1, 1);
				strBuilder.Append(")");
			}

			if (module != null)
				strBuilder.Append(" AND KHKVKBelege.USER_ModulID=@ModuleId");

			try
			{
				using (new OpenConnectionContainer(_clientContext.DbConnection))
				using (var cmd = _clientContext.DbConnection.CreateCommand())
				{
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = strBuilder.ToString();

					cmd.AppendInt16Parameter("Mandant", _clientContext.ClientId);
					// The age is negated so that DATEADD counts back from today. Example: 30 gives
					// the cutoff today minus 30 days.
					cmd.AppendInt32Parameter("Days", documentDateAge*-1);

					if (module != null)
						cmd.AppendInt32Parameter("ModuleId", (int) module);

					using (DbDataReader dr = cmd.ExecuteReader())
						return dr.DbDataReaderToDataTable();
				}
			}
			catch
			{
				// Every failure, including a connection or SQL error, yields null rather than an
				// empty table, so callers must check for null.
				return null;
			}
		}

		/// <summary>
		/// Ermittelt den durchschnittlichen NetEK-Preis einer gegebenen Stückliste.
		/// </summary>
		/// <param name="menge">Die Anzahl des jeweilig Gegebenen.</param>
		/// <param name="stueckliste">Die Stückliste dessen NEKEinsatz ermittelt werden soll.</param>
		/// <returns>Der NEKEinsatz der Stückliste.</returns>
		public static decimal GetListOfItemsAverageBasePrice(decimal menge, BelegStuecklisteCollection stueckliste)
		{
			// Components are expanded recursively, with the quantity multiplied down each level.
			// Example: quantity 2, a component with factor 3 containing an item with factor 4 at
			// price 5 gives 2*3*4*5 = 120. A null sublist throws here, unlike in
			// CalculateObjectListMiddleCostPrice, which names the argument.
			var nekeinsatz = decimal.Zero;
			foreach (BelegStueckliste position in stueckliste)
			{
				if (position.Stuecklistentyp == Stuecklistentyp.Komponente)
				{
					nekeinsatz += GetListOfItemsAverageBasePrice(menge * position.MengeFaktor, position.Stuecklisten);
				}
				else
				{
					nekeinsatz += menge * position.MengeFaktor * position.MittlererEKPreis;
				}
			}

			return nekeinsatz;
		}
		
		/// <summary>
		/// Berechnet den mittleren EKPreis für die angegebene Stückliste.
		/// </summary>
		/// <param name="quantity">Menge des Bezugsartikels.</param>
		/// <param name="objectList">Collection der Stücklistenpositionen.</param>
		/// <returns>Mittlerer EKPreis der Stückliste in der Mengeneinheit des Bezugartikels.</returns>
		public static decimal CalculateObjectListMiddleCostPrice(decimal quantity, BelegStuecklisteCollection objectList)
		{
			if (objectList == null)
				throw new ArgumentNullException("objectList");

			var mittlererEKPreis = decimal.Zero;
			foreach (BelegStueckliste position in objectList)
			{
				if (position.Stuecklistentyp == Stuecklistentyp.Komponente)
				{
					mittlererEKPreis += CalculateObjectListMiddleCostPrice(quantity * position.MengeFaktor, position.Stuecklisten);
				}
				else
				{
					mittlererEKPreis += quantity * position.MengeFaktor * position.MittlererEKPreis;
				}
			}

			return mittlererEKPreis;
		}

		/// <summary>
		/// Berechnet und rechnet Beleganteile in abhängigkeit der Verpackungseinheit um.
		/// </summary>
		/// <param name="position">BelegPosition des zu überprüfenden Artikels.</param>
		/// <returns>Returns die Belegposition des übergebenen Artikel inkl. der möglichen Änderungen an den Beleganteilen in Abhängigkeit von der Verpackungseinheit.</returns>
		public BelegPosition CalculatePositionPackageAmounts(BelegPosition position)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			// Only packaging unit positions with a variant are converted.
			if (position.Mengenart == ArtikelMengenart.Verpackungsmengeneinheit && position.AuspraegungsHandle > 0)
			{
				var umrechnungsFaktorVPVK = _clientContext.DataContext.Lookup("UmrechnungsfaktorVPVK", "LBSysArtikelVarianten (READUNCOMMITTED)",
				                                                               string.Format("Mandant={0} AND Artikelnummer='{1}' AND AuspraegungId={2}", _clientContext.ClientId, (position.Artikelnummer ?? string.Empty).Replace("'", "''"), position.AuspraegungsHandle), 0m);

				// A lookup result of 0, which is also the default when no row is found, leaves the
				// position unchanged.
				if (umrechnungsFaktorVPVK != 0 && position.VKUmrechnungsfaktorVerpackungsME != umrechnungsFaktorVPVK)
				{
					// The price is rescaled from the old packaging factor to the new one. Example:
					// price 10 at factor 5 moved to factor 10 becomes 20. The division is done
					// before the factor is overwritten; an unset old factor of 0 counts as 1.
					position.VKMittlererEKPreis = (position.VKMittlererEKPreis / DocumentPositionExtensions.GetValueOrDefault(position.VKUmrechnungsfaktorVerpackungsME, decimal.One)) * umrechnungsFaktorVPVK;
					position.VKUmrechnungsfaktorVerpackungsME = umrechnungsFaktorVPVK;

					position.RefreshBasismenge(true); // Neuberechnung von Basismenge und Mittlerer EKPreis
				}
			}

			return position;
		}

		/// <summary>
		/// Erstellt ein Folgebeleg zu einem Beleg orientiert an der Ablaufsteuerung
		/// </summary>
		/// <param name="originalDocument">Der Beleg, zu dem ein Folgebeleg erstellt werden soll</param>
		/// <param name="followupDocumentCode">Der Belegcode des Folgebeleges</param>
		/// <param name="followupDocumentDate">Das Datum des neuen Folgbeleges</param>
		/// <param name="followupDocumentYear">Das Jahr des neuen Folgebeleges</param>
		/// <returns>Der neue Beleg</returns>
		public BelegEngine.Beleg CreateFollowupDocument(BelegEngine.Beleg originalDocument, string followupDocumentCode, DateTime followupDocumentDate, short followupDocumentYear)
		{
			var client = _clientContext.Client;
			// The new document is owned by the caller when it is returned. On any failure it is
			// disposed here and the exception is rethrown.
			var followupDocument = new BelegEngine.Beleg(client, originalDocument.Erfassungsart);

			try
			{
				if(!followupDocument.Transform(originalDocument.Handle, followupDocumentCode, followupDocumentDate.Date, followupDocumentYear, false, true))
					throw new DocumentException(followupDocument, "Transform");

				//Hauptvorgangsmatchcode ermitteln und setzen
				followupDocument.HauptvorgangsMatchcode = VorgangHelper.GetVKVorgangsMatchcode(client, originalDocument.VorgangsHandle);
				// The follow-up document joins the original process and references the original
				// document. This must happen before the positions are added with their process
				// position references.
				followupDocument.SetVorgangsHandle(originalDocument.VorgangsHandle);
				followupDocument.HandleReferenzbeleg = originalDocument.Handle;

				//Positionen inkl. VorgangsPositionsReferenzen
				if (!followupDocument.AddBelegPositionen(originalDocument.Handle, true))
					throw new DocumentException(followupDocument, "AddBelegPositionen");

				//Zahlungsbedingungen
				BelegZkdCollection zkds = followupDocument.ZKDs;
				if (!BelegManager.FillZkdCollection(client, originalDocument.Erfassungsart, originalDocument.Handle, false, 0, ref zkds))
					throw new DocumentException(followupDocument, "FillZkdCollection");

				//Zuschläge
				BelegZuschlagCollection zuschlaege = followupDocument.Zuschlaege;
				if (!BelegManager.FillZuschlagsCollection(client, followupDocument, originalDocument.Handle, false, 0, ref zuschlaege))
					throw new DocumentException(followupDocument, "FillZuschlagsCollection");

				//Preisberechnung 
				followupDocument.RefreshMehrwertsteuer(true);

				return followupDocument;
			}
			catch
			{
				followupDocument.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Setzt einen Beleg auf Null
		/// </summary>
		/// <param name="documentsToNull">Die zu nullenden Belege</param>
		/// <returns>Die Ids der genullten Belege</returns>
		public List<int> NullDocuments(IEnumerable<DocumentToNull> documentsToNull)
		{
			var nulledIds = new List<int>();
			foreach (DocumentToNull item in documentsToNull)
			{
				try
				{
					// Each document is loaded as an outgoing invoice. A failure on one item is
					// logged and skipped, and the loop continues with the next item.
					using (var document = new BelegEngine.Beleg(_clientContext.Client, Erfassungsart.Ausgangsrechnung))
					{
						if (!document.Load(item.DocumentId))
						{
							_clientContext.EventLog.LogError("BelId " + item.DocumentId.ToString(), "Beleg konnte nicht geladen werden: " + document.Errors.GetDescriptionSummary());
							continue;
						}

						foreach(BelegPosition pos in document.Positionen)
						{
							pos.Menge = 0;
							// The process position references are cleared together with the
							// quantity, so a zeroed position no longer counts toward fulfilling
							// the process.
							pos.VorgangspositionsReferenzen.Clear();
						}
						foreach(BelegZuschlag z in document.Zuschlaege)
						{
							z.Zuschlagsbetrag = 0;
						}

						// This writes the default reason back into the caller's item.
						if(string.IsNullOrWhiteSpace(item.Reason))
							item.Reason = "Kein Grund angegeben";

						document.AppendMemo(string.Format("Beleg genullt am {0:G}: {1}", DateTime.Now, item.Reason));

						PersistenceResult result = document.Persist(true, true);
						if (result != PersistenceResult.Success)
						{
							_clientContext.EventLog.LogError("BelId " + item.DocumentId.ToString(), string.Format("Beleg konnte nicht gespeichert werden ({0}): {1}", result, document.Errors.GetDescriptionSummary()));
							continue;
						}
						// An ID is counted as zeroed once the document is saved, even if deleting
						// the accounting entry afterwards fails.
						nulledIds.Add(item.DocumentId);

						if(BelegFunctions.DeleteReweBeleg(_clientContext.Client, Erfassungsart.Ausgangsrechnung, item.DocumentId, document.FibuHandle, document.VKFibuHandleWareneinsatz, document.VKFibuHandleWarenbestand, document.VKFibuHandleVerrechneteAnzahlung, document.VKFibuHandleVerrechneteAnzahlungOhneLeistung, document.VKFibuHandleVerrechneteAnzahlung, false))
						{
							// The handles are reset only on this document instance and are not
							// saved again afterwards.
							document.FibuHandle = 0;
							document.VKFibuHandleWareneinsatz = 0;
							document.VKFibuHandleWarenbestand = 0;
							document.VKFibuHandleVerrechneteAnzahlung = 0;
							document.VKFibuHandleVerrechneteAnzahlungOhneLeistung = 0;
						}
						else
						{
							_clientContext.EventLog.LogError("BelId " + item.DocumentId.ToString(), "Buchung (ReweBeleg) konnte nicht gelöscht werden!");
						}
					}
				}
				catch (Exception ex)
				{
					_clientContext.EventLog.LogError("BelId " + item.DocumentId.ToString(), "Unbehandelte Ausnahme", ex);
				}
			}
			return nulledIds;
		}

		/// <summary>
		/// Löscht eine Liste von Belegen
		/// </summary>
		/// <param name="documentsToDelete">Zu löschende Belege</param>
		/// <returns>Die ids der gelöschten Belege</returns>
		internal List<int> DeleteDocuments(IEnumerable<DocumentToDelete> documentsToDelete)
		{
			var deletedDocuments = new List<int>();
			foreach (DocumentToDelete item in documentsToDelete)
			{
				try
				{
					// IDs are added only when no exception is thrown.
					DeleteDocument(item);
					deletedDocuments.Add(item.DocumentId);
				}
				catch (Exception ex)
				{
					_clientContext.EventLog.LogError("BelId " + item.DocumentId.ToString(), "Unbehandelte Ausnahme", ex);
				}
			}

			return deletedDocuments;
		}

		/// <summary>
		/// Löscht einen Beleg
		/// </summary>
		/// <param name="document">Der zu löschende Beleg</param>
		internal void DeleteDocument(DocumentToDelete document)
		{
			using (var beleg = new BelegEngine.Beleg(_clientContext.Client ,document.DocumentType))
			{
				// Delete is called only after Load has succeeded.
				if (!beleg.Load(document.DocumentId))
					throw new DocumentException(beleg, "Load");
				beleg.Delete();
			}
		}
	
		/// <summary>
		/// Prüft über die Prozedur <c>spFibuKontenumsatz</c>, ob für das angegebene
		/// Finanzkonto eine Konvertierung existiert.
		/// </summary>
		/// <param name="ktoArt">Art des Finanzkontos.</param>
		/// <param name="kto">Finanzkontonummer.</param>
		/// <returns>true, wenn die Prozedur 1 zurückgibt.</returns>
		public bool FinancialAccountConversionExists(string ktoArt, string kto)
		{
			bool ergebnis;
			using (new OpenConnectionContainer(_clientContext.DbConnection))
			using (var command = _clientContext.DbConnection.CreateCommand())
			{
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "spFibuKontenumsatz";
				command.AppendInt16Parameter("Mandant", _clientContext.ClientId);
				command.AppendAnsiStringParameter("KtoArt", 1, ktoArt);
				command.AppendAnsiStringParameter("Kto", 20, kto);
				DbParameter resultParam = command.AppendInt32ReturnParameter("ReturnValue");
				command.ExecuteNonQuery();
				// True only when the procedure's return value is exactly 1.
				ergebnis = Convert.ToInt32(resultParam.Value) == 1;
			}
			return ergebnis;
		}

		/// <summary>
		/// Ermittelt die Gleichgewichtsstatistik zu einer bestimmten Belegart
		/// </summary>
		/// <param name="documentType">Kennzeichen der Belegart</param>
		/// <returns>Die definierte Gleichgewichtsstatistik der Belegart.</returns>
		public short GetImpactOnEquilibrium(string documentType)
		{
			return _clientContext.Client.MainDevice.Lookup.GetInt16("Gleichgewichtsstatistik", "KHKVKBelegarten", "Kennzeichen = " + SqlStrings.ToSqlString(documentType));
		}

		#region Private methods

		private void LogError(string reference, string description)
		{
			_clientContext.EventLog.LogError(EventlogSource, reference, description);
		}

		private void LogHint(string reference, string description)
		{
			_clientContext.EventLog.LogHint(EventlogSource, reference, description);
		}

		#endregion

	}
}
