/*
 * Output of a delimited-text transform: converted entries, failed rows as ImportError, and header
 * fields. Entries and Errors start empty; Headers stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Import.Models
{
    [ComVisible(false)]
    public class TransformResult<T>
    {
        public TransformResult()
        {
            this.Entries = new List<T>();
            this.Errors = new List<ImportError>();
        }

        public List<T> Entries { get; set; }

        public List<string> Headers { get; set; }

        public List<ImportError> Errors { get; set; }
    }
}
