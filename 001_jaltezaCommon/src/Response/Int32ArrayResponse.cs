/*
 * A Response carrying an integer list that starts empty, so results can be added without a null
 * check.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(false)]
    public class Int32ArrayResponse : Response
    {
        public Int32ArrayResponse()
        {
            Results = new List<int>();
        }

        public List<int> Results { get; set; }
    }
}
