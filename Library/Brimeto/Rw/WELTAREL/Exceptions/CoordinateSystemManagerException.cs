using System;
using Brimeto.CsdManagementWrapper;

namespace Brimeto.Rw.WELTAREL.Exceptions
{
    public class CoordinateSystemManagerException : Exception
    {

        /// <summary>
        /// Returns quietly on csmErrorCode_OK and throws carrying the code for any other value.
        /// </summary>
        public static void ThrowIfNotSuccess(csmErrorCode code)
        {
            if (code == csmErrorCode.csmErrorCode_OK)
                return;

            throw new CoordinateSystemManagerException(code);
        }

        public CoordinateSystemManagerException(csmErrorCode errorCode) : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
        }

        public csmErrorCode ErrorCode { get; }
    }
}
