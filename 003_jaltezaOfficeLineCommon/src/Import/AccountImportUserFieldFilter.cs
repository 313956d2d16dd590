/*
 * Filters the user fields that go into an account so that no field is imported whose column exists
 * in both the address and account tables with a conflicting definition. A conflict is a different
 * CLR type, a different nullability, or an account text column narrower than the address one. Each
 * dropped field is written to the event log, and fields found in only one table or in neither are
 * kept.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using jalteza.Common.Events;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Properties;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;

namespace jalteza.OfficeLine.Common.Import
{
    internal static class AccountImportUserFieldFilter
    {
        private const string AddressTable = "KHKAdressen";
        private const string AccountTable = "KHKKontokorrent";

        public static UserFields GetImportable(UserFields userFields, IColumnMetadataRepository columnMetadataRepository,
            IEventLog eventLog)
        {
            // An empty set is returned as it is, without reading any column metadata.
            if (userFields.Count == 0)
                return userFields;

            var addressColumns = columnMetadataRepository.GetColumnMetadata(AddressTable);
            var accountColumns = columnMetadataRepository.GetColumnMetadata(AccountTable);

            return GetImportable(userFields, addressColumns, accountColumns, eventLog);
        }

        /// <summary>
        /// Builds a new UserFields holding only the fields that pass; the input is left unchanged.
        /// </summary>
        internal static UserFields GetImportable(UserFields userFields, ICollection<ColumnMetadata> addressColumns,
            ICollection<ColumnMetadata> accountColumns, IEventLog eventLog)
        {
            var result = new UserFields();
            foreach (var field in userFields)
            {
                var addressColumn = FindColumn(addressColumns, field.Key);
                var accountColumn = FindColumn(accountColumns, field.Key);

                string conflictReason;
                if (HasConflict(addressColumn, accountColumn, out conflictReason))
                {
                    eventLog.LogError("USER-Feld '" + field.Key + "'",
                        string.Format(Resources.AccountImportUserFieldFilter_ConflictNotImported,
                            AddressTable, AccountTable, conflictReason));
                    continue;
                }

                result[field.Key] = field.Value;
            }

            return result;
        }

        private static ColumnMetadata FindColumn(ICollection<ColumnMetadata> columns, string columnName)
        {
            // Names are compared case-insensitively under the current culture; a null column list
            // gives null and so no conflict.
            return columns?.FirstOrDefault(column =>
                column.ColumnName.Equals(columnName, System.StringComparison.CurrentCultureIgnoreCase));
        }

        public static bool HasConflict(ColumnMetadata addressColumn, ColumnMetadata accountColumn, out string conflictReason)
        {
            conflictReason = null;

            // A field missing from either table cannot conflict, so it is kept.
            if (addressColumn == null || accountColumn == null)
                return false;

            if (addressColumn.ClrType != accountColumn.ClrType)
            {
                conflictReason = string.Format(Resources.AccountImportUserFieldFilter_ConflictDataType,
                    addressColumn.NativeDbType, accountColumn.NativeDbType);
                return true;
            }

            if (addressColumn.IsNullable != accountColumn.IsNullable)
            {
                conflictReason = string.Format(Resources.AccountImportUserFieldFilter_ConflictNullable,
                    DescribeNullable(addressColumn), DescribeNullable(accountColumn));
                return true;
            }

            // Only the case where the account column is narrower counts as a conflict. Example:
            // address 50 and account 20 is a conflict, while address 20 and account 50 is not.
            if (addressColumn is TextColumn addressTextColumn && accountColumn is TextColumn accountTextColumn
                && IsNarrower(accountTextColumn, addressTextColumn))
            {
                conflictReason = string.Format(Resources.AccountImportUserFieldFilter_ConflictLength,
                    DescribeLength(addressTextColumn), DescribeLength(accountTextColumn));
                return true;
            }

            return false;
        }

        private static string DescribeNullable(ColumnMetadata column)
        {
            return column.IsNullable ? "NULL" : "NOT NULL";
        }

        private static bool IsNarrower(TextColumn textColumn, TextColumn comparand)
        {
            if (textColumn.MaxLength <= 0)
                return false; // "MAX" is never narrower than anything

            // A MaxLength of 0 or less stands for "MAX", so any limited column is narrower than a
            // MAX comparand, e.g. 50 against MAX.
            return comparand.MaxLength <= 0 || textColumn.MaxLength < comparand.MaxLength;
        }

        private static string DescribeLength(TextColumn textColumn)
        {
            return textColumn.MaxLength > 0
                ? textColumn.MaxLength.ToString(CultureInfo.CurrentCulture)
                : "MAX";
        }
    }
}
