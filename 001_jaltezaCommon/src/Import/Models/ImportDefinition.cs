using System.Collections.Generic;
using System.Text;


namespace jalteza.Common.Import.Models
{
    /// <summary>
    /// Describes how a file is split and mapped. Encoding and Delimiter must be set before reading.
    /// </summary>
    public class ImportDefinition
    {
        /// <summary>
        /// Gets or sets the file delimiter
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// Gets or sets the decimal separator
        /// </summary>
        public string DecimalSeparator { get; set; }

        /// <summary>
        /// Gets or sets the short date pattern
        /// </summary>
        public string ShortDatePattern { get; set; }

        /// <summary>
        /// Gets or sets the long date pattern
        /// </summary>
        public string LongDatePattern { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether the file has a header
        /// </summary>
        public bool HasHeader { get; set; }

        /// <summary>
        /// Gets or sets the file encoding
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets the offset specifying how many rows shall be skipped
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the import definition columns
        /// </summary>
        public List<ImportDefinitionColumn> Columns { get; set; }

        /// <summary>
        /// Gets or sets whether to allow incomplete datarows from the source file
        /// </summary>
        public bool AllowIncompleteDataRows { get; set; }
    }
}
