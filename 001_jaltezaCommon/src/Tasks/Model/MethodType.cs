namespace jalteza.Common.Tasks.Model
{
    public enum MethodType
    {
        Unknown,

        /// <summary>
        /// DatabaseValue gives the stored code; Unknown has none.
        /// </summary>
        [DatabaseValue("NET")]
        Net,

        [DatabaseValue("COM")]
        Com
    }
}
