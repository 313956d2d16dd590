namespace jalteza.OfficeLine.Common
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines the module enumeration
	/// </summary>
	[ComVisible(true)]
	public enum Modules
	{
		/// <summary>
		/// Custom module
		/// </summary>
		Custom = -1,

		/// <summary>
		/// No module
		/// </summary>
		None = 0,

		/// <summary>
		/// LB channel base
		/// </summary>
		LBAbfBasis = 1,

		/// <summary>
		/// Values are exposed through COM, so changing a number changes what COM callers receive.
		/// Custom is the only negative value.
		/// </summary>
		LBAbfEbay = 2,

		LBAbfShop = 3,

		LBAbfAmazon = 4,

		LBAbfMotors = 5,

		LBReweBasis = 6,

		LBAbfSml = 7,

		LBAbfPsp = 8,

		LBAbfReturn = 9,

		LBAbfExport = 10,

		Bildkonverter = 11,

		TaskService = 12,

		AufgabenCenter = 13,

		Mailingwork = 14,

		LBAbfSmlV2 = 15,

		LBAbfEtikettendruck = 17,

		/// <summary>
		/// Value 16 is not assigned, so the sequence jumps from 15 to 17.
		/// </summary>
		GreyhoundService = 18,
		// NOTE: Module with Id 16 is not existing..

		UpdateService = 19,

		/// <summary>
		/// New modules continue from 22, after LBAbfMeinPaket.
		/// </summary>
		ApplicationServer = 20,

		LBAbfMeinPaket = 21,
	}
}
