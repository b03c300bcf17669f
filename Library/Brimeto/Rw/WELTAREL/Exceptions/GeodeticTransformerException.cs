using System;
using Brimeto.GeodeticXWrapper;

namespace Brimeto.Rw.WELTAREL.Exceptions
{
    public sealed class GeodeticTransformerException : Exception
    {
        /// <summary>
        /// Returns quietly on gecSuccess and throws carrying the code for any other value.
        /// </summary>
        public static void ThrowIfNotSuccess(geoErrorCode code)
        {
            if (code == geoErrorCode.gecSuccess)
                return;

            throw new GeodeticTransformerException(code);
        }

        public GeodeticTransformerException(geoErrorCode errorCode) : base(errorCode.ToString())
        {
            ErrorCode = errorCode;
        }

        public geoErrorCode ErrorCode { get; }
    }
}
