/*
 * Plain mutable result holder with a parameter, a message and an error flag, plus one flag saying
 * an operation may be cancelled and one requesting cancellation; it contains no logic.
 */
namespace jalteza.Common.CommonMethod
{
    using Interfaces;

    public class CommonMethodResult : ICommonMethodResult
    {
        #region Constructors

        public CommonMethodResult()
        {
        }
        #endregion

        #region Properties

        public object Parameter { get; set; }
        public string Message { get; set; }
        public bool HasError { get; set; }

        public bool Cancelable
        {
            get; set;
        }

        public bool Cancel
        {
            get; set;
        }

        #endregion
    }
}
