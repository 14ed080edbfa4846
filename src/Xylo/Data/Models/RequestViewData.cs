using System;

namespace Xylo.Data.Models {
    /// <summary>
    /// Represents the data of a request
    /// </summary>
    internal class RequestViewData {

        /// <summary>
        /// Copies the three arguments into the properties without checking them, so exception and
        /// message may be null.
        /// </summary>
        internal RequestViewData(bool successful, Exception exception, string message) {
            Successful = successful;
            Exception = exception;
            Message = message;
        }

        /// <summary>
        /// Public setters let callers change any value after construction.
        /// </summary>
        public bool Successful { get; set; }

        public Exception Exception { get; set; }

        public string Message { get; set; }
    }
}
