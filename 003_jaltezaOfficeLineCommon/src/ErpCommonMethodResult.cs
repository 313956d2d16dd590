namespace jalteza.OfficeLine.Common
{
	using System.Collections.Generic;
	using jalteza.Common.CommonMethod.Interfaces;

	/// <summary>
	/// The result of ERP common methods: the parameter values afterwards and the error, if any.
	/// </summary>
	internal class ErpCommonMethodResult : IErpCommonMethodResult
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ErpCommonMethodResult"/> class.
		/// </summary>
		public ErpCommonMethodResult(Dictionary<string, object> parameters, string message, bool hasError)
		{
			Parameters = parameters;
			Message = message;
			HasError = hasError;
		}

		/// <inheritdoc />
		public Dictionary<string, object> Parameters { get; }

		/// <inheritdoc />
		public string Message { get; }

		/// <inheritdoc />
		public bool HasError { get; }
	}
}
