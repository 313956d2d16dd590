using System.Collections.Generic;

namespace jalteza.Common.DataAccess
{
    /// <summary>
    /// Defines a paged result.
    /// </summary>
    /// <typeparam name="T">The type of result.</typeparam>
    public class PagedResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PagedResult&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="currentPagingParameter">The current paging parameter.</param>
        public PagedResult(List<T> result, PagingParameter currentPagingParameter)
        {
            Result = result;
            // currentPagingParameter must not be null.
            CurrentPageNumber = currentPagingParameter.PageNumber;
            CurrentPageSize = currentPagingParameter.PageSize;
            // HasNextPage reads Result, so Result must be assigned first and be non-null. A full
            // page counts as having a next one even when no rows remain, so the next page may come
            // back empty. For example, page 3 of size 25 with 25 rows gives page 4; with 24 rows
            // it gives null.
            NextPagingParameter = HasNextPage ? new PagingParameter(CurrentPageNumber + 1, CurrentPageSize) : null;
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public List<T> Result { get; set; }
        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        /// <value>The current page number.</value>
        public int CurrentPageNumber { get; set; }
        /// <summary>
        /// Gets or sets the size of the current page.
        /// </summary>
        /// <value>The size of the current page.</value>
        public int CurrentPageSize { get; set; }
        /// <summary>
        /// Gets a value indicating whether this instance has next page.
        /// </summary>
        /// <value><c>true</c> if this instance has next page; otherwise, <c>false</c>.</value>
        public bool HasNextPage
        {
            // Evaluated on every read. NextPagingParameter is fixed at construction and does not
            // follow later changes to Result or CurrentPageSize.
            get { return Result.Count == CurrentPageSize; }
        }
        /// <summary>
        /// Gets or sets the next paging parameter.
        /// </summary>
        /// <value>The next paging parameter.</value>
        public PagingParameter NextPagingParameter { get; set; }
    }
}
