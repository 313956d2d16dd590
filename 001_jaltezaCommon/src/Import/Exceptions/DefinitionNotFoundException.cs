/*
 * Exception whose German message names the import definition id that could not be loaded.
 */
using System;

namespace jalteza.Common.Import.Exceptions
{
    [Serializable]
    public class DefinitionNotFoundException : Exception
    {
        public DefinitionNotFoundException(int definitionId)
            : base($"Importdefinition [{definitionId}] konnte nicht geladen werden!")
        {
        }
    }
}
