using jalteza.Common.Import.Models;
using Sagede.OfficeLine.Wawi.BelegEngine;
using System;
using System.Collections.Generic;

namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// Adds Office Line specific hooks to the shared purchase import. Each hook receives the Beleg
    /// being built, so callers can change it before it is stored.
    /// </summary>
    public interface IPurchaseDocumentImport : jalteza.Common.Import.Models.IPurchaseDocumentImport
    {
        /// <summary>
        /// Gets or sets the callback which is invoked after a document position is created.
        /// </summary>
        Action<Beleg, BelegPosition, PurchaseDocumentLineData> BeforeAddPositionCallback { get; set; }

        /// <summary>
        /// Gets or sets the callback which is invoked before a document is saved.
        /// </summary>
        Func<Beleg, PurchaseDocumentData, bool> BeforeSaveDocumentCallback { get; set; }

        /// <summary>
        /// Gets or sets the callback which is invoked after a document was saved.
        /// </summary>
        Action<Beleg, PurchaseDocumentData, IList<PurchaseDocumentLineImportResult>> AfterSaveDocumentCallback { get; set; }

    }
}
