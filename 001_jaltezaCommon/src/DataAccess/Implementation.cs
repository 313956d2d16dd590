namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Defines under which architecture data are accessed.
    /// </summary>
    internal enum Implementation
    {
        /// <summary>
        /// Data are accessed through T-Sql.
        /// </summary>
        Sql = 1
    }
}
