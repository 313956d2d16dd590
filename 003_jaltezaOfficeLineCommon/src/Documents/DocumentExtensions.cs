using System.Collections.Generic;
using System.Linq;

using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;


namespace jalteza.OfficeLine.Common.Documents
{

    public static class DocumentExtensions
    {

        /// <summary>
        /// Runs calculate, validate and save in that order and reports the first step that fails;
        /// later steps are skipped once one fails.
        /// </summary>
        public static PersistenceResult Persist(this Beleg document, bool calculateMitPosition, bool saveAbbruchBeiWarnung)
        {
            if (!document.Calculate(calculateMitPosition))
            {
                return PersistenceResult.CalculationError;
            }
            // With saveAbbruchBeiWarnung set, any entry in Errors (warnings included) blocks the
            // save; otherwise only real errors count before Validate is called.
            if ((saveAbbruchBeiWarnung ? document.Errors.Count : document.Errors.NumberOfErrors) > 0 || !document.Validate())
            {
                return PersistenceResult.ValidationError;
            }
            if (!document.Save(saveAbbruchBeiWarnung))
            {
                return PersistenceResult.SaveError;
            }
            return PersistenceResult.Success;
        }

        /// <summary>
        /// Appends on a new line, or replaces the memo outright when it is null or empty, so no
        /// leading blank line appears.
        /// </summary>
        public static void AppendMemo(this Beleg document, string appendix)
        {
            if (!string.IsNullOrEmpty(document.Memo))
            {
                document.Memo = document.Memo + System.Environment.NewLine + appendix;
            }
            else
            {
                document.Memo = appendix;
            }
        }
        
        /// <summary>
        ///     Retrieves the documents document positions as list of document position statistics.
        /// </summary>
        /// <remarks>
        ///     Since the Sagede API does not support document/document position id combinations
        ///     the list might not correctly identify document positions if they share the same item number.
        ///     The documents must not be persisted before running those kind of scenarios.
        /// </remarks>
        public static List<DocumentPositionStatistics> GetDocumentPositionStatistics(this Beleg document, Mandant client)
        {
            // Only default positions get statistics; text, subtotal and other position types are
            // skipped.
            return document.Positionen
                .Where(p => p.Positionstyp == Positionstyp.DefaultPosition)
                .Select(p => p.GetDocumentPositionStatistics(client, (decimal)document.Fremdwaehrungskurs))
                .ToList();
        }

    }
}
