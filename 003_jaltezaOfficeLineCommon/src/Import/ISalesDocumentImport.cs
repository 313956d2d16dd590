using jalteza.Common.Import.Models;
using Sagede.OfficeLine.Wawi.BelegEngine;
using System;
using System.Collections.Generic;

namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// The sales counterpart of IPurchaseDocumentImport, with the same three hooks typed to sales
    /// data.
    /// </summary>
    public interface ISalesDocumentImport : jalteza.Common.Import.Models.ISalesDocumentImport
    {
        /// <summary>
        /// Gets or sets the callback which is invoked after a document position is created.
        /// </summary>
        Action<Beleg, BelegPosition, SalesDocumentLineData> BeforeAddPositionCallback { get; set; }

        /// <summary>
        /// Gets or sets the callback which is invoked before a document is saved.
        /// </summary>
        Func<Beleg, SalesDocumentData, bool> BeforeSaveDocumentCallback { get; set; }

        /// <summary>
        /// Gets or sets the callback which is invoked after a document was saved.
        /// </summary>
        Action<Beleg, SalesDocumentData, IList<SalesDocumentLineImportResult>> AfterSaveDocumentCallback { get; set; }

    }
}
