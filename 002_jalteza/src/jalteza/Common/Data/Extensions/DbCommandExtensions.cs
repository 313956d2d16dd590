using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;
using jalteza.Common.Data.Metadata;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace jalteza.Common.Data.Extensions
{
    /// <summary>
    /// Provides strongly typed overloads for setting command parameter values.
    /// </summary>
    public static class DbCommandExtensions
    {

        /// <summary>
        /// Turns each public property of the object (typically an anonymous type) into a parameter
        /// named after the property, so new { Id = 5 } becomes parameter "Id" with value 5. A null
        /// argument throws on GetType.
        /// </summary>
        public static void AppendParameters(this DbCommand command, Object parameterValues)
        {

            // Property names are unique per type, so ToDictionary cannot hit a duplicate key here;
            // indexed properties would fail in GetValue because no index is passed.
            Dictionary<string, Object> values = parameterValues.GetType().GetProperties().Select(pi => new KeyValuePair<string, Object>(pi.Name, pi.GetValue(parameterValues, null))).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            command.AppendParameters(values);
        }

        /// <summary>
        /// A null dictionary adds nothing. Each entry goes through ExplicitParameter, so the
        /// DbType, size, precision and scale come from that constructor rather than from the
        /// caller.
        /// </summary>
        public static void AppendParameters(this DbCommand command, Dictionary<string, Object> parameterValues)
        {
            if (parameterValues == null)
                return;

            foreach (var parameterValue in parameterValues)
            {
                command.AppendExplicitParameter(parameterValue.Key, new ExplicitParameter(parameterValue.Value));
            }
        }

        /// <summary>
        /// Resolves the <paramref name="implicitParameter"/>.
        /// </summary>
        /// <remarks>
        /// Uses <see cref="IColumnMetadataRepository"/> to determine the <see cref="DbType">DbType</see>.
        /// </remarks>
        internal static ExplicitParameter ResolveImplicitParameter(ImplicitParameter implicitParameter, IColumnMetadataRepository columnMetadataRepository)
        {
            // Column names are matched case-insensitively; the first match wins if the metadata
            // lists a name twice.
            var metadata = columnMetadataRepository.GetColumnMetadata(implicitParameter.TableName).FirstOrDefault(c => c.ColumnName.Equals(implicitParameter.ColumnName, StringComparison.InvariantCultureIgnoreCase));

            // An unknown column fails here instead of sending a parameter with a guessed type.
            if (metadata == null)
                throw new MissingFieldException("Fehler beim Ermitteln des DatenTyps der Spalte " + implicitParameter.ColumnName + " in Tabelle " + implicitParameter.TableName);

            
            return CreateExplicitParameter(metadata, implicitParameter.Value);
        }

        /// <summary>
        /// The value is first converted to its database form, then wrapped with the facets matching
        /// the column kind: text columns carry a max length, currency columns only a type, every
        /// other column carries precision and scale.
        /// </summary>
        internal static ExplicitParameter CreateExplicitParameter(this ColumnMetadata columnMetadata, object value)
        {
            value = columnMetadata.PropertyValueToDbValue(value);

            // Order matters if a column type derives from another; the more specific checks must
            // come before the general fallback.
            if(columnMetadata is TextColumn)
            { 
                var textColumn = (TextColumn)columnMetadata;
                return new ExplicitParameter(value, textColumn.MaxLength, textColumn.DbType);
            }

            if (columnMetadata is CurrencyColumn)
            {
                var currencyColumn = (CurrencyColumn)columnMetadata;
                return new ExplicitParameter(value, currencyColumn.DbType);
            }
            
            return new ExplicitParameter(value, columnMetadata.Precision, columnMetadata.Scale, columnMetadata.DbType);
        }


        public static DbParameter AppendBooleanParameter(this DbCommand command, string name, bool? value)
        {
            return command.CreateAndAddParameter(name, DbType.Boolean, value);
        }

        public static DbParameter AppendStringParameter(this DbCommand command, string name, string value)
        {
            return command.CreateAndAddParameter(name, DbType.String, value);
        }

        public static DbParameter AppendAnsiStringParameter(this DbCommand command, string name, string value)
        {

            return command.CreateAndAddParameter(name, DbType.AnsiString, value);
        }

        /// <summary>
        /// Appends a String parameter to the command.
        /// </summary>
        /// <param name="command">The command to which the parameter should be appended.</param>
        /// <param name="name">The name of the parameter to be appended.</param>
        /// <param name="value">The value of the parameter to be appended.</param>
        /// <param name="size">The maximum size, in bytes, of the data within the column.</param>
        public static DbParameter AppendStringParameter(this DbCommand command, string name, int size, string value)
        {
            var parameter = command.CreateAndAddParameter(name, DbType.String, value);
            parameter.Size = size;
            return parameter;
        }

        /// <summary>
        /// Appends an AnsiString parameter to the command.
        /// </summary>
        /// <param name="command">The command to which the parameter should be appended.</param>
        /// <param name="name">The name of the parameter to be appended.</param>
        /// <param name="value">The value of the parameter to be appended.</param>
        /// <param name="size">The maximum size, in bytes, of the data within the column.</param>
        public static DbParameter AppendAnsiStringParameter(this DbCommand command, string name, int size, string value)
        {
            var parameter = command.CreateAndAddParameter(name, DbType.AnsiString, value);
            parameter.Size = size;

            return parameter;
        }


        public static DbParameter AppendInt32Parameter(this DbCommand command, string name, int? value)
        {
            return command.CreateAndAddParameter(name, DbType.Int32, value);
        }

        public static DbParameter AppendInt64Parameter(this DbCommand command, string name, long? value)
        {
            return command.CreateAndAddParameter(name, DbType.Int64, value);
        }

        public static DbParameter AppendInt16Parameter(this DbCommand command, string name, short? value)
        {
            return command.CreateAndAddParameter(name, DbType.Int16, value);
        }


        public static DbParameter AppendDateParameter(this DbCommand command, string name, DateTime? value)
        {
            return command.CreateAndAddParameter(name, DbType.DateTime, value);
        }

        /// <summary>
        /// Appends a Decimal paramter to the command.
        /// </summary>
        /// <param name="command">The command to which the parameter should be appended.</param>
        /// <param name="name">The name of the parameter to be appended.</param>
        /// <param name="value">The value of the parameter to be appended.</param>
        public static DbParameter AppendDecimalParameter(this DbCommand command, string name, decimal? value)
        {
            // Precision and scale of zero are passed on to the parameter as they stand; the
            // provider decides how to treat them.
            return command.AppendDecimalParameter(name, 0, 0, value);
        }

        /// <summary>
        /// Appends a Decimal parameter to the command.
        /// </summary>
        /// <param name="command">The command to which the parameter should be appended.</param>
        /// <param name="name">The name of the parameter to be appended.</param>
        /// <param name="precision">The precision of the parameter to be appended.</param>
        /// <param name="scale">The scale of the parameter to be appended.</param>
        /// <param name="value">The value of the parameter to be appended.</param>
        public static DbParameter AppendDecimalParameter(this DbCommand command, string name, byte precision, byte scale, decimal? value)
        {
            // Precision and scale are set after the parameter is added, which still takes effect
            // because the same parameter object is in the collection.
            var parameter = command.CreateAndAddParameter(name, DbType.Decimal, value);
            parameter.Precision = precision;
            parameter.Scale = scale;

            return parameter;
        }

        public static DbParameter AppendCurrencyParameter(this DbCommand command, string name, decimal? value)
        {
            return command.CreateAndAddParameter(name, DbType.Currency, value);
        }

        public static DbParameter AppendDoubleParameter(this DbCommand command, string name, double? value)
        {
            return command.CreateAndAddParameter(name, DbType.Double, value);
        }

        public static DbParameter AppendGuidParameter(this DbCommand command, string name, Guid? value)
        {
            return command.CreateAndAddParameter(name, DbType.Guid, value);
        }

        /// <summary>
        /// Size, precision and scale are always copied from the explicit parameter, even when they
        /// are zero, overwriting any facet the provider inferred.
        /// </summary>
        internal static DbParameter AppendExplicitParameter(this DbCommand command, string name, ExplicitParameter explicitParameter)
        {
            var parameter = command.CreateAndAddParameter(name, explicitParameter.DbType, explicitParameter.Value);
            parameter.Size = explicitParameter.Size;
            parameter.Precision = explicitParameter.Precision;
            parameter.Scale = explicitParameter.Scale;

            return parameter;
        }

        /// <summary>
        /// Every input parameter goes through here so a null value is stored as DBNull.Value;
        /// ADO.NET does not send a plain null as SQL NULL.
        /// </summary>
        private static DbParameter CreateAndAddParameter(this DbCommand command, string name, DbType dbType, Object value)
        {
            var parameter = command.CreateParameter();
            parameter.Direction = ParameterDirection.Input;
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = (value == null) ? DBNull.Value : value;

            command.Parameters.Add(parameter);
            return parameter;
        }



        /// <summary>
        /// Appends an output Int32 parameter to the command.
        /// </summary>
        /// <param name="command">The command to which the parameter should be appended.</param>
        /// <param name="name">The name of the parameter to be appended.</param>
        public static DbParameter AppendInt32OutputParameter(this DbCommand command, string name)
        {
            return command.CreateOutputParamter(name, DbType.Int32);
        }

        /// <summary>
        /// Output parameters get no value; it is read from the parameter after the command has
        /// executed.
        /// </summary>
        private static DbParameter CreateOutputParamter(this DbCommand command, string name, DbType dbType)
        {
            var parameter = command.CreateParameter();
            parameter.Direction = ParameterDirection.Output;
            parameter.ParameterName = name;
            parameter.DbType = dbType;

            command.Parameters.Add(parameter);
            return parameter;
        }



        public static DbParameter AppendInt32ReturnParameter(this DbCommand command, string name)
        {
            return command.CreateReturnParamter(name, DbType.Int32);
        }

        /// <summary>
        /// Return-value parameters receive the stored procedure's return code after execution; only
        /// one per command is meaningful.
        /// </summary>
        private static DbParameter CreateReturnParamter(this DbCommand command, string name, DbType dbType)
        {
            var parameter = command.CreateParameter();
            parameter.Direction = ParameterDirection.ReturnValue;
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            command.Parameters.Add(parameter);
            return parameter;
        }

       

        /// <summary>
        /// The named parameter must already exist on the command; an unknown name throws from the
        /// collection indexer.
        /// </summary>
        public static void SetParameterValue(this DbCommand command, string name, String value)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if (value == null)
                command.Parameters[name].Value = DBNull.Value;
            else
                command.Parameters[name].Value = value;
        }

        public static void SetParameterValue<T>(this DbCommand command, string name, T value) where T : struct
        {
            if (command == null)
                throw new ArgumentNullException("command");

            command.Parameters[name].Value = value;
        }

        /// <summary>
        /// Null maps to DBNull.Value; otherwise the call binds to the struct overload because
        /// value.Value is a T, not a T?.
        /// </summary>
        public static void SetParameterValue<T>(this DbCommand command, string name, T? value) where T : struct
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if (value == null)
                command.Parameters[name].Value = DBNull.Value;
            else
                command.SetParameterValue(name, value.Value);
        }


        /// <summary>
        /// Delegates to the parameter descriptor, which decides type and facets for the given
        /// value.
        /// </summary>
        internal static DbParameter AddParameter<T>(this DbCommand command, DatabaseParameter<T> parameter, T value)
        {
            return parameter.AppendToCommand(command, value);
        }
    }
}
