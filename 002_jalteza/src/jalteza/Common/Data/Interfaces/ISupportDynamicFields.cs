using System.Collections.Generic;

namespace jalteza.Common.Data.Interfaces
{
    /// <summary>
    /// Abstraction for a dynamic fields
    /// </summary>
    public interface ISupportDynamicFields
    {
        /// <summary>
        /// Gets a dictionary keyed by the dynamic field names
        /// </summary>
        /// <value>
        /// The dynamic fields.
        /// </value>
        IDictionary<string, object> DynamicFields { get; set; }
    }
}
