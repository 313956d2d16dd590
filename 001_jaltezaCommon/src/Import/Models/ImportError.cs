/*
 * Records one failed row from TransformHandler: the exception raised while converting it and the
 * row's raw field values.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Import.Models
{
    [ComVisible(false)]
    public class ImportError
    {
        public ImportError(Exception exception, string[] data)
        {
            this.Exception = exception;
            this.Data = data;
        }

        public Exception Exception { get; private set; }

        public string[] Data { get; private set; }
    }
}
