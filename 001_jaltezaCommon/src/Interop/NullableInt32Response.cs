/*
 * Exposes a nullable integer result to COM clients as a plain integer plus a has-result flag.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
	[Guid("0F5A74B4-DE9E-4E4B-A201-B4F5DBA79A69")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class NullableInt32Response : Response, INullableInt32Response
	{
		private int? _realResult;

		public NullableInt32Response(jalteza.Common.Response.NullableInt32Response realResponse)
			: base(realResponse)
		{
			_realResult = realResponse.Result;
		}

		/// <summary>
		/// A missing result reads as -1. HasResult tells that apart from a real -1.
		/// </summary>
		public int Result => _realResult ?? -1;
		public bool HasResult => _realResult != null;
	}
}
