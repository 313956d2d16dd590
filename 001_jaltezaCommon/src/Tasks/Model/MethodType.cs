namespace jalteza.Common.Tasks.Model
{
    public enum MethodType
    {
        Unknown,

        /// <summary>
        /// No method type set; the same as <see cref="Unknown"/>.
        /// </summary>
        None = Unknown,

        /// <summary>
        /// DatabaseValue gives the stored code; Unknown has none.
        /// </summary>
        [DatabaseValue("NET")]
        Net,

        [DatabaseValue("COM")]
        Com
    }
}
