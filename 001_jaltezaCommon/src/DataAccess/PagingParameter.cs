namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Defines a paging parameter.
    /// </summary>
    public class PagingParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PagingParameter"/> class.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
        public PagingParameter(int pageNumber = 1, int pageSize = 25)
        {
            // By default paging starts at page 1 with 25 rows. There are no range checks, so zero
            // or negative values are stored as given.
            PageNumber = pageNumber;
            PageSize = pageSize;
        }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>The page number.</value>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        public int PageSize { get; set; }
    }
}
