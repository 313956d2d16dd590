/*
 * Queries the LBSysCommonMethods rows that match a token, method and property on the NET platform.
 * It loads each row as a CommonMethodBase and runs them in ascending Index order, passing one
 * parameter bag by reference so each routine sees what earlier ones left in it. Lookup and load
 * failures are logged and thrown as InvalidOperationException. An execution failure stops the run
 * and is reported through the error string instead.
 */
using jalteza.Common;
using jalteza.OfficeLine.Common;
using jalteza.OfficeLine.Tools;
using jalteza.OfficeLine.Tools.Data;
using Sagede.OfficeLine.Data.Devices.Main.Devices.Sql.StoredProcedures;
using Sagede.OfficeLine.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common.DataAccess.Entities;
using jalteza.Common.CommonMethod;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class CommonMethodsHandler
  {
    #region Public Methods

    /// <param name="clientContext">The client context.</param>
    /// <param name="token">The token.</param>
    /// <param name="method">The method.</param>
    /// <param name="property">The property.</param>
    /// <param name="parameterBag">The parameter bag.</param>
    /// <param name="error">The error.</param>
    public static bool ExecuteCommonMethod(string token, string method, string property, IOfficeLineClientContext clientContext, ref ParameterBag parameterBag, ref string error)
    {
      // A query failure has already been logged and thrown by GetCommonMethods, so it leaves this
      // method as an exception rather than setting error.
      var commonMethods = GetCommonMethods(clientContext, token, method, property);

      // Ascending Index fixes the run order; because parameterBag is passed by ref, a later
      // routine can read or replace what an earlier one left.
      foreach (var commonMethod in commonMethods.OrderBy(commonMethod => commonMethod.Index))
      {
        CommonMethodBase commonMethodClass = null;
        try
        {
          commonMethodClass = AssemblyHelper.LoadAssembly<CommonMethodBase>(clientContext.Client, commonMethod.TypeName, commonMethod.AssemblyName);
        }
        catch (Exception ex)
        {
          string errorMessage = CommonMethodsHandlerMessages.LoadFailed(token, method, property, commonMethod.TypeName, commonMethod.AssemblyName, ex.Message);
          LogError(clientContext, errorMessage, ex);
          throw new InvalidOperationException(errorMessage, ex);
        }

        // A null result from the loader skips this row without any error and moves on to the next.
        if (commonMethodClass != null)
        {
          try
          {
            commonMethodClass.Execute(clientContext.Client, ref parameterBag);
          }
          catch (Exception ex)
          {
            // An exception from Execute is neither logged nor rethrown: its full text goes into
            // error, the remaining routines do not run, and changes already made to parameterBag
            // stay.
            error = CommonMethodsHandlerMessages.ExecuteFailed(token, method, property, commonMethod.TypeName, commonMethod.AssemblyName, ex.ToString());
            return (false);
          }
        }
      }
      // Also true when no rows match, since the loop then does nothing.
      return true;
    }

    #endregion Public Methods

    #region Private Methods

    private static List<LBSysCommonMethods> GetCommonMethods(IOfficeLineClientContext clientContext, string token, string method, string property)
    {
      try
      {
        // The anonymous object supplies the filter values for the result list, with Plattform
        // fixed to NET.
        return (clientContext.DataContext.GetResultList<LBSysCommonMethods>(new
        {
          Token = token,
          Method = method,
          Property = property,
          Plattform = "NET"
        }));
      }
      catch (Exception ex)
      {
        var errorMessage = CommonMethodsHandlerMessages.SelectFailed(token, method, property, ex.Message);
        LogError(clientContext, errorMessage, ex);
        throw new InvalidOperationException(errorMessage, ex);
      }
    }

    private static void LogError(IOfficeLineClientContext clientContext, string errorMessage, Exception exception)
    {
      clientContext.EventLog.LogError(typeof(CommonMethodsHandler).Name, errorMessage, exception);
    }

    /// <summary>
    /// Uses the same lookup as ExecuteCommonMethod, so it logs and throws on a query failure too;
    /// false when no rows match.
    /// </summary>
    public static bool ExistsCommonMethod(IOfficeLineClientContext clientContext, string token, string method, string property)
    {
      return GetCommonMethods(clientContext, token, method, property).Any();
    }
    #endregion Private Methods
  }
}
