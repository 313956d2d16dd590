/*
 * Seeds open items for tenant 3, where account D1's invoice is exactly cleared by a payment plus
 * discount and account D2 holds only an invoice. The test resolves the balancing service from the
 * context's container and runs the zero-balance offset. It then counts each account's rows with
 * IstAusgebucht = 0.
 */
using System;
using jalteza.Common;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Common.Financial;
using Xunit;

namespace jalteza.Tests.OfficeLine
{
    /// <summary>J53: open items of an account whose balance is zero are offset against each other.</summary>
    public class OpenInvoiceBalancingTests
    {
        [Fact]
        public void ZeroBalanceAccountIsOffsetAndOthersStayOpen()
        {
            using (var db = new ErpDb(3))
            {
                // Account D1: invoice 119.00, payment 116.62, discount 2.38 (balance exactly 0); account D2: invoice only.
                db.Exec("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, Adresse, Journal, OpDatum, SRechnung, SZahlung, SSkonto) VALUES " +
                        "(3, 'R1', 'D1', 'D', 'EUR', 1, 1, '2026-11-02', 119.00, 0, 0), (3, 'Z1', 'D1', 'D', 'EUR', 1, 1, '2026-11-20', 0, 116.62, 2.38), " +
                        "(3, 'R2', 'D2', 'D', 'EUR', 2, 1, '2026-11-03', 50, 0, 0)");
                using (var context = db.Context(Modules.LBReweBasis))
                {
                    var balancing = context.IocContainer.Resolve<IOpenInvoiceBalancing>();

                    // The expected 1 matches D1 being the only account that nets to zero: 119.00 −
                    // 116.62 − 2.38 = 0, while D2 stays at 50.
                    Assert.Equal(1, balancing.HandleOpenInvoicesWithZeroBalance(new DateTime(2026, 12, 1), 1, "AUSGL-1", "Ausgleich"));
                    Assert.Equal(0, context.DataContext.LookupInt32("COUNT(*)", "KHKOpHauptsatz", "KtoKo = 'D1' AND IstAusgebucht = 0"));
                    // D2's nonzero balance must leave its invoice row unchanged.
                    Assert.Equal(1, context.DataContext.LookupInt32("COUNT(*)", "KHKOpHauptsatz", "KtoKo = 'D2' AND IstAusgebucht = 0"));
                }
            }
        }
    }
}
