// Stands in for the ERP SDK: the account type enum Accounting.cs uses unqualified (kept in its own file so it can be
// dropped if the add-on declares AccountType itself).
namespace Sagede.OfficeLine.Engine
{
    /// <summary>Account types (values of <c>Konto.Typ</c>).</summary>
    public enum AccountType : short
    {
        /// <summary>General ledger account.</summary>
        Sachkonto = 0,

        /// <summary>Customer account.</summary>
        Debitor = 1,

        /// <summary>Supplier account.</summary>
        Creditor = 2,

        /// <summary>Bank account.</summary>
        Bank = 3,
    }
}
