/*
 * Response status shared by the DTOs here: a success flag, an error message and an error code,
 * with constructors for success, an exception, a plain message and a copy of another response's
 * status.
 */
using System;

namespace Common.Service.ServiceModel
{
    /// <summary>
    /// The result and error text shared by every response.
    /// </summary>
    public class ResponseBase
    {
        /// <summary>
        /// Starts true, so derived payload constructors, which chain to the parameterless base,
        /// report success without setting it.
        /// </summary>
        public bool Result { get; set; } = true;
        public string Error { get; set; }
        public int ErrorCode { get; set; }

        public ResponseBase() { }

        public ResponseBase(Exception ex, int errorCode = 0)
        {
            Result = false;
            // GetBaseException unwraps to the innermost exception; a null ex still gives Result
            // false with Error null.
            Error = ex?.GetBaseException().Message;
            ErrorCode = errorCode;
        }

        public ResponseBase(string error)
        {
            Result = false;
            Error = error;
        }

        /// <summary>
        /// Copies status only; other must not be null.
        /// </summary>
        public ResponseBase(ResponseBase other)
        {
            Result = other.Result;
            Error = other.Error;
            ErrorCode = other.ErrorCode;
        }
    }
}
