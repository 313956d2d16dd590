/*
 * Reads, upserts and deletes data issues identified by module, category and an internal reference
 * key; each member that takes a category has one overload for a string and one for the Category
 * type.
 */
using System.Collections.Generic;
using jalteza.Common.Events.Model;
using jalteza.DataIssue.Resources;

namespace jalteza.Common.Events.Data
{
    public interface IDataIssueRepository
    {
        Model.DataIssue GetIssue(Modules module, string internalCategory, InternalReferenceKey internalReferenceKey);
        Model.DataIssue GetIssue(Modules module, Category category, InternalReferenceKey internalReferenceKey);

        IList<Model.DataIssue> GetAllIssues(Modules module, ICollection<string> internalCategories, InternalReferenceKey internalReferenceKey);
        IList<Model.DataIssue> GetAllIssues(Modules module, ICollection<Category> categories, InternalReferenceKey internalReferenceKey);
        /// <summary>
        /// Returns the module's issues for the key without filtering by category.
        /// </summary>
        IList<Model.DataIssue> GetAllIssues(Modules module, InternalReferenceKey internalReferenceKey);

        void UpdateOrInsert(Model.DataIssue dataIssue);
        void Delete(short clientId, Modules module, InternalReferenceKey internalReferenceKey);
        void Delete(short clientId, Modules module, string internalCategory, InternalReferenceKey internalReferenceKey);
        void Delete(short clientId, Modules module, Category internalCategory, InternalReferenceKey internalReferenceKey);

        /// <summary>
        /// Unlike the delete overloads above, these take neither a client id nor a module.
        /// </summary>
        void Delete(InternalReferenceKey internalReferenceKey);
        void Delete(string internalCategory, InternalReferenceKey internalReferenceKey);
        void Delete(Category internalCategory, InternalReferenceKey internalReferenceKey);
    }
}
