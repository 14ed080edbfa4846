using System;
using System.Xml;
using com.garravan.Client.Utils;
namespace com.garravan.Client.WebService.XmlLicenseService
{
    public class Register : WebServiceCall
    {
        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="client">The parent <see cref="com.garravan.Client.WebService.XmlLicenseService.XmlLicenseService"/> instance.</param>
        public Register(XmlLicenseService client) : base("XmlLicenseService", "RegisterS", client, null)
        {
            // Every string field starts empty rather than null, so the emptiness checks in
            // GeneratePlainTextRequest treat any unset field as not supplied. LicenseID starts at
            // 0, which means no existing account. ProductID and CustomerID are not set here and
            // keep the int default of 0.
            _licenseID = 0;
            _password = string.Empty;
            _serialNumber = string.Empty;
            _company = string.Empty;
            _firstName = string.Empty;
            _lastName = string.Empty;
            _address1 = string.Empty;
            _address2 = string.Empty;
            _city = string.Empty;
            _stateProvince = string.Empty;
            _postalCode = string.Empty;
            _country = string.Empty;
            _email = string.Empty;
            _phone = string.Empty;
            _fax = string.Empty;
            _notes = string.Empty;
            _licenseeEmail = string.Empty;
            _licenseeName = string.Empty;
            _europeanUnionVATNumber = string.Empty;
            _newPassword = string.Empty;

            // These assignments go through the overrides, which store false in the base no matter
            // what the base constructor chose.
            this.UseEncryption = false;
            this.UseDigitalSignature = false;

        }

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="appName">The name of the application.</param>
        /// <param name="resource">The name of the resource.</param>
        /// <param name="client">The parent <see cref="com.garravan.Client.WebService.XmlLicenseService.XmlLicenseService"/> instance.</param>
        /// <param name="secret">The shared secret.</param>
        internal Register(string appName, string resource, XmlLicenseService client, Utils.AuthorEncryptionKey secret) : base(appName, resource, client, secret)
        {
            _licenseID = 0;
            _password = string.Empty;
            _serialNumber = string.Empty;
            _company = string.Empty;
            _firstName = string.Empty;
            _lastName = string.Empty;
            _address1 = string.Empty;
            _address2 = string.Empty;
            _city = string.Empty;
            _stateProvince = string.Empty;
            _postalCode = string.Empty;
            _country = string.Empty;
            _email = string.Empty;
            _phone = string.Empty;
            _fax = string.Empty;
            _notes = string.Empty;
            _licenseeEmail = string.Empty;
            _licenseeName = string.Empty;
            _europeanUnionVATNumber = string.Empty;
            _newPassword = string.Empty;

            this.UseEncryption = false;
            this.UseDigitalSignature = false;
        }

        /// <summary>
        /// Gets/sets LicenseID.  If set to a value greater than zero then the customer account identified by LicenseID will be disabled.
        /// </summary>
        public int LicenseID
        {
            get { return _licenseID; }
            set { _licenseID = value; }
        }

        /// <summary>
        /// Gets/sets Password.  The password is required if the customer account identified by the Email is already registered (this is used to authenticate the existing customer).  The password is not required if the registration is for a new customer.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets/sets SerialNumber.  Required if ProductID is greater than zero.  Only one product registration per email is allowed.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        /// <summary>
        /// Gets/sets ProductID.  If set to zero only customer account information will be registered.
        /// </summary>
        public int ProductID
        {
            get { return _productID; }
            set { _productID = value; }
        }

        /// <summary>
        /// Gets/sets Company.
        /// </summary>
        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }

        /// <summary>
        /// Gets/sets FirstName.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        /// <summary>
        /// Gets/sets LastName.
        /// </summary>
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        /// <summary>
        /// Gets/sets Address1.
        /// </summary>
        public string Address1
        {
            get { return _address1; }
            set { _address1 = value; }
        }

        /// <summary>
        /// Gets/sets Address2.
        /// </summary>
        public string Address2
        {
            get { return _address2; }
            set { _address2 = value; }
        }

        /// <summary>
        /// Gets/sets City.
        /// </summary>
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        /// <summary>
        /// Gets/sets StateProvince.
        /// </summary>
        public string StateProvince
        {
            get { return _stateProvince; }
            set { _stateProvince = value; }
        }

        /// <summary>
        /// Gets/sets PostalCode.
        /// </summary>
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        /// <summary>
        /// Gets/sets Country.
        /// </summary>
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        /// <summary>
        /// Gets/sets Email.
        /// </summary>
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        /// <summary>
        /// Gets/sets Phone.
        /// </summary>
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        /// <summary>
        /// Gets/sets Fax.
        /// </summary>
        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        /// <summary>
        /// Gets/sets Notes.
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        /// <summary>
        /// Gets/sets LicenseeEmail.
        /// </summary>
        public string LicenseeEmail
        {
            get { return _licenseeEmail; }
            set { _licenseeEmail = value; }
        }

        /// <summary>
        /// Gets/sets LicenseeName.
        /// </summary>
        public string LicenseeName
        {
            get { return _licenseeName; }
            set { _licenseeName = value; }
        }

        /// <summary>
        /// Gets/sets EuropeanUnionVATNumber.  Optional EU VAT number for businesses in the EU that require an invoice for tax purposes.
        /// </summary>
        public string EuropeanUnionVATNumber
        {
            get { return _europeanUnionVATNumber; }
            set { _europeanUnionVATNumber = value; }
        }

        /// <summary>
        /// Gets/sets NewPassword.  This is the new password for the customer login.  Will only be used if the account identified by LicenseID already exists.
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; }
        }

        /// <summary>
        /// <para>If Encryption = Required the server will require encryption and return CC_REQUIREDENCRYPTIONNOTUSED error code if encryption is not used.</para><para>If Encryption = Supported the server will use encryption if requested and will not fail if not requested.</para><para>If Encryption = NotSupported the server will return CC_ENCRYPTIONNOTSUPPORTED error code if requested encryption.</para>
        /// </summary>
        public override bool UseEncryption
        {
            // The getter always returns false and the setter always passes false to the base,
            // whatever value is assigned, so this call can never be encrypted.
            get { return false; }
            set { base.UseEncryption = false; }
        }

        /// <summary>
        /// <para>If DigitalSignature = Required the server will require encryption and return CC_REQUIREDDIGITALSIGNATURENOTUSED error code if digital signature is not used.</para><para>If DigitalSignature = Supported the server will use encryption if requested and will not fail if not requested.</para><para>If DigitalSignature = NotSupported the server will return CC_DIGITALSIGNATURENOTSUPPORTED error code if requested digital signature.</para>
        /// </summary>
        public override bool UseDigitalSignature
        {
            // As with encryption, digital signing is forced off for this call whatever value is
            // assigned.
            get { return false; }
            set { base.UseDigitalSignature = false; }
        }

        /// <summary>
        /// Gets CustomerID.  The customer ID number that was associated with the customer account that was registered (or updated).
        /// </summary>
        public int CustomerID
        {
            get { return _customerID; }
        }

        /// <summary>
        /// Returns an empty string instead of throwing when validation fails. Callers must check
        /// for that before sending.
        /// </summary>
        public override string GeneratePlainTextRequest()
        {
            // Required-field check runs before any XML is built, so a failed request never
            // produces a partial document. It accepts two shapes: with no serial number, it needs
            // an existing account, meaning LicenseID of at least 1 and a non-empty password; with
            // a serial number, it needs ProductID of at least 1. Example: SerialNumber "ABC" with
            // ProductID 0 fails, and so does an empty serial with LicenseID 5 and no password.
            if (string.IsNullOrEmpty(_serialNumber))
            {
                // LicenseID below 1 covers both 0 and negative values.
                if (_licenseID < 1 || string.IsNullOrEmpty(_password))
                {
                    // Error 9001 marks missing required input. The empty return tells the caller
                    // there is no request to send, and LastError carries the reason.
                    this.LastError = new Licensing.LicenseError(9001);
                    return string.Empty;
                }
            }
            else if (_productID < 1)
            {
                this.LastError = new Licensing.LicenseError(9001);
                return string.Empty;
            }

            // Only filled-in values become elements. Empty or null strings and non-positive
            // numbers are left out entirely rather than sent as empty elements, so the service
            // never sees a blank field as an explicit value.
            XmlDocument xmlDocRequest = XmlHelper.CreateDocument("Register");

            // LicenseID is sent only when positive. Zero, the constructor default, means no
            // existing account is named.
            if (_licenseID > 0)
                XmlHelper.AddNewElement(ref xmlDocRequest, "LicenseID", _licenseID);

            if (!string.IsNullOrEmpty(_password))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Password", _password);

            if (!string.IsNullOrEmpty(_serialNumber))
                XmlHelper.AddNewElement(ref xmlDocRequest, "SerialNumber", _serialNumber);

            // ProductID is sent only when positive. With zero, only customer account details are
            // registered and no product is attached.
            if ((_productID > 0))
                XmlHelper.AddNewElement(ref xmlDocRequest, "ProductID", _productID);

            if (!string.IsNullOrEmpty(_company))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Company", _company);

            if (!string.IsNullOrEmpty(_firstName))
                XmlHelper.AddNewElement(ref xmlDocRequest, "FirstName", _firstName);

            if (!string.IsNullOrEmpty(_lastName))
                XmlHelper.AddNewElement(ref xmlDocRequest, "LastName", _lastName);

            if (!string.IsNullOrEmpty(_address1))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Address1", _address1);

            if (!string.IsNullOrEmpty(_address2))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Address2", _address2);

            if (!string.IsNullOrEmpty(_city))
                XmlHelper.AddNewElement(ref xmlDocRequest, "City", _city);

            if (!string.IsNullOrEmpty(_stateProvince))
                XmlHelper.AddNewElement(ref xmlDocRequest, "StateProvince", _stateProvince);

            if (!string.IsNullOrEmpty(_postalCode))
                XmlHelper.AddNewElement(ref xmlDocRequest, "PostalCode", _postalCode);

            if (!string.IsNullOrEmpty(_country))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Country", _country);

            if (!string.IsNullOrEmpty(_phone))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Phone", _phone);

            if (!string.IsNullOrEmpty(_fax))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Fax", _fax);

            if (!string.IsNullOrEmpty(_email))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Email", _email);

            if (!string.IsNullOrEmpty(_notes))
                XmlHelper.AddNewElement(ref xmlDocRequest, "Notes", _notes);

            if (!string.IsNullOrEmpty(_licenseeEmail))
                XmlHelper.AddNewElement(ref xmlDocRequest, "LicenseeEmail", _licenseeEmail);

            if (!string.IsNullOrEmpty(_licenseeName))
                XmlHelper.AddNewElement(ref xmlDocRequest, "LicenseeName", _licenseeName);

            if (!string.IsNullOrEmpty(_europeanUnionVATNumber))
                XmlHelper.AddNewElement(ref xmlDocRequest, "EuropeanUnionVATNumber", _europeanUnionVATNumber);

            if (!string.IsNullOrEmpty(_newPassword))
                XmlHelper.AddNewElement(ref xmlDocRequest, "NewPassword", _newPassword);

            // The request is returned as plain XML text. Encryption and signing are fixed off for
            // this call, so this text is what the base class sends.
            return xmlDocRequest.OuterXml;
        }

        /// <summary>
        /// Returns false either when the response format is invalid or when the service reports an
        /// error. Only a true result means CustomerID is valid.
        /// </summary>
        public override bool ProcessResponse(ref System.Xml.XmlNode response)
        {
            //validate the response
            if (!ValidateWebServiceResponseFormat(response))
            {
                //some error occurred while validating the response from the web service
                return false;
            }

            // The response is copied into a fresh document with XmlResolver set to null, so no
            // external entities or DTDs are fetched while it is parsed. WebServiceResponse then
            // holds this copy's root element.
            XmlDocument xmlDocResult = new XmlDocument();
            xmlDocResult.XmlResolver = null;
            xmlDocResult.LoadXml(response.OuterXml);
            this.WebServiceResponse = xmlDocResult.DocumentElement;

            //check to see if an error has occurred
            int n = 0;
            XmlHelper.GetNodeValue(this.WebServiceResponse, "ResultCode", ref n);
            // ResultCode is stored before the check, so callers can read the service's code on
            // failure as well as on success.
            this.ResultCode = n;
            if (n != 0)
            {
                //this call returned an error as a result code
                this.LastError = new Licensing.LicenseError(9102, n, new Exception("Web Service Error Number : " + n.ToString()));
                return false;
            }

            // CustomerID is filled only after a zero result code. It stays 0 until a call
            // succeeds.
            XmlHelper.GetNodeValue(this.WebServiceResponse, "CustomerID", ref _customerID);
            return true;
        }

        private int _licenseID;
        private string _password;
        private string _serialNumber;
        private int _productID;
        private string _company;
        private string _firstName;
        private string _lastName;
        private string _address1;
        private string _address2;
        private string _city;
        private string _stateProvince;
        private string _postalCode;
        private string _country;
        private string _email;
        private string _phone;
        private string _fax;
        private string _notes;
        private string _licenseeEmail;
        private string _licenseeName;
        private string _europeanUnionVATNumber;
        private string _newPassword;
        private int _customerID;
    }
}
