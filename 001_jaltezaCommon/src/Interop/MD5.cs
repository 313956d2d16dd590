/*
 * Passes a string to the library's Encrypt64 and returns its result to COM clients.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("4072A558-89DF-4DC6-9B75-1C0E0D7ACFC1")]
	public class MD5 : IMD5
	{
		public string Encrypt64(string value)
		{
			return Cryptography.MD5.Encrypt64(value);
		}
	}
}
