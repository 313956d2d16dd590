using jalteza.Common.Import.Models;

namespace jalteza.Common.Import.Data
{
    /// <summary>
    /// Repository for handling data-import definitions.
    /// </summary>
    public interface IImportDefinitionRepository
    {
        /// <summary>
        ///   Gets a Definition.
        /// </summary>
        /// <param name="definitionId">Id of Definition to be loaded.</param>
        /// <returns> A Definition</returns>
        ImportDefinition GetDefinition(int definitionId);
    }
}
