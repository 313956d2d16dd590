using jalteza.Common;
using jalteza.Common.Interop.Collections;
using jalteza.Common.Logging;
using jalteza.DataIssue.Common;
using jalteza.DataIssue.Engine;
using jalteza.DataIssue.Resources;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// A COM contract for data issues. Keep the Guid and the DispIds stable.
    /// </summary>
    [ComVisible(true)]
    [Guid("416417EA-0CA8-461F-911A-4B1378E5B559")]
    public interface IDataIssueManager
    {
        /// <summary>
        /// Löscht alle Issues eines Moduls, die den angegebenen ReferenceKey haben
        /// </summary>
        [DispId(1)]
        void DeleteByReferenceKey(Mandant client, Modules moduleId, Dictionary internalReferenceKey);

        /// <summary>
        /// Löscht alle Issues eines Moduls, die die angegebene Standard-Kategorie und den angegebenen ReferenceKey haben
        /// </summary>
        [DispId(2)]
        void DeleteByStandardCategoryAndReferenceKey(Mandant client, Modules moduleId, jalteza.DataIssue.Resources.Category internalCategory, Dictionary internalReferenceKey);

        /// <summary>
        /// Takes the category as a free string, whereas DispId 2 takes the standard Category type.
        /// </summary>
        [DispId(3)]
        void DeleteByCategoryAndReferenceKey(Mandant client, Modules moduleId, string internalCategory, Dictionary internalReferenceKey);

    }
}
