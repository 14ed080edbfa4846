using System;

namespace com.garravan.Client.WebService
{
    /// <summary>
    /// The outcome of one HTTP call to a web licensing service: whether it succeeded, the error
    /// that stopped it, and the response body.
    /// </summary>
    public class CallWebServiceResult
    {
        private bool successful;
        private Exception exception;
        private string response;

        public CallWebServiceResult(bool successful, Exception exception)
            : this(successful, exception, string.Empty)
        {
        }

        public CallWebServiceResult(bool successful, Exception exception, string response)
        {
            this.successful = successful;
            this.exception = exception;
            this.response = response;
        }

        public bool Successful
        {
            get { return this.successful; }
        }

        public Exception Exception
        {
            get { return this.exception; }
        }

        public string Response
        {
            get { return this.response; }
        }
    }
}
