using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents a key-value-pair.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8d5e7db9-f388-4278-91e9-e1d230b38e9f")]
    public class KeyValuePair : IKeyValuePair
    {
        /// <summary>
        /// COM needs a public parameterless constructor, so callers create the pair empty and fill
        /// it through Init or the setters.
        /// </summary>
        public KeyValuePair()
        {
        }

        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Init(string key, string value)
        {
            // Init overwrites both values, so one instance can be reused for several pairs.
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }
}
