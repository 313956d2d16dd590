/*
 * Provides the SQL Server queries the base repository uses to find customer open items that can be
 * settled against each other. One query pairs invoices with payments of equal amount, one returns
 * every item of an account and currency whose balance nets to zero, and one returns items of
 * accounts that have split item numbers. Each query reads only debtor items (KtoArt 'D') that are
 * not written off, uses the @ClientId and @Journal parameters, which the caller must bind, and
 * reads without waiting for locks. An optional filter for excluded customer groups is appended to
 * each query.
 */
using System.Collections.Generic;
using System.Linq;
using Sagede.Core.Tools;
using jalteza.Common;

namespace jalteza.OfficeLine.Common.Financial.Data.Sql;

internal class SqlOpenInvoiceBalanceItemRepository : OpenInvoiceBalanceItemRepository
{
    public SqlOpenInvoiceBalanceItemRepository(IClientContext clientContext) : base(clientContext)
    {
    }

    /// <summary>
    /// Each invoice row is joined to any payment row with the same amount, currency, account and
    /// matching discount, commission and down-payment fields. The OPUnique subquery keeps only
    /// combinations that occur once: with two open 100 EUR invoices and one 100 EUR payment on an
    /// account, the count is 2 and none of them is returned. The group filter is applied both
    /// inside the subquery and to the outer rows.
    /// </summary>
    protected override string GetOpenInvoicesByEqualAmountsQuery(IReadOnlyCollection<string> excludedCustomerGroups)
    {
        return @"SELECT OPRechnung.KtoKo AS AccountId, OPRechnung.Adresse AS AddressId, OPRechnung.SRechnung AS InvoiceAmount,
    OPRechnung.OpDatum AS InvoiceOpenItemDate, OPRechnung.OpNr AS InvoiceOpenItemNumber, OPRechnung.WKz AS Currency,
    OPZahlung.SZahlung AS PaymentAmount, OPZahlung.OpDatum AS PaymentOpenItemDate, OPZahlung.OpNr AS PaymentOpenItemNumber
FROM KHKOpHauptsatz (READUNCOMMITTED) AS OPRechnung
INNER JOIN KHKOpHauptsatz (READUNCOMMITTED) AS OPZahlung
ON OPRechnung.SRechnung = OPZahlung.SZahlung
    AND OPRechnung.WKz = OPZahlung.WKz
    AND OPRechnung.KtoArt = OPZahlung.KtoArt
    AND OPRechnung.SSkonto = OPZahlung.SSkonto
    AND OPRechnung.SProvision = OPZahlung.SProvision
    AND OPRechnung.SAnzahlung = OPZahlung.SAnzahlung
    AND OPRechnung.IstAusgebucht = OPZahlung.IstAusgebucht
    AND OPRechnung.Mandant = OPZahlung.Mandant
    AND OPRechnung.KtoKo = OPZahlung.KtoKo
    AND OPRechnung.Journal = OPZahlung.Journal
--Unterabfrage, um die Eindeutigkeit der Zahlungen festzustellen
INNER JOIN
(
SELECT OPRechnung.KtoKo, OPRechnung.Adresse, OPRechnung.SRechnung, OPRechnung.WKz, OPZahlung.SZahlung
FROM KHKOpHauptsatz (READUNCOMMITTED) AS OPRechnung
INNER JOIN KHKOpHauptsatz (READUNCOMMITTED) AS OPZahlung
ON OPRechnung.SRechnung = OPZahlung.SZahlung
    AND OPRechnung.WKz = OPZahlung.WKz
    AND OPRechnung.KtoArt = OPZahlung.KtoArt
    AND OPRechnung.SSkonto = OPZahlung.SSkonto
    AND OPRechnung.SProvision = OPZahlung.SProvision
    AND OPRechnung.SAnzahlung = OPZahlung.SAnzahlung
    AND OPRechnung.IstAusgebucht = OPZahlung.IstAusgebucht
    AND OPRechnung.Mandant = OPZahlung.Mandant
    AND OPRechnung.KtoKo = OPZahlung.KtoKo
    AND OPRechnung.Journal = OPZahlung.Journal
WHERE OPRechnung.KtoArt='D'
    AND OPRechnung.SRechnung>0
    AND OPRechnung.IstAusgebucht=0
    AND OPRechnung.SAnzahlung=0
    AND OPRechnung.SSkonto=0
    AND OPRechnung.SProvision=0
    AND OPRechnung.SZahlung=0
    AND OPZahlung.SRechnung=0
    AND OPRechnung.Mandant = @ClientId
    AND OPRechnung.Journal = @Journal
    " + BuildExcludedCustomerGroupFilter("OPRechnung", excludedCustomerGroups) + @"
    GROUP BY  OPRechnung.KtoKo, OPRechnung.Adresse, OPRechnung.SRechnung,
        OPRechnung.WKz,
        OPZahlung.SZahlung
    HAVING COUNT(0) = 1
) AS OPUnique
ON OPRechnung.KtoKo = OPUnique.KtoKo
AND OPRechnung.Adresse = OPUnique.Adresse
AND OPRechnung.SRechnung = OPUnique.SRechnung
AND OPRechnung.WKz = OPUnique.WKz
AND OPZahlung.SZahlung = OPUnique.SZahlung

WHERE OPRechnung.KtoArt='D'
    AND OPRechnung.SRechnung>0
    AND OPRechnung.IstAusgebucht=0
    AND OPRechnung.SAnzahlung=0
    AND OPRechnung.SSkonto=0
    AND OPRechnung.SProvision=0
    AND OPRechnung.SZahlung=0
    AND OPZahlung.SRechnung=0
    AND OPRechnung.Mandant = @ClientId
    AND OPRechnung.Journal = @Journal
    " + BuildExcludedCustomerGroupFilter("OPRechnung", excludedCustomerGroups);
    }

    /// <summary>
    /// The subquery keeps each account and currency where invoices minus payments minus cash
    /// discounts sum to zero, for example an invoice of 100 against a payment of 97 and a discount
    /// of 3. The outer query then returns every open item of those groups.
    /// </summary>
    protected override string GetOpenInvoicesWithZeroBalanceQuery(IReadOnlyCollection<string> excludedCustomerGroups)
    {
        return @"SELECT OP.KtoKo AS AccountId, OP.Adresse AS AddressId, OP.SRechnung AS InvoiceAmount, OP.OpDatum AS InvoiceOpenItemDate, OP.SZahlung AS PaymentAmount,
    OP.OpNr AS InvoiceOpenItemNumber, OP.SSkonto AS CashDiscount, OP.Wkz AS Currency
FROM KHKOpHauptsatz (READUNCOMMITTED) AS OP
INNER JOIN
    (SELECT KtoArt, KtoKo, Mandant, WKz
    FROM KHKOpHauptsatz (READUNCOMMITTED)
    WHERE IstAusgebucht=0
        AND Mandant=@ClientId
        AND Journal=@Journal
        AND KtoArt='D'
    GROUP BY KtoArt, KtoKo, Mandant, WKz
    HAVING SUM(SRechnung)-SUM(SZahlung)-SUM(SSkonto)=0) AS OPVerechenbar
ON OP.KtoArt = OPVerechenbar.KtoArt
    AND OP.KtoKo = OPVerechenbar.KtoKo
    AND OP.Mandant = OPVerechenbar.Mandant
    AND OP.WKz = OPVerechenbar.WKz
WHERE OP.KtoArt='D'
    AND OP.IstAusgebucht=0
    AND OP.Mandant=@ClientId
    AND OP.Journal=@Journal
    " + BuildExcludedCustomerGroupFilter("OP", excludedCustomerGroups);
    }

    /// <summary>
    /// An account qualifies when at least one of its open items has a dot in its number, for
    /// example "1234.1". That subquery does not exclude commission or down-payment items, but the
    /// rows returned do.
    /// </summary>
    protected override string GetSplitPaymentBalanceItemsQuery(IReadOnlyCollection<string> excludedCustomerGroups)
    {
            return @"SELECT OP.KtoKo AS AccountId, OP.Adresse AS AddressId, OP.SRechnung AS InvoiceAmount, OP.OpDatum AS InvoiceOpenItemDate,
    OP.SZahlung AS PaymentAmount, OP.OpNr AS InvoiceOpenItemNumber, OP.SSkonto AS CashDiscount, OP.WKz AS Currency
FROM KHKOpHauptsatz (READUNCOMMITTED) AS OP
WHERE OP.KtoArt='D'
    AND OP.IstAusgebucht=0
    AND OP.SProvision=0
    AND OP.SAnzahlung=0
    AND OP.Mandant=@ClientId
    AND OP.Journal=@Journal
    AND (OP.SRechnung>0 OR OP.SZahlung>0)
    AND OP.KtoKo IN
    (
        SELECT KtoKo
        FROM KHKOpHauptsatz (READUNCOMMITTED)
        WHERE KtoArt='D'
            AND IstAusgebucht=0
            AND Mandant=@ClientId
            AND Journal=@Journal
            AND CHARINDEX('.', OpNr) > 0
    )
    " + BuildExcludedCustomerGroupFilter("OP", excludedCustomerGroups);
    }

    /// <summary>
    /// A null or empty list adds nothing, so the query is left unchanged. Otherwise each group name
    /// is passed through SqlStrings.ToSqlString before it is joined, and the leading AND means the
    /// text must follow an existing condition; the alias picks which table's KtoKo is tested.
    /// </summary>
    private static string BuildExcludedCustomerGroupFilter(string accountAlias, IReadOnlyCollection<string> excludedCustomerGroups)
    {
        if (excludedCustomerGroups == null || excludedCustomerGroups.Count == 0)
        {
            return string.Empty;
        }

        var groupList = string.Join(", ", excludedCustomerGroups.Select(SqlStrings.ToSqlString));
        return $"AND {accountAlias}.KtoKo NOT IN (SELECT Kto FROM KHKKontokorrent (READUNCOMMITTED) WHERE Mandant = @ClientId AND Gruppe IN ({groupList}))";
    }
}
