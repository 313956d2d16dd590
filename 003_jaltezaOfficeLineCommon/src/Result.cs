/*
 * Carries whether an operation succeeded and, if it did not, an error message.
 */
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class Result
  {
    public bool Success { get; set; }
    public string ErrorMessage { get; set; }
  }
}
