// Stands in for the ERP SDK: the account type enum Accounting.cs uses unqualified (kept in its own file so it can be
// dropped if the add-on declares AccountType itself).
namespace Sagede.OfficeLine.Engine
{
    /// <summary>Account types (values of <c>Konto.Typ</c>).</summary>
    public enum AccountType : short
    {
        Sachkonto = 0,
        Debitor = 1,
        Creditor = 2,
        Bank = 3,
    }
}
