using System.Collections.Generic;
using System.Data;

namespace jalteza.Common.Data
{
    /// <summary>
    /// Methods for getting data from a database
    /// </summary>
    public interface IGetDataTable
    {
        /// <summary>
        /// Get data from the database
        /// </summary>
        /// <param name="query">SQL for the query</param>
        /// <param name="parameterValues">Parameters for the query</param>
        DataTable GetDataTable(string query, object parameterValues);

        /// <summary>
        /// Get data from the database
        /// </summary>
        /// <param name="query">SQL for the query</param>
        /// <param name="parameterValues">Names and values of the query parameters</param>
        DataTable GetDataTable(string query, Dictionary<string, object> parameterValues);
    }
}
