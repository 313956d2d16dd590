using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Utilities
{
    /// <summary>
    /// Builds the bracketed list for a SQL IN clause.
    /// </summary>
    public static class SqlStatementConverter
    {
        /// <summary>
        /// Gets the SQL list for in statement.
        /// </summary>
        /// <param name="stringList">The string list.</param>
        public static string GetSqlListForInStatement(List<string> stringList)
        {
            // Doubles single quotes, so O'Neil becomes 'O''Neil'. A null entry becomes ''. An
            // empty list gives ('').
            return "('" + string.Join("', '", stringList.Select(s => s == null ? s : s.Replace("'", "''"))) + "')";
        }
    }
}
