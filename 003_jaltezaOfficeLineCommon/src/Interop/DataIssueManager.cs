/*
 * COM-visible service that deletes the data issues of a Mandant and module, filtered by a
 * reference key and optionally by a standard Category or a free category string. Each delete runs
 * through the Mandant Execute extension, which resolves IDataIssueRepository from a fresh client
 * context, so any exception is logged there instead of reaching the COM caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common;
using jalteza.Common.Collections.Tools;
using jalteza.Common.Events;
using jalteza.Common.Events.Data;
using jalteza.Common.Events.Model;
using jalteza.DataIssue.Resources;
using Sagede.OfficeLine.Interop90;

namespace jalteza.OfficeLine.Common.Interop
{
    [Guid("51457D0F-D0C7-4DE2-AB9D-5AF16AE7F912")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DataIssueManager : IDataIssueManager
    {
        #region Implementierung von IDataIssueManager

        public void DeleteByReferenceKey(Mandant client, Modules moduleId, jalteza.Common.Interop.Collections.Dictionary internalReferenceKey)
        {
            client.Execute<IDataIssueRepository>(moduleId, nameof(DataIssueManager), repository =>
            {
                // The Mandant's nId is the client id given to the repository, and the reference
                // key is built inside the lambda, so a null dictionary also ends in a logged error
                // rather than a thrown one.
                repository.Delete(client.nId, moduleId, CreateInternalReferenceKey(internalReferenceKey));
            });
        }

        public void DeleteByStandardCategoryAndReferenceKey(Mandant client, Modules moduleId, Category internalCategory, jalteza.Common.Interop.Collections.Dictionary internalReferenceKey)
        {
            client.Execute<IDataIssueRepository>(moduleId, nameof(DataIssueManager), repository =>
            {
                // The repository.Delete overload is picked by the category's static type: the enum
                // Category here, a string in the next method.
                repository.Delete(client.nId, moduleId, internalCategory, CreateInternalReferenceKey(internalReferenceKey));
            });
        }

        public void DeleteByCategoryAndReferenceKey(Mandant client, Modules moduleId, string internalCategory, jalteza.Common.Interop.Collections.Dictionary internalReferenceKey)
        {
            client.Execute<IDataIssueRepository>(moduleId, nameof(DataIssueManager), repository =>
            {
                repository.Delete(client.nId, moduleId, internalCategory, CreateInternalReferenceKey(internalReferenceKey));
            });
        }

        /// <summary>
        /// Converts the COM dictionary into a reference key, taking every key, whatever the type
        /// of its value, with the value as a string.
        /// </summary>
        private static InternalReferenceKey CreateInternalReferenceKey(jalteza.Common.Interop.Collections.Dictionary keyValuePairs)
        {
            return new InternalReferenceKey(
                from pair in keyValuePairs.RealObject
                select new KeyValuePair<string, string>(pair.Key, System.Convert.ToString(pair.Value.Value)));
        }
        #endregion
    }
}
