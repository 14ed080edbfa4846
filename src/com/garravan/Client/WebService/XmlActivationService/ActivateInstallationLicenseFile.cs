/*
 * Builds one activation request for an installation and reads the license file from the reply. The
 * caller sets the properties first. GeneratePlainTextRequest checks them and writes them into an
 * XML document, placing everything except the encryption key ID under a PrivateData element.
 * ProcessResponse runs the base class's response handling first. It then copies the installation
 * ID, both registration keys and the license text back into the same backing fields, so one
 * instance holds both the request inputs and the results.
 */
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using System;
using System.Xml;
namespace com.garravan.Client.WebService.XmlActivationService
{
    public class ActivateInstallationLicenseFile : WebServiceCall
    {
        int _LicenseID;
        string _Password, _SerialNumber;
        int _ProductID, _ProdOptionID, _UserCode1, _UserCode2, _RegistrationKey1, _RegistrationKey2;
        bool _RequireRegistration;
        string _InstallationName, _InstallationID, _ProductVersion;
        XmlDocument _ActivationData;
        string _LicenseFileContents;
        /// <summary>
        /// The base call gets the service and method names. Strings start empty so that the
        /// IsNullOrEmpty checks leave the optional elements out. UserCode1 and UserCode2 start at
        /// 1000 and are always sent.
        /// </summary>
        public ActivateInstallationLicenseFile(XmlActivationService client, AuthorEncryptionKey encryptionKey)
            : base("XmlActivationService", "ActivateInstallationLicenseFile", client, encryptionKey)
        {
            _Password = "";
            _SerialNumber = "";
            _UserCode1 = 1000;
            _UserCode2 = 1000;
            _InstallationName = "";
            _InstallationID = "";
            _ProductVersion = "";
            _LicenseFileContents = "";
        }
        /// <summary>
        /// A positive value is required only when no serial number is given.
        /// </summary>
        public int LicenseID
        {
            get
            {
                return _LicenseID;
            }
            set
            {
                _LicenseID = value;
            }
        }
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
            }
        }
        public int ProductID
        {
            get
            {
                return _ProductID;
            }
            set
            {
                _ProductID = value;
            }
        }
        /// <summary>
        /// Left at its default of 0, this is not written to the request.
        /// </summary>
        public int ProdOptionID
        {
            get
            {
                return _ProdOptionID;
            }
            set
            {
                _ProdOptionID = value;
            }
        }
        public int UserCode1
        {
            get
            {
                return _UserCode1;
            }
            set
            {
                _UserCode1 = value;
            }
        }
        public int UserCode2
        {
            get
            {
                return _UserCode2;
            }
            set
            {
                _UserCode2 = value;
            }
        }
        public int RegistrationKey1
        {
            get
            {
                return _RegistrationKey1;
            }
            set
            {
                _RegistrationKey1 = value;
            }
        }
        public int RegistrationKey2
        {
            get
            {
                return _RegistrationKey2;
            }
            set
            {
                _RegistrationKey2 = value;
            }
        }
        public bool RequireRegistration
        {
            get
            {
                return _RequireRegistration;
            }
            set
            {
                _RequireRegistration = value;
            }
        }
        public string InstallationName
        {
            get
            {
                return _InstallationName;
            }
            set
            {
                _InstallationName = value;
            }
        }
        public string InstallationID
        {
            get
            {
                return _InstallationID;
            }
            set
            {
                _InstallationID = value;
            }
        }
        public string ProductVersion
        {
            get
            {
                return _ProductVersion;
            }
            set
            {
                _ProductVersion = value;
            }
        }
        /// <summary>
        /// The getter parses the stored string on every read. With the default empty string, the
        /// Version constructor throws, so ProductVersion must be set first. The setter stores the
        /// Version's text form; for example, new Version(2, 1) is stored as "2.1".
        /// </summary>
        public Version ProductVersionNumber
        {
            get
            {
                return new Version(_ProductVersion);
            }
            set
            {
                _ProductVersion = value.ToString();
            }
        }
        public XmlDocument ActivationData
        {
            get
            {
                return _ActivationData;
            }
            set
            {
                _ActivationData = value;
            }
        }
        public string LicenseFileContents
        {
            get
            {
                return _LicenseFileContents;
            }
            set
            {
                _LicenseFileContents = value;
            }
        }
        public override string GeneratePlainTextRequest()
        {
            XmlDocument doc;
            XmlElement privateData;
            // Two ways to identify the license are accepted. Without a serial number, both
            // LicenseID > 0 and a non-empty Password are required. With a serial number, only
            // ProductID > 0 is checked. Any failure sets LastError to code 9001 and returns an
            // empty string instead of XML.
            if (string.IsNullOrEmpty(SerialNumber))
            {
                if (_LicenseID <= 0)
                {
                    // LicenseID is required.
                    LastError = new LicenseError(9001);
                    return "";
                }
                if (string.IsNullOrEmpty(Password))
                {
                    // Password parameter is required.
                    LastError = new LicenseError(9001);
                    return "";
                }
            }
            else if (ProductID <= 0)
            {
                // ProductID is required with a serial number.
                LastError = new LicenseError(9001);
                return "";
            }
            doc = XmlHelper.CreateDocument("ActivateInstallationLicenseFile");
            // The key ID goes outside PrivateData, directly under the root.
            XmlHelper.AddNewElement(ref doc, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);
            privateData = XmlHelper.AddNewElement(ref doc, "PrivateData", "");
            // LicenseID and Password are written in both modes, so a serial-number request still
            // carries them, for example as 0 and an empty string.
            XmlHelper.AddNewElement(ref doc, ref privateData, "LicenseID", LicenseID);
            XmlHelper.AddNewElement(ref doc, ref privateData, "Password", Password);
            if (!string.IsNullOrEmpty(SerialNumber))
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "SerialNumber", SerialNumber);
            }
            // Only zero is left out here. In serial-number mode, negative values were already
            // rejected above.
            if (ProductID != 0)
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "ProductID", ProductID);
            }
            if (ProdOptionID != 0)
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "ProdOptionID", ProdOptionID);
            }
            XmlHelper.AddNewElement(ref doc, ref privateData, "UserCode1", UserCode1);
            XmlHelper.AddNewElement(ref doc, ref privateData, "UserCode2", UserCode2);
            // The flag is sent only when true, as the text "True". A false value adds no element.
            if (RequireRegistration)
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "RequireRegistration", "True");
            }
            if (!string.IsNullOrEmpty(InstallationName))
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "InstallationName", InstallationName);
            }
            if (!string.IsNullOrEmpty(InstallationID))
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "InstallationID", InstallationID);
            }
            // The "s" format has no zone marker. The time is converted to UTC first and "Z" is
            // appended, giving the form yyyy-MM-ddTHH:mm:ssZ.
            XmlHelper.AddNewElement(ref doc, ref privateData, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");
            if (!string.IsNullOrEmpty(ProductVersion))
            {
                XmlHelper.AddNewElement(ref doc, ref privateData, "ProductVersion", ProductVersion);
            }
            // The caller's own XML is merged into PrivateData after all the fixed fields.
            if (ActivationData != null)
            {
                XmlHelper.ImportDocument(ref doc, ref privateData, ActivationData);
            }
            // Returns the whole document as a string.
            return doc.OuterXml;
        }
        public override bool ProcessResponse(ref XmlNode response)
        {
            // If the base class rejects the response, false is returned before any field is read,
            // so earlier values stay in place.
            if (!base.ProcessResponse(ref response))
            {
                return false;
            }
            // Each value is written straight into its backing field by reference. A returned
            // InstallationID replaces the one that was sent. The license text lands in
            // LicenseFileContents.
            XmlHelper.GetNodeValue(response, "/ActivateInstallationLicenseFile/PrivateData/InstallationID", ref _InstallationID);
            XmlHelper.GetNodeValue(response, "/ActivateInstallationLicenseFile/PrivateData/RegistrationKey1", ref _RegistrationKey1);
            XmlHelper.GetNodeValue(response, "/ActivateInstallationLicenseFile/PrivateData/RegistrationKey2", ref _RegistrationKey2);
            XmlHelper.GetNodeValue(response, "/ActivateInstallationLicenseFile/PrivateData/License", ref _LicenseFileContents);
            return true;
        }
    }
}
