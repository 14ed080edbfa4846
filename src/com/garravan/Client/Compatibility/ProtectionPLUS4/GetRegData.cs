/*
 * Fetches a license's registration details over an HTTP GET web form. CallWebForm requires both a
 * LicenseID and a customer password, writes them into the URL's query string, runs the base
 * request, and then reads up to nine labelled values from the response into the read-only
 * properties. The labels cover company, contact, e-mail, phone and five user-defined strings. The
 * call counts as successful when at least one of those labels is found.
 */
using System;
using com.garravan.Client.WebService;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    public class GetRegData : AutomationClientWebFormCall
    {
        private int _licenseId;
        private string _password = "";
        private string _companyName = "";
        private string _contactName = "";
        private string _email = "";
        private string _phone = "";
        private string _userDefinedString1 = "";
        private string _userDefinedString2 = "";
        private string _userDefinedString3 = "";
        private string _userDefinedString4 = "";
        private string _userDefinedString5 = "";

        public GetRegData(string url) : base(url, WebFormCallHttpMethod.Get) { }

        public override bool CallWebForm()
        {
            if (LicenseID < 1)
            {
                LastException = new ArgumentException("A valid License ID is required.");
                return false;
            }

            // Unlike the status query, this call makes the password mandatory, so an empty or null
            // password fails before any request is sent.
            if (string.IsNullOrEmpty(Password))
            {
                LastException = new ArgumentException("A valid customer password is required.");
                return false;
            }

            PostValues.Add("LicenseID", LicenseID.ToString());
            PostValues.Add("CustomerPW", Password);

            // The joining rule is the same as for the status query: '&' when the URL already
            // carries a query string, and '?' otherwise.
            if (Url.Contains("?"))
                Url = Url + "&" + UrlEncodedPostData;
            else
                Url = Url + "?" + UrlEncodedPostData;

            // The pairs now travel in the URL, so the collection is emptied once they have been
            // encoded.
            PostValues.Clear();

            if (!base.CallWebForm())
                return false;

            // ret becomes true at the first label that is found and stays true. Each out field is
            // assigned by its own parse attempt, whether or not that label matched.
            bool ret = false;
            if (TryParseValueFromResponse("Licensed Company = ", out _companyName))
                ret = true;

            if (TryParseValueFromResponse("Licensed Contact = ", out _contactName))
                ret = true;

            if (TryParseValueFromResponse("Licensed E-Mail = ", out _email))
                ret = true;

            if (TryParseValueFromResponse("Licensed Phone = ", out _phone))
                ret = true;

            if (TryParseValueFromResponse("Licensed UD1 = ", out _userDefinedString1))
                ret = true;

            if (TryParseValueFromResponse("Licensed UD2 = ", out _userDefinedString2))
                ret = true;

            if (TryParseValueFromResponse("Licensed UD3 = ", out _userDefinedString3))
                ret = true;

            if (TryParseValueFromResponse("Licensed UD4 = ", out _userDefinedString4))
                ret = true;

            if (TryParseValueFromResponse("Licensed UD5 = ", out _userDefinedString5))
                ret = true;

            // Only a response with none of the nine labels counts as a failure, which sets error
            // code 8. For example, a reply that contains just the company line still returns true,
            // and the other fields keep whatever their parse attempts assigned.
            if (!ret)
            {
                AutomationClientErrorCode = 8;
                return false;
            }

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

        public string CompanyName
        {
            get { return _companyName; }
        }

        public string ContactName
        {
            get { return _contactName; }
        }

        public string Email
        {
            get { return _email; }
        }

        public string Phone
        {
            get { return _phone; }
        }

        public string UserDefinedString1
        {
            get { return _userDefinedString1; }
        }

        public string UserDefinedString2
        {
            get { return _userDefinedString2; }
        }

        public string UserDefinedString3
        {
            get { return _userDefinedString3; }
        }

        public string UserDefinedString4
        {
            get { return _userDefinedString4; }
        }

        public string UserDefinedString5
        {
            get { return _userDefinedString5; }
        }
    }
}
