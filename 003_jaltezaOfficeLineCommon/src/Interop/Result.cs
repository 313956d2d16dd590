using System;
using System.Runtime.InteropServices;
using RealObject = jalteza.OfficeLine.Common.Result;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("275124a7-9730-4afb-95f0-1dc5c53113a6")]
    public class Result : IResult
    {
        /// <summary>
        /// Objects built by COM through this constructor have no wrapped result, so reading or
        /// writing Success or ErrorMessage on them fails.
        /// </summary>
        public Result()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        public Result(RealObject result)
        {
            realObject = result;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the task execution was successful.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success
        {
            get
            {
                // Both properties read and write the wrapped result directly; this class keeps no
                // copy of its own.
                return realObject.Success;
            }
            set
            {
                realObject.Success = value;
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                return realObject.ErrorMessage;
            }
            set
            {
                realObject.ErrorMessage = value;
            }
        }

        #region Fields

        private RealObject realObject;

        #endregion
    }
}
