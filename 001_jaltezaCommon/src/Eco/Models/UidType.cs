namespace jalteza.Common.Eco.Models
{
    public enum UidType
    {
        /// <summary>
        /// Default value for an unset type; the name is spelled this way and has to stay so, since
        /// other code refers to it.
        /// </summary>
        Unkown = 0,
        /// <summary>
        /// Fee identifier of the producer.
        /// </summary>
        Producer = 1,
        /// <summary>
        /// Fee identifier for packaging.
        /// </summary>
        Packing = 2,
        /// <summary>
        /// Fee identifier for a category.
        /// </summary>
        Category = 3,
        /// <summary>
        /// National tax number; the fallback for a missing or unknown type.
        /// </summary>
        NationalTaxNumber = 4,
    }
}
