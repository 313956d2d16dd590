/*
 * Wraps a response for COM clients, adding an integer array copied from the wrapped response.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
	[Guid("3BE8EF32-85C7-4D3B-99E2-C800336C7F5C")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class Int32ArrayResponse : Response, IInt32ArrayResponse
    {
		public int[] Results { get; set; }

		public Int32ArrayResponse(jalteza.Common.Response.Int32ArrayResponse realResponse)
			: base(realResponse)
		{
			// ToArray takes a copy, so later changes to the source do not show here.
			Results = realResponse.Results.ToArray();
		}
	}
}
