using System;
using System.Collections.Generic;
using System.Data;

namespace jalteza.Common.Data
{
    /// <summary>
    /// A parameter value with its DbType, size, precision and scale, which are copied onto the
    /// command parameter.
    /// </summary>
    public class ExplicitParameter : IParameterTypeWrapper
    {
        private static readonly Dictionary<Type, DbType> DbTypes = new Dictionary<Type, DbType>
        {
            { typeof(string), DbType.String }, { typeof(short), DbType.Int16 }, { typeof(int), DbType.Int32 },
            { typeof(long), DbType.Int64 }, { typeof(byte), DbType.Byte }, { typeof(bool), DbType.Boolean },
            { typeof(decimal), DbType.Decimal }, { typeof(double), DbType.Double }, { typeof(float), DbType.Single },
            { typeof(DateTime), DbType.DateTime }, { typeof(Guid), DbType.Guid }, { typeof(byte[]), DbType.Binary }
        };

        /// <summary>
        /// Initializes the parameter; the DbType follows from the value's runtime type (Object
        /// for null or unknown types).
        /// </summary>
        public ExplicitParameter(object value) : this(value, GetDbType(value))
        {
        }

        /// <summary>
        /// Initializes the parameter with its DbType.
        /// </summary>
        public ExplicitParameter(object value, DbType dbType) : this(value, 0, 0, dbType)
        {
        }

        /// <summary>
        /// Initializes the parameter with its size and DbType.
        /// </summary>
        public ExplicitParameter(object value, int size, DbType dbType) : this(value, 0, 0, dbType)
        {
            Size = size;
        }

        /// <summary>
        /// Initializes the parameter with its precision, scale and DbType.
        /// </summary>
        public ExplicitParameter(object value, byte precision, byte scale, DbType dbType)
        {
            Value = value;
            Precision = precision;
            Scale = scale;
            DbType = dbType;
        }

        /// <summary>The value.</summary>
        public object Value { get; }

        /// <summary>The DbType.</summary>
        public DbType DbType { get; }

        /// <summary>The size (0: not set).</summary>
        public int Size { get; }

        /// <summary>The precision (0: not set).</summary>
        public byte Precision { get; }

        /// <summary>The scale (0: not set).</summary>
        public byte Scale { get; }

        private static DbType GetDbType(object value)
        {
            if (value == null || value == DBNull.Value)
                return DbType.Object;
            var type = value.GetType();
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            return DbTypes.TryGetValue(type, out var dbType) ? dbType : DbType.Object;
        }
    }
}
