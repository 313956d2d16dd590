/*
 * Maps each "print" state to its release counterpart: DruckenVorschau becomes FreigabeVorschau,
 * DruckenSofort becomes FreigabeSofort and DruckenStapel becomes Druckstapel; any other state is
 * returned unchanged.
 */
using System.Diagnostics.CodeAnalysis;

namespace jalteza.OfficeLine.Common.Printing
{
	static class PrintingStateExtensions
	{
		[SuppressMessage("ReSharper", "SwitchStatement")]
		public static PrintingState GetReleasedState(this PrintingState state)
		{
			switch(state)
			{
				case PrintingState.DruckenVorschau:
					return PrintingState.FreigabeVorschau;
				case PrintingState.DruckenSofort:
					return PrintingState.FreigabeSofort;
				case PrintingState.DruckenStapel:
					return PrintingState.Druckstapel;
			}

			return state;
		}
	}
}
