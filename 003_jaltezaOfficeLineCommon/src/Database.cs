using jalteza.OfficeLine.Common.DataAccess.CustomEntities;
using Sagede.OfficeLine.Data.Devices.Main.Devices.Sql.StoredProcedures;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Tools;
using Sagede.OfficeLine.Engine;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using Sagede.OfficeLine.Data;
using System.Data.SqlClient;
using jalteza.OfficeLine.Common.DataAccess;
using jalteza.Common;
using jalteza.OfficeLine.Common.DataAccess.Entities;
using jalteza.Common.DataAccess;
using jalteza.Common.DataAccess.Entities;

namespace jalteza.OfficeLine.Common
{
  ///<summary>
  /// This class supplies methods for all database related functionality.
  ///</summary>
  [ComVisible(false)]
  public class Database
  {
    /// <summary>
    /// The client context passed to the constructor is not kept; only the utilities are used.
    /// </summary>
    readonly IDatabaseUtilities _databaseUtilities;

    public Database(IClientContext clientContext, IDatabaseUtilities databaseUtilities)
    {
      _databaseUtilities = databaseUtilities;
    }

    public int GetColumnMaxLength(string tableName, string columnName)
    {
      return _databaseUtilities.GetColumnMaxLength(tableName, columnName);
    }

    /// <summary>
    /// Validates a DataRow by validating its DataTable
    /// </summary>
    /// <param name="row">The DataRow to validate</param>
    /// <param name="columns">The list of columns to validate</param>
    public static bool ValidateDataRowColumnList(DataRow row, string[] columns)
    {
      // The row is checked through its table's schema, not its values, so every row of one table
      // gives the same answer.
      return ValidateDataTableColumnList(row.Table, columns);
    }

    /// <summary>
    /// Validates a DataTable by validating the columns in the DataTable
    /// </summary>
    /// <param name="table">The DataTable to validate</param>
    /// <param name="columns">The list of columns to validate</param>
    public static bool ValidateDataTableColumnList(DataTable table, string[] columns)
    {
      // True only if every listed name exists in the table; DataTable column lookup ignores case,
      // and an empty list gives true.
      return columns.All(item => table.Columns[item] != null);
    }

    /// <summary>
    /// Validates a DataRow by validating its DataTable
    /// </summary>
    /// <param name="row">The DataRow to validate</param>
    /// <param name="columnList">The list of columns to validate</param>
    public static bool ValidateDataRowColumnList(DataRow row, List<string> columnList)
    {
      return ValidateDataTableColumnList(row.Table, columnList);
    }

    /// <summary>
    /// Validates a DataTable by validating the columns in the DataTable
    /// </summary>
    /// <param name="table">The DataTable to validate</param>
    /// <param name="columnList">The list of columns to validate</param>
    public static bool ValidateDataTableColumnList(DataTable table, List<string> columnList)
    {
      // Same rule as the array overload: an empty list passes, and a null list or table throws.
      return columnList.All(item => table.Columns[item] != null);
    }
  }
}
