namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Sort is one-based: column 1 maps to field index 0, and a Sort of 0 or less fails every row.
    /// </summary>
    public class ImportDefinitionColumn
    {
        /// <summary>
        /// Gets or sets the column index
        /// </summary>
        public short Sort { get; set; }

        /// <summary>
        /// Gets or sets the target property name
        /// </summary>
        public string PropertyName { get; set; }
    }
}
