/*
 * Dictionary of user field values whose keys compare case-insensitively under the current culture.
 * GetFieldValue prefixes the name with USER_, so "Herkunftsland" looks up USER_Herkunftsland. A
 * missing key gives default(T), and a stored value of another type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace jalteza.Common.Import.Models
{
    [Serializable]
    public class UserFields : Dictionary<string, object>
    {
        public UserFields()
            : base(StringComparer.CurrentCultureIgnoreCase)
        {
        }

        protected UserFields(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public T GetFieldValue<T>(T fieldName)
        {
            var key = string.Format("USER_{0}", fieldName);

            return !ContainsKey(key) ? default(T) : (T) this[key];
        }
    }
}
