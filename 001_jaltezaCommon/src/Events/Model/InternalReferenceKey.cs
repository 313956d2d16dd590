using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using jalteza.Common.Models;

namespace jalteza.Common.Events.Model
{
    /// <summary>
    /// A key made of named parts, serialized as ;key:="value";key:="value"; in sorted key order.
    /// </summary>
    public class InternalReferenceKey : IEnumerable<string>
    {
        /// <summary>
        /// Sorted so the serialized text does not depend on insertion order. Keys compare
        /// case-insensitively in the current culture, so "Id" and "ID" are the same key.
        /// </summary>
        private readonly SortedList<string, string> _parts;

        /// <summary>
        /// Erzeuge eine neue Instanz von <see cref="InternalReferenceKey"/>.
        /// </summary>
        /// <param name="keyValues">Key-Value-Paare, die die Bestandteile des Referenzschlüssels bilden</param>
        public InternalReferenceKey(IEnumerable<KeyValuePair<string, string>> keyValues)
        {
            // A null sequence, a duplicate key, or two keys equal apart from case throw
            // ArgumentException or ArgumentNullException.
            _parts = new SortedList<string, string>(keyValues.ToDictionary(kv => kv.Key, kv => kv.Value), StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Erzeuge eine neue Instanz von <see cref="InternalReferenceKey"/>.
        /// </summary>
        public InternalReferenceKey()
        {
            _parts = new SortedList<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Die Bestandteile des Schlüssels
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                // Keys and values are written unchanged. For example, the parts B=1 and a=2 give
                // a:="2" then B:="1".
                return _parts.Select(kv =>
                    kv.Key + ":=\"" + kv.Value + "\"");
            }
        }

        /// <summary>
        /// Die Anzahl der Bestandteile des Schlüssels
        /// </summary>
        public int PartsCount { get { return _parts.Count; } }

        private string Value
        {
            get
            {
                // An empty key serializes to the empty string, which TryParse maps back to an
                // empty key.
                if (_parts.Count == 0) { return string.Empty; }

                var sb = new StringBuilder(";");
                sb.Append(string.Join(";", Values));
                sb.Append(";");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Einen weiteren Schlüsselbestandteil hinzufügen.
        /// </summary>
        /// <param name="key">Der Schlüssel</param>
        /// <param name="value">Der Wert</param>
        public void Add(string key, string value)
        {
            // Throws ArgumentException for a key already present, ignoring case.
            _parts.Add(key, value);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Parst eine Referenzschlüssel und erzeugt dabei ein <see cref="InternalReferenceKey"/>-Objekt
        /// </summary>
        /// <param name="serializedValue">Der Referenzschlüssel</param>
        /// <param name="internalReferenceKey">Das <see cref="InternalReferenceKey"/>-Objekt.</param>
        /// <returns><see langword="true"/>, falls der Schlüssel geparst werden konnte, ansonsten <see langword="false"/></returns>
        public static bool TryParse(string serializedValue, out InternalReferenceKey internalReferenceKey)
        {
            internalReferenceKey = null;

            // Null fails, leaving the out value null. The empty string below yields an empty key.
            if (serializedValue == null) { return false; }

            if (serializedValue.Length == 0)
            {
                internalReferenceKey = new InternalReferenceKey();
                return true;
            }

            // The whole text must match: a leading ';', then each part followed by ';'. Keys
            // cannot contain ';'.
            var match = SerializedValueExpression.Match(serializedValue);
            if (!match.Success) { return false; }

            // Each repetition of the pattern adds one capture to both groups, so keys[i] belongs
            // with values[i].
            var keys = match.Groups["key"].Captures;
            var values = match.Groups["value"].Captures;

            var ik = new InternalReferenceKey();
            try
            {
                for (var i = 0; i < keys.Count; ++i)
                {
                    ik.Add(keys[i].Value, values[i].Value);
                }
            }
            catch (ArgumentException)
            {
                // A key repeated in the text, ignoring case, makes Add throw; this counts as a
                // failed parse.
                return false;
            }

            internalReferenceKey = ik;
            return true;
        }

        /// <inheritdoc />
        public IEnumerator<string> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        /// <summary>
        /// Der serialisierte Referenzschlüssel.
        /// </summary>
        /// <param name="internalReferenceKey">Das <see cref="InternalReferenceKey"/>-Objekt, das konvertiert werden soll</param>
        public static implicit operator string(InternalReferenceKey internalReferenceKey)
        {
            // A null key converts to null, an empty key to the empty string.
            return internalReferenceKey == null ? null : internalReferenceKey.Value;
        }

        /// <summary>
        /// Singleline lets the '.' in a value also match line breaks.
        /// </summary>
        private static readonly Regex SerializedValueExpression = new Regex(@"^(?:;(?<key>[^;]+?):=""(?<value>.*?)"")+;$", RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }
}
