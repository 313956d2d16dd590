namespace jalteza.OfficeLine.Common.Data
{
	using jalteza.OfficeLine.Common.Entities;

	/// <summary>
	/// Reads and records the last account suffix handed out per client, preset and length.
	/// </summary>
	internal class LastCreatedKtoSuffixRepository : ILastCreatedKtoSuffixRepository
	{
		private readonly IOfficeLineClientContext _clientContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="LastCreatedKtoSuffixRepository"/> class.
		/// </summary>
		public LastCreatedKtoSuffixRepository(IOfficeLineClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		/// <inheritdoc />
		public long GetLatest(string preset, int ktoLength)
		{
			var row = _clientContext.DataContext.GetResult<LBSysLastCreatedKtoSuffix>(new { ClientId = _clientContext.ClientId, Preset = preset, KtoLength = ktoLength });
			return row?.Suffix ?? 0;
		}

		/// <inheritdoc />
		public void SetLatest(string preset, int ktoLength, long suffix)
		{
			_clientContext.DataContext.UpdateOrInsert(new LBSysLastCreatedKtoSuffix { ClientId = _clientContext.ClientId, Preset = preset, KtoLength = ktoLength, Suffix = suffix });
		}
	}
}
