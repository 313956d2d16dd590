/*
 * Queries schema metadata: whether a table or column exists, a column's maximum length, type name,
 * precision and scale, plus an identifier per table and client.
 */
namespace jalteza.Common.DataAccess
{
    public interface IDatabaseUtilities
    {
        bool TableExists(string tableName);

        bool TableFieldExists(string tableName, string columnName);

        int GetColumnMaxLength(string tableName, string columnName);

        string GetColumnType(string tableName, string columnName);

        byte GetColumnPrecision(string tableName, string columnName);

        byte GetColumnScale(string tableName, string columnName);

        int GetIdentifier(string tableName, short client);
    }
}
