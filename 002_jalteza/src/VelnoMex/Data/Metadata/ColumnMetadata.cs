/*
 * Describes one database column (location, native type, precision, scale, identity, nullability,
 * default) and converts values between database and property form. Subclasses supply the CLR and
 * DbType, which drive the conversions. Equality uses the concrete type plus column and table
 * names, ignoring schema.
 */
using System;
using System.Data;

namespace VelnoMex.Data.Metadata
{
   public abstract class ColumnMetadata : IEquatable<ColumnMetadata>
   {
      protected ColumnMetadata (string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
      {
         SchemaName = schemaName;
         TableName = tableName;
         ColumnName = columnName;
         NativeDbType = nativeDbType;
         Precision = precision;
         Scale = scale;
         IsIdentity = isIdentity;
         IsNullable = isNullable;
         DefaultValue = defaultValue;
      }

      public string SchemaName { get; }

      public string TableName { get; }

      public string ColumnName { get; }

      public byte Precision { get; }

      public byte Scale { get; }

      public bool IsIdentity { get; }

      public bool IsNullable { get; }

      public object DefaultValue { get; }

      public string NativeDbType { get; }

      public abstract Type ClrType { get; }

      public abstract DbType DbType { get; }

      public virtual object DbValueToPropertyValue (object dbValue)
      {
         // Both DBNull and null become null, so callers see a single "no value" marker.
         if (dbValue == DBNull.Value || dbValue == null)
            return null;

         // For example, a long read for an int ClrType is converted through IConvertible; a
         // mismatched value that is not IConvertible is returned unchanged.
         if (dbValue.GetType () != ClrType && dbValue is IConvertible convertible)
            return convertible.ToType (ClrType, null);

         return dbValue;
      }

      public virtual object PropertyValueToDbValue (object propertyValue) => propertyValue;

      public virtual object GetDefaultValueAsPropertyValue () => DefaultValue;

      // -- Equality

      public bool Equals (ColumnMetadata other)
      {
         // Two different subclasses never compare equal, even with the same table and column
         // names.
         if (other == null || GetType () != other.GetType ())
            return false;

         if (this == other)
            return true;

         return Equals (ColumnName, other.ColumnName) && Equals (TableName, other.TableName);
      }

      public override bool Equals (object other) => Equals (other as ColumnMetadata);

      /// <summary>
      /// Combines the same two names that Equals compares, so equal columns hash alike.
      /// </summary>
      public override int GetHashCode () => ColumnName.GetHashCode () ^ TableName.GetHashCode ();
   }
}
