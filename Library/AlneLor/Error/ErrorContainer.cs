using System;
using System.Collections.Generic;

namespace AlneLor.Error {
    /// <summary>
    /// An error of a check or an import, with its code and the index of the line or element.
    /// </summary>
    public class Error : IError {
        public Error(string message, int errorCode, int lineIndex = -1, Exception exception = null) {
            Message = message;
            ErrorCode = errorCode;
            LineIndex = lineIndex;
            Exception = exception;
        }

        public virtual ErrorMsgType Type { get { return ErrorMsgType.ERROR; } }

        public string Message { get; set; }

        public int LineIndex { get; }

        public int ErrorCode { get; }

        public Exception Exception { get; }

        public override string ToString() {
            return Type + " " + ErrorCode + " (" + LineIndex + "): " + Message;
        }
    }

    /// <summary>
    /// A warning: the check goes on and the result stays valid.
    /// </summary>
    public class Warning : Error {
        public Warning(string message, int errorCode, int lineIndex = -1) : base(message, errorCode, lineIndex) {
        }

        public override ErrorMsgType Type { get { return ErrorMsgType.WARNING; } }
    }

    /// <summary>
    /// The errors and warnings of a check or an import.
    /// </summary>
    public class ErrorContainer : List<IError> {
        public void Add(ErrorContainer errors) {
            if (errors != null) AddRange(errors);
        }
    }
}
