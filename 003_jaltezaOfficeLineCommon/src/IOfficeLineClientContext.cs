namespace jalteza.OfficeLine.Common
{
	using System;
	using Sagede.OfficeLine.Engine;

	/// <summary>
	/// Defines the client context for an OfficeLine client
	/// </summary>
	public interface IOfficeLineClientContext : jalteza.Common.IClientContext, IDisposable
	{
		/// <summary>
		/// Gets the OfficeLine client ("Mandant")
		/// </summary>
		Mandant Client { get; }
	}
}
