namespace jalteza.Common.Utilities
{
    public enum SystemTypes
    {
        /// <summary>
		/// Not defined, unable to determine.
		/// </summary>
		None,
		
        /// <summary>
        /// 32-bit system.
        /// </summary>
		x86,
		
        /// <summary>
        /// 64-bit system.
        /// </summary>
		x64,

        /// <summary>
        /// 32-bit process on a 64-bit system.
        /// </summary>
		Wow64
    }
}
