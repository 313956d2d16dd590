namespace jalteza.OfficeLine.Common.Data
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Reads the tax classes of a country and the tax codes.
	/// </summary>
	internal class TaxClassRepository : ITaxClassRepository
	{
		private readonly IOfficeLineClientContext _clientContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaxClassRepository"/> class.
		/// </summary>
		public TaxClassRepository(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		/// <inheritdoc />
		public IEnumerable<TaxClass> GetTaxClasses(string countryCode)
		{
			return _clientContext.DataContext.GetResultList<TaxClass>(new { CountryCode = countryCode });
		}

		/// <inheritdoc />
		public TaxCode GetTaxCode(short code)
		{
			return _clientContext.DataContext.GetResult<TaxCode>(new { Code = code });
		}

		/// <inheritdoc />
		public IEnumerable<TaxCode> GetTaxCodes(short[] taxCodes)
		{
			return taxCodes.Distinct().Select(GetTaxCode).Where(taxCode => taxCode != null).ToList();
		}
	}
}
