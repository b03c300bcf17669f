using Brimeto.CsdManagementWrapper;

namespace Brimeto.Rw.WELTAREL.Exceptions
{
    public class CoordinateSystemManagerException : Exception
    {

        /// <summary>
        /// Returns quietly on csmSuccess and throws carrying the code for any other value.
        /// </summary>
        public static void ThrowIfNotSuccess(csmErrorCode code)
        {
            if (code == csmErrorCode.csmSuccess)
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
