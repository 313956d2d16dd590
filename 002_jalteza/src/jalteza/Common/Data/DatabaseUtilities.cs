/*
 * Answers questions about tables and columns (whether they exist, and a column's maximum length,
 * native type, precision and scale) from column metadata that a repository loads. It also gets new
 * identifiers from a stored procedure. Both caches are static, so every instance shares them, and
 * their keys are server, database, table and column names in upper case, so lookups ignore letter
 * case. A table's columns are loaded on the first miss and then kept for the life of the process.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data
{
	internal abstract class DatabaseUtilities : IDatabaseUtilities
	{
		protected readonly IClientContext ClientContext;
		protected readonly IColumnMetadataRepository ColumnMetadataRepository;

		protected DatabaseUtilities(IClientContext clientContext, IColumnMetadataRepository columnMetadataRepository)
		{
			ClientContext = clientContext;
			ColumnMetadataRepository = columnMetadataRepository;
		}

		/// <summary>
		/// Also holds null entries for columns that were looked up but do not exist, so repeated
		/// misses do not reload the table.
		/// </summary>
		static readonly Dictionary<string, ColumnMetadata> ColumnMetadataCache = new Dictionary<string, ColumnMetadata>();
		static readonly Dictionary<string, bool> TableExistsCache = new Dictionary<string, bool>();

		public bool TableExists(string tableName)
		{
			var tableCacheKey = BuildTableCacheKey(tableName);
			// Locks on the column cache, the same object GetColumnMetadata locks, so both caches
			// are read and written under one lock.
			lock (ColumnMetadataCache)
			{
				if (!TableExistsCache.ContainsKey(tableCacheKey))
				{
					var columns = ColumnMetadataRepository.GetColumnMetadata(tableName, null);
					// A table counts as existing when the repository returns at least one column
					// for it. The answer is cached whether it is true or false.
					TableExistsCache.Add(tableCacheKey, columns.Any());
				}
				return TableExistsCache[tableCacheKey];
			}
		}

		public bool TableFieldExists(string tableName, string columnName)
		{
			return GetColumnMetadata(tableName, columnName) != null;
		}

		public int GetColumnMaxLength(string tableName, string columnName)
		{
			// A missing or non-text column gives 0. A negative stored length becomes int.MaxValue,
			// so -1 gives 2147483647.
			int maxLength = (GetColumnMetadata(tableName, columnName) as TextColumn)?.MaxLength ?? 0;
			return (maxLength >= 0) ? maxLength : int.MaxValue;
		}

		public string GetColumnType(string tableName, string columnName)
		{
			return GetColumnMetadata(tableName, columnName)?.NativeDbType;
		}

		public byte GetColumnPrecision(string tableName, string columnName)
		{
			var columnMetadata = GetColumnMetadata(tableName, columnName);
			if (columnMetadata == null)
				return 0;

			return columnMetadata.Precision;
		}

		public byte GetColumnScale(string tableName, string columnName)
		{
			var columnMetadata = GetColumnMetadata(tableName, columnName);
			if (columnMetadata == null)
				return 0;

			return columnMetadata.Scale;
		}

		private ColumnMetadata GetColumnMetadata(string tableName, string columnName)
		{
			var tableFieldCacheKey = BuildTableFieldCacheKey(tableName, columnName);
			var tableCacheKey = BuildTableCacheKey(tableName);

			lock (ColumnMetadataCache)
			{
				// On a miss, every column of the table is cached, not just the one asked for, so
				// later lookups of other columns in that table hit the cache. The table-exists
				// flag is filled in at the same time.
				if (!ColumnMetadataCache.ContainsKey(tableFieldCacheKey))
				{
					var columns = ColumnMetadataRepository.GetColumnMetadata(tableName, null);
					foreach (var column in columns)
						ColumnMetadataCache[BuildTableFieldCacheKey(tableName, column.ColumnName)] = column;
					if (!TableExistsCache.ContainsKey(tableCacheKey))
						TableExistsCache.Add(tableCacheKey, columns.Any());
				}

				// If the column is still absent after loading, a null entry records that. Callers
				// then get null and return their defaults of 0, null or false.
				if (!ColumnMetadataCache.ContainsKey(tableFieldCacheKey))
					ColumnMetadataCache.Add(tableFieldCacheKey, null);

				return ColumnMetadataCache[tableFieldCacheKey];
			}
		}

		/// <summary>
		/// Runs the spSysTan stored procedure with the table name, the client number and an
		/// increment of 1, and returns the integer from the Tan output parameter. The connection is
		/// wrapped in OpenConnectionContainer for the duration of the call.
		/// </summary>
		public int GetIdentifier(string tableName, short client)
		{
			using (new OpenConnectionContainer(ClientContext.DbConnection))
			using (var command = ClientContext.DbConnection.CreateCommand())
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.CommandText = "spSysTan";

				command.AppendAnsiStringParameter("Table", 64, tableName);
				command.AppendInt16Parameter("Mandant", client);
				command.AppendInt32Parameter("Increment", 1);
				command.AppendInt32OutputParameter("Tan");

				command.ExecuteNonQuery();

				return (int) command.Parameters["Tan"].Value;
			}
		}

		private string BuildTableFieldCacheKey(string tableName, string columnName)
		{
			// A null DataSource adds an empty segment; Database and the names are upper-cased, so
			// "Kunden"/"Nr" and "KUNDEN"/"nr" share one key. A null table or column name throws.
			return ClientContext.DbConnection.DataSource?.ToUpper() + "|" + ClientContext.DbConnection.Database.ToUpper() + "|" + tableName.ToUpper() + "|" + columnName.ToUpper();
		}

		private string BuildTableCacheKey(string tableName)
		{
			return ClientContext.DbConnection.DataSource?.ToUpper() + "|" + ClientContext.DbConnection.Database.ToUpper() + "|" + tableName.ToUpper();
		}
	}
}
