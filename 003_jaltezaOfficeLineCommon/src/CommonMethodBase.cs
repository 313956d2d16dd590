/*
 * Abstract base for routines that CommonMethodsHandler loads by type and assembly name and runs on
 * a client with a shared parameter bag.
 */
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Shared;
using System.Runtime.InteropServices;
using jalteza.OfficeLine.Tools;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public abstract class CommonMethodBase
  {
    #region Public Methods

    public abstract void Execute(Mandant mandant, ref ParameterBag parameterBag);

    #endregion Public Methods
  }
}
