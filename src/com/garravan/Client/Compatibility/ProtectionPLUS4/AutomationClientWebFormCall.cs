/*
 * Treats a web form call as failed when its response text contains an error marker, even if the
 * base call succeeded, and reads values that follow a given marker in that text. The override runs
 * the base call first, then scans Response; the string parser reads from the marker up to a quote
 * or '<', and the integer overload builds on it.
 */
using System;
using com.garravan.Client.WebService;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    public abstract class AutomationClientWebFormCall : WebFormCall
    {
        private int _automationClientErrorCode;
        public AutomationClientWebFormCall(string url, WebFormCallHttpMethod method) : base(url, method) {}
        public int AutomationClientErrorCode { get { return _automationClientErrorCode; } set { _automationClientErrorCode = value; } }

        public override bool CallWebForm()
        {
            var result = false;

            const string errorResponse = "Error Response = ";
            var errorCode = 0;

            // The base call must run first so that Response holds the text to scan.
            result = base.CallWebForm();

            // If the marker is present but its value is not an integer, the base result stands and
            // the error code is left unchanged.
            if (TryParseValueFromResponse(errorResponse, out errorCode))
            {
                AutomationClientErrorCode = errorCode;
                result = false;
            }

            return result;
        }

        public bool TryParseValueFromResponse(string searchString, out string value)
        {
            var searchTerm = "";
            var indexResponse = 0;
            var chars = new char[0];
            var indexChars = 0;

            var result = false;
            value = "";

            try
            {
                indexResponse = Response.IndexOf(searchString, StringComparison.OrdinalIgnoreCase);

                if (-1 != indexResponse)
                {
                    // Strip out leading text prior to the value of interest                            
                    searchTerm = Response.Substring(indexResponse + searchString.Length);

                    // Strip out trailing characters
                    searchTerm = searchTerm.Trim();
                    chars = searchTerm.ToCharArray();
                    indexChars = 0;

                    // For a response ending "Error Response = 42"/>", the trimmed remainder is
                    // 42"/>, the scan stops at index 2, and the value is "42".
                    while (indexChars < chars.Length)
                    {
                        var c = chars[indexChars];
                        if ('"' == c || '<' == c) break;

                        indexChars++;
                    }

                    // An empty remainder, or a quote or '<' right after the marker, gives false
                    // with value "".
                    if (!String.IsNullOrEmpty(searchTerm) && indexChars > 0)
                    {
                        value = searchTerm.Substring(0, indexChars).Trim();
                        result = true;
                    }
                }
            }
            catch (Exception e) { LastException = e; }

            return result;
        }

        public bool TryParseValueFromResponse(string searchString, out int value)
        {
            var result = false;
            value = 0;

            if (TryParseValueFromResponse(searchString, out string searchTerm))
                result = int.TryParse(searchTerm, out value);

            return result;
        }
    }
}
