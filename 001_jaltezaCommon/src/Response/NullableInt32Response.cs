/*
 * A Response carrying one optional integer, which stays null until it is set.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(false)]
    public class NullableInt32Response : Response
    {
        public int? Result { get; set; }
    }
}
