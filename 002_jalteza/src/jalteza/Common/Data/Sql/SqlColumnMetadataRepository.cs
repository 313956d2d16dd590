/*
 * Reads SQL Server catalog views to describe the columns of one table or view, and turns each
 * catalog row into a typed column-metadata object. GetColumnMetadata builds a cache key. On a
 * miss, LoadColumnMetadata streams rows from GetMetadataRows, passes each through TryMap, and
 * keeps only the rows whose type has a mapping. The mappings are a case-insensitive dictionary
 * from SQL type name to a factory, built once in the constructor, and a subclass can add or
 * replace entries through OnCreateMappings. The cache is a static field, so every instance shares
 * it, and it is built with a ten-minute TimeSpan.
 */
using jalteza.Common.Data;
using jalteza.Common.Data.Caching;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Metadata;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace jalteza.Common.Data.Sql
{
    /// <summary>
    /// Implements IColumnMetadataRepository. Each SQL type name is mapped to a static factory that
    /// copies the shared row fields into a column type specific to that SQL type.
    /// </summary>
    internal class SqlColumnMetadataRepository : IColumnMetadataRepository
    {
        private readonly IDbConnectionFactory _dbConnectionFactory;
        /// <summary>
        /// Keys compare ignoring case. TryMap looks a row up first by its UserType and then by its
        /// SystemType.
        /// </summary>
        private readonly IDictionary<string, Func<ColumnMetadataRow, ColumnMetadata>> _mappings;

        /// <summary>
        /// The constructor reaches the virtual OnCreateMappings through CreateMappings. A subclass
        /// override therefore runs before the subclass constructor body, so it must not depend on
        /// state that body sets.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SqlColumnMetadataRepository(IDbConnectionFactory dbConnectionFactory)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _mappings = CreateMappings();
        }

        private IDictionary<string, Func<ColumnMetadataRow, ColumnMetadata>> CreateMappings()
        {
            var mappings = new Dictionary<string, Func<ColumnMetadataRow, ColumnMetadata>>(StringComparer.OrdinalIgnoreCase);
            // Uses indexer assignment, so a later call with the same type name replaces the
            // earlier factory instead of throwing on a duplicate key.
            void addMapping(string databaseUserType, Func<ColumnMetadataRow, ColumnMetadata> mapping)
            {
                mappings[databaseUserType] = mapping;
            }

            addMapping("bit", MapBooleanColumn);

            addMapping("smallint", MapInt16Column);
            addMapping("int", MapInt32Column);
            addMapping("bigint", MapInt64Column);

            addMapping("money", MapCurrencyColumn);
            addMapping("decimal", MapDecimalColumn);
            // decimal and numeric share one factory, and both produce a DecimalColumn.
            addMapping("numeric", MapDecimalColumn);

            addMapping("float", MapDoubleColumn);

            // datetime and datetime2 both produce a DateTimeColumn, while date gets its own
            // DateColumn factory.
            addMapping("datetime", MapDateTimeColumn);
            addMapping("datetime2", MapDateTimeColumn);
            addMapping("date", MapDateColumn);

            addMapping("uniqueidentifier", MapGuidColumn);

            // char, varchar, nchar and nvarchar use factories that pass false as the seventh
            // constructor argument. text and ntext use factories that pass true.
            addMapping("char", MapAnsiTextColumn);
            addMapping("text", MapVariableAnsiTextColumn);
            addMapping("varchar", MapAnsiTextColumn);
            addMapping("nchar", MapUnicodeTextColumn);
            addMapping("ntext", MapVariableUnicodeTextColumn);
            addMapping("nvarchar", MapUnicodeTextColumn);

            addMapping("timestamp", MapTimestampColumn);

            // The hook runs after every built-in entry, so a subclass mapping for an existing name
            // such as "int" wins over the built-in one.
            OnCreateMappings(addMapping);

            return mappings;
        }

        /// <summary>
        /// Does nothing by default. Overrides receive the same add function used above.
        /// </summary>
        protected virtual void OnCreateMappings(Action<string, Func<ColumnMetadataRow, ColumnMetadata>> addMappingAction) { }

        /// <summary>
        /// Static, so the cache is shared across all repositories regardless of which connection
        /// factory they were given.
        /// </summary>
        private static readonly ICache<ICollection<ColumnMetadata>> ColumnMetadataCache = new MemoryCache<ICollection<ColumnMetadata>>(
            TimeSpan.FromMinutes(10));

        public ICollection<ColumnMetadata> GetColumnMetadata(string tableName, string tableSchema = null)
        {
            // A schema of "dbo" with the table "Orders" gives the key "dbo.Orders". A null schema
            // gives "Orders", so these two calls use separate cache entries even if they resolve
            // to the same table.
            var tableKey = tableSchema != null ? $"{tableSchema}.{tableName}" : tableName;
            // The loader lambda ignores its key argument and uses the captured schema and table,
            // and it runs only when the key is missing.
            return ColumnMetadataCache.GetOrAdd(tableKey, _ => LoadColumnMetadata(tableSchema, tableName));
        }
        private ICollection<ColumnMetadata> LoadColumnMetadata(string tableSchema, string tableName)
        {
            // ToList enumerates the rows fully, so the connection is disposed before the result is
            // cached. Without it, the cache would hold a lazy query. A row whose user and system
            // types both lack a mapping is dropped without error. An unknown table name makes
            // OBJECT_ID return NULL, the WHERE clause matches nothing, and the result is an empty
            // list.
            return (from metadataRow in GetMetadataRows(tableSchema, tableName)
                    select TryMap(metadataRow)
                    into tuple
                    where tuple.Item1
                    select tuple.Item2).ToList();
        }

        /// <summary>
        /// An iterator method: the connection container and command are created only when
        /// enumeration begins, and are disposed when it ends or the enumerator is disposed.
        /// </summary>
        private IEnumerable<ColumnMetadataRow> GetMetadataRows(string tableSchema, string tableName)
        {
            using (var dbConnectionContainer = _dbConnectionFactory.CreateContainer())
            using (var command = dbConnectionContainer.CreateCommand())
            {
                // Columns come from either sys.tables or sys.views through the two LEFT JOINs and
                // ISNULL. systemTypes is joined on the column's system_type_id, giving the base
                // type name, while userTypes gives the declared type name. A charmaxlen of
                // 2147483647, the int maximum, becomes -1. The default definition has every
                // parenthesis and single quote removed, so "((0))" becomes "0" and "('abc')"
                // becomes "abc".
                command.CommandText =
                    @"SELECT 
schemas.name AS SchemaName
,ISNULL(tables.name, views.name) AS TableName
,cols.name AS ColumnName
,userTypes.name AS UserType
,systemTypes.name AS SystemType
,cols.precision AS Precision
,cols.scale AS Scale
,cols.is_identity AS IsIdentity
,cols.is_nullable AS IsNullable
,CASE WHEN ColumnProperty(cols.object_id, cols.name, 'charmaxlen') = 2147483647 THEN -1
 ELSE ColumnProperty(cols.object_id, cols.name, 'charmaxlen')
 END AS CharacterMaxLength
,REPLACE(REPLACE(REPLACE(defaults.definition, '(', ''), ')', ''), '''', '') AS DefaultValue
FROM sys.columns AS cols
LEFT JOIN sys.tables
ON tables.object_id = cols.object_id
LEFT JOIN sys.views
ON views.object_id = cols.object_id
INNER JOIN sys.schemas
ON schemas.schema_id = ISNULL(tables.schema_id, views.schema_id)
INNER JOIN sys.types AS systemTypes
ON systemTypes.user_type_id = cols.system_type_id
INNER JOIN sys.types AS userTypes
ON userTypes.user_type_id = cols.user_type_id
LEFT JOIN sys.default_constraints AS defaults
ON defaults.object_id = cols.default_object_id
WHERE cols.object_id = OBJECT_ID(@TableFullName)";

                // Schema "dbo" with table "Orders" gives "[dbo].[Orders]". Without a schema, the
                // bare name is passed on, and OBJECT_ID resolves it with its normal rules for
                // unqualified names.
                var tableFullName = tableSchema != null ? $"[{tableSchema}].[{tableName}]" : tableName;
                // Sent as a string parameter of length 256 rather than concatenated into the SQL
                // text.
                command.AppendStringParameter("TableFullName", 256, tableFullName);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Precision and Scale are read as bytes, matching the catalog's tinyint
                        // columns. Only CharacterMaxLength and DefaultValue are read as nullable.
                        yield return new ColumnMetadataRow(
                            reader.GetString("SchemaName"),
                            reader.GetString("TableName"),
                            reader.GetString("ColumnName"),
                            reader.GetString("UserType"),
                            reader.GetString("SystemType"),
                            reader.GetByte("Precision"),
                            reader.GetByte("Scale"),
                            reader.GetBoolean("IsIdentity"),
                            reader.GetBoolean("IsNullable"),
                            reader.GetNullableInt32("CharacterMaxLength"),
                            reader.GetNullableString("DefaultValue"));
                    }
                }
            }
        }

        /// <summary>
        /// Checking the user type first lets a mapping registered under an alias type's own name
        /// take precedence. Otherwise, an alias built on nvarchar falls back to the "nvarchar"
        /// entry via SystemType. With no match, the method returns (false, null), which
        /// LoadColumnMetadata filters out.
        /// </summary>
        internal Tuple<bool, ColumnMetadata> TryMap(ColumnMetadataRow metadataRow)
        {
            Func<ColumnMetadataRow, ColumnMetadata> mapper;
            if (_mappings.TryGetValue(metadataRow.UserType, out mapper) ||
                _mappings.TryGetValue(metadataRow.SystemType, out mapper))
            {
                return Tuple.Create(true, mapper(metadataRow));
            }
            return new Tuple<bool, ColumnMetadata>(false, null);
        }

        /// <summary>
        /// This and the other numeric and date factories copy the row unchanged, including
        /// Precision and Scale.
        /// </summary>
        private static BooleanColumn MapBooleanColumn(ColumnMetadataRow metadata)
        {
            return new BooleanColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static Int16Column MapInt16Column(ColumnMetadataRow metadata)
        {
            return new Int16Column(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static Int32Column MapInt32Column(ColumnMetadataRow metadata)
        {
            return new Int32Column(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static Int64Column MapInt64Column(ColumnMetadataRow metadata)
        {
            return new Int64Column(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static CurrencyColumn MapCurrencyColumn(ColumnMetadataRow metadata)
        {
            return new CurrencyColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static DecimalColumn MapDecimalColumn(ColumnMetadataRow metadata)
        {
            return new DecimalColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static DoubleColumn MapDoubleColumn(ColumnMetadataRow metadata)
        {
            return new DoubleColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static DateTimeColumn MapDateTimeColumn(ColumnMetadataRow metadata)
        {
            return new DateTimeColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        private static DateColumn MapDateColumn(ColumnMetadataRow metadata)
        {
            return new DateColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.Precision,
                metadata.Scale,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        /// <summary>
        /// The GUID column takes no precision or scale.
        /// </summary>
        private static GuidColumn MapGuidColumn(ColumnMetadataRow metadata)
        {
            return new GuidColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsIdentity,
                metadata.IsNullable,
                metadata.DefaultValue);
        }

        /// <summary>
        /// .Value requires CharacterMaxLength to be non-null, and throws InvalidOperationException
        /// otherwise. The query reports -1 rather than the int maximum for max-length columns.
        /// </summary>
        private static AnsiTextColumn MapAnsiTextColumn(ColumnMetadataRow metadata)
        {
            return new AnsiTextColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsIdentity,
                metadata.IsNullable,
                false,
                metadata.CharacterMaxLength.Value,
                metadata.DefaultValue);
        }

        /// <summary>
        /// Same as MapAnsiTextColumn except it passes true as the seventh argument. It is used only
        /// for "text".
        /// </summary>
        private static AnsiTextColumn MapVariableAnsiTextColumn(ColumnMetadataRow metadata)
        {
            return new AnsiTextColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsIdentity,
                metadata.IsNullable,
                true,
                metadata.CharacterMaxLength.Value,
                metadata.DefaultValue);
        }

        private static UnicodeTextColumn MapUnicodeTextColumn(ColumnMetadataRow metadata)
        {
            return new UnicodeTextColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsIdentity,
                metadata.IsNullable,
                false,
                metadata.CharacterMaxLength.Value,
                metadata.DefaultValue);
        }

        /// <summary>
        /// Keeps only the names, system type and nullability. Identity, default value and length
        /// are not passed.
        /// </summary>
        private static TimestampColumn MapTimestampColumn(ColumnMetadataRow metadata)
        {
            return new TimestampColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsNullable);
        }

        /// <summary>
        /// Same as MapUnicodeTextColumn except it passes true. It is used only for "ntext", and
        /// also needs a non-null CharacterMaxLength.
        /// </summary>
        private static UnicodeTextColumn MapVariableUnicodeTextColumn(ColumnMetadataRow metadata)
        {
            return new UnicodeTextColumn(
                metadata.SchemaName,
                metadata.TableName,
                metadata.ColumnName,
                metadata.SystemType,
                metadata.IsIdentity,
                metadata.IsNullable,
                true,
                metadata.CharacterMaxLength.Value,
                metadata.DefaultValue);
        }
    }
}
