/*
 * Builds and runs the SELECT that reads shipping class detail rows. The abstract class stores the
 * query inputs, while subclasses supply the select text, the standard condition and the ordering.
 * Five ConditionField objects, each tied to one column, add optional filters. Callers set filters
 * through chained ConditionField calls, each returning the owning query, then call Execute.
 * Execute assembles the command in a fixed order, runs it and maps the rows into a
 * ShippingClassDetailCollection, or null when none came back.
 */
using System.Data;
using System.Data.Common;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Extensions;

namespace jalteza.Common.ShippingCostsCalculation
{
    internal abstract class ShippingClassQuery
    {
        private readonly DbConnection _connection;
        /// <summary>
        /// Values a subclass can use in its select text and standard condition; only the full
        /// constructor sets them.
        /// </summary>
        protected readonly short ClientId;
        protected readonly int ShippingClassId;
        protected readonly string CurrencyCode;
        protected readonly decimal Quantity;
        protected readonly decimal Amount;
        protected readonly decimal Weight;

        /// <summary>
        /// Creates no condition fields, so the filter properties stay null with this constructor.
        /// </summary>
        internal ShippingClassQuery()
        {
        }

        protected ShippingClassQuery(DbConnection connection, short clientId, int shippingClassId,
            string currencyCode, decimal quantity, decimal amount, decimal weight)
        {
            _connection = connection;
            ClientId = clientId;
            ShippingClassId = shippingClassId;
            CurrencyCode = currencyCode;
            Quantity = quantity;
            Amount = amount;
            Weight = weight;
            CreateConditionFields();
        }

        /// <summary>
        /// Fixes each field's column name, parameter name and parameter size; only Region is sent
        /// as a Unicode parameter, with size 16 against 10 for the others.
        /// </summary>
        private void CreateConditionFields()
        {
            PaymentCondition = new ConditionField(this, "Zahlungskond", "PaymentCondition", 10);
            Region = new ConditionField(this, "Land", "Region", 16) {IsUnicode = true};
            CustomerGroup = new ConditionField(this, "Kundengruppe", "CustomerGroup", 10);
            Shipper = new ConditionField(this, "Versand", "Shipper", 10);
            ShippingType = new ConditionField(this, "Lieferbedingung", "ShippingType", 10);
        }

        /// <summary>
        /// Sets only the connection; the query values keep their defaults of 0 and null.
        /// </summary>
        private protected ShippingClassQuery(DbConnection connection)
        {
            _connection = connection;
            CreateConditionFields();
        }

        public ConditionField PaymentCondition { get; private set; }
        public ConditionField Region { get; private set; }
        public ConditionField CustomerGroup { get; private set; }
        public ConditionField Shipper { get; private set; }
        public ConditionField ShippingType { get; private set; }
        public bool IgnorePaymentCondition { get; set; }

        /// <summary>
        /// Every filter is joined with AND, so the text written by InitSelectCommandText and
        /// AddStandardCondition must already end in a condition that AND can follow.
        /// </summary>
        internal virtual void AddQueryPart(DbCommand command, string part)
        {
            command.CommandText += " AND (" + part + ")";
        }

        internal virtual void AddStringParameter(DbCommand command, string parameterName, bool isUnicode, int size, string value)
        {
            // A field flagged IsUnicode is sent through the string helper, all others through the
            // ANSI helper.
            if (isUnicode)
            {
                command.AppendStringParameter(parameterName, size, value);
            }
            else
            {
                command.AppendAnsiStringParameter(parameterName, size, value);
            }
        }

        public ShippingClassDetailCollection Execute()
        {
            // The command and reader are disposed only after MapReader has read every row into the
            // collection.
            using (new OpenConnectionContainer(_connection))
            using (DbCommand command = CreateQueryCommand())
            using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
            {
                return MapReader(reader);
            }
        }

        private DbCommand CreateQueryCommand()
        {
            DbCommand command = _connection.CreateCommand();
            command.CommandType = CommandType.Text;
            // Order matters: select text, standard condition, then the field filters, and ORDER BY
            // last so it follows every condition. PaymentCondition is left out entirely when
            // IgnorePaymentCondition is set, whatever filter was chosen for it.
            InitSelectCommandText(command);
            AddStandardCondition(command);
            if (!IgnorePaymentCondition)
            {
                PaymentCondition.ApplyTo(command);
            }
            Region.ApplyTo(command);
            CustomerGroup.ApplyTo(command);
            Shipper.ApplyTo(command);
            ShippingType.ApplyTo(command);
            AddOrderBy(command);
            return command;
        }

        internal static ShippingClassDetailCollection MapReader(DbDataReader reader)
        {
            ShippingClassDetailCollection shippingClassCollection = null;
            // Returns null rather than an empty collection when the reader has no rows;
            // ShippingClassRepository.TryExecuteQuery treats null as no match.
            if (reader.HasRows)
            {
                shippingClassCollection = new ShippingClassDetailCollection();
                while (reader.Read())
                {
                    shippingClassCollection.AddDetail(reader.GetNullableString("Zahlungskond"),
                        reader.GetDecimal("Preis"), reader.GetDecimal("Zusatzkosten"),
                        reader.GetNullableString("Versand"),
                        reader.GetNullableString("Lieferbedingung"), reader.GetInt32("ZuschlagID"),
                        reader.GetBoolean("IstStandard"));
                }
            }
            return shippingClassCollection;
        }

        protected abstract void InitSelectCommandText(DbCommand command);

        protected abstract void AddStandardCondition(DbCommand command);

        protected abstract void AddOrderBy(DbCommand command);

        public class ConditionField
        {
            /// <summary>
            /// NoFilter is the enum's default value, so a field never touched adds nothing to the
            /// command.
            /// </summary>
            private enum FilterState
            {
                NoFilter,
                IsSet,
                IsNotSet,
                Is
            }

            protected ShippingClassQuery Query;
            private readonly string _fieldName;
            private readonly string _parameterName;
            private readonly int _parameterSize;
            private FilterState _filterState;
            private string _fieldValue;

            internal ConditionField(ShippingClassQuery query, string fieldName, string parameterName, int parameterSize)
            {
                Query = query;
                _fieldName = fieldName;
                _parameterName = parameterName;
                _parameterSize = parameterSize;
                IsUnicode = false;
            }

            public bool IsUnicode { get; set; }

            /// <summary>
            /// IsSet, IsNotSet and Is each replace the previous state, so the last call on a field
            /// wins; returning the query lets calls go on with another field, as in
            /// query.Region.IsNotSet().CustomerGroup.Is(x).
            /// </summary>
            public ShippingClassQuery IsSet()
            {
                _filterState = FilterState.IsSet;
                return Query;
            }

            public ShippingClassQuery IsNotSet()
            {
                _filterState = FilterState.IsNotSet;
                return Query;
            }

            public ShippingClassQuery Is(string value)
            {
                _filterState = FilterState.Is;
                _fieldValue = value;
                return Query;
            }

            internal void ApplyTo(DbCommand command)
            {
                switch (_filterState)
                {
                    case FilterState.IsSet:
                        Query.AddQueryPart(command, _fieldName + " IS NOT NULL");
                        break;
                    case FilterState.IsNotSet:
                        Query.AddQueryPart(command, _fieldName + " IS NULL");
                        break;
                    // The value travels as a named parameter, not inside the SQL text; the
                    // parameter name also serves as the placeholder after @.
                    case FilterState.Is:
                        Query.AddQueryPart(command, _fieldName + "=@" + _parameterName);
                        Query.AddStringParameter(command, _parameterName, IsUnicode, _parameterSize, _fieldValue);
                        break;
                }
            }
        }
    }
}
