/*
 * Queries a license's status over an HTTP GET web form. CallWebForm checks the inputs and puts
 * LicenseID, plus CustomerPW and ProductID when they are set, into the URL's query string. It then
 * runs the base request and parses labelled values out of the response. Status, ReplacedBy and
 * LicenseUpdate hold results only after a true return.
 */
using System;
using com.garravan.Client.WebService;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    public class GetLicenseStatus : AutomationClientWebFormCall
    {
        private int _licenseId;
        private string _password = "";
        private int _productId;
        private string _status = "";
        private int _replacedBy;
        private string _licenseUpdate = "";

        public GetLicenseStatus(string url) : base(url, WebFormCallHttpMethod.Get) { }

        public override bool CallWebForm()
        {
            // Zero or negative IDs fail before any request is made, and the failure is reported
            // through LastException rather than an error code.
            if (LicenseID < 1)
            {
                LastException = new ArgumentException("A valid License ID is required.");
                return false;
            }

            PostValues.Add("LicenseID", LicenseID.ToString());

            if (!string.IsNullOrEmpty(Password))
                PostValues.Add("CustomerPW", Password);

            if (ProductID > 0)
                PostValues.Add("ProductID", ProductID.ToString());

            // A URL that already has a query, such as a.aspx?x=1, gets the encoded pairs after
            // '&', while a bare a.aspx gets '?'.
            if (Url.Contains("?"))
                Url = Url + "&" + UrlEncodedPostData;
            else
                Url = Url + "?" + UrlEncodedPostData;

            PostValues.Clear();

            if (!base.CallWebForm())
                return false;

            // Status is the only required value: if it is missing, the call fails with error code
            // 8 even though the request itself succeeded.
            if (!TryParseValueFromResponse("License Status = ", out _status))
            {
                AutomationClientErrorCode = 8;
                return false;
            }

            // These two values are optional, so whether they parse is ignored.
            TryParseValueFromResponse("License ReplacedBy = ", out _replacedBy);
            TryParseValueFromResponse("License Update = ", out _licenseUpdate);

            return true;
        }

        public int LicenseID
        {
            get { return _licenseId; }
            set { _licenseId = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public int ProductID
        {
            get { return _productId; }
            set { _productId = value; }
        }

        public string Status
        {
            get { return _status; }
        }

        public int ReplacedBy
        {
            get { return _replacedBy; }
        }

        public string LicenseUpdate
        {
            get { return _licenseUpdate; }
        }
    }
}
