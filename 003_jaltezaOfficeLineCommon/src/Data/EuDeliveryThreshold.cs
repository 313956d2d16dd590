namespace jalteza.OfficeLine.Common.Data
{
    /// <summary>
    /// The delivery threshold state of an EU delivery country.
    /// </summary>
    public class EuDeliveryThreshold
    {
        /// <summary>
        /// Gets or sets whether the delivery threshold is exceeded.
        /// </summary>
        public bool ThresholdExceeded { get; set; }

        /// <summary>
        /// Gets or sets the country code that is taxed once the threshold is exceeded.
        /// </summary>
        public string DeliveryCountry { get; set; }
    }
}
