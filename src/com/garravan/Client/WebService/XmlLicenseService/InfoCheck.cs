/*
 * Builds a license-information request for a single license ID and copies the detailed reply into
 * this object's fields. A caller sets LicenseID, and optionally Password and ProductID.
 * GeneratePlainTextRequest turns those inputs into XML, and ProcessResponse checks a reply's
 * format and result code before reading product, license, activation, customer and user-defined
 * values into private fields. Both methods override WebServiceCall members, so the order in which
 * they are called is set by that base class. Encryption and digital signing are forced off for
 * this call type, and the checks shown here report problems through LastError and a false or empty
 * return.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using System.Xml;

    /// <summary>
    /// Queries SOLO Server for the status and details of a license.
    /// </summary>
    public class InfoCheck : WebServiceCall
    {
        /// <summary>
        /// Request inputs: the license to query and its optional password. LicenseID must be at
        /// least 1 for a request to be built, and ProcessResponse never overwrites either field.
        /// </summary>
        private int m_LicenseID;
        private string m_Password;
        /// <summary>
        /// Serves as both input and output. The caller's value is sent when it is positive, and a
        /// successful ProcessResponse overwrites it from the ProductID element of the reply. After
        /// a reply, ProductID therefore gives the server's value, which need not be the one that
        /// was sent.
        /// </summary>
        private int m_ProductID;
        private string m_ProductName;
        private string m_LatestVersion;
        private int m_ProdOptionID;
        private string m_OptionName;
        private int m_TCFixedValue;
        /// <summary>
        /// Starts at DateTime.MinValue, which the constructor uses as the default for every date
        /// field in this class.
        /// </summary>
        private System.DateTime m_EnteredDate;
        /// <summary>
        /// Filled by converting the text of the Status element with
        /// WebServiceCall.ParseSOLOServerStatus; it is Unknown from the constructor until a reply
        /// is processed.
        /// </summary>
        private WebServiceCall.SOLOServerLicenseStatus m_Status;
        private int m_Quantity;
        private int m_ReplacedBy;
        private int m_RemainingActivations;
        private int m_RemainingDeactivations;
        private System.DateTime m_DownloadExpiration;
        private string m_LicenseeEmail;
        private string m_LicenseeName;
        private string m_LicenseUpdate;
        private string m_CurrentVersion;
        private bool m_IsTestLicense;
        private int m_LicenseCounter;
        /// <summary>
        /// InvoiceNo and CustomerID are not assigned in the constructor, so they start at the int
        /// default of 0, like the other numeric outputs.
        /// </summary>
        private int m_InvoiceNo;
        private int m_CustomerID;
        /// <summary>
        /// Customer contact block, filled from reply elements whose names match these fields
        /// without the m_ prefix.
        /// </summary>
        private string m_Company;
        private string m_FirstName;
        private string m_LastName;
        private string m_Address1;
        private string m_Address2;
        private string m_City;
        private string m_StateProvince;
        private string m_PostalCode;
        private string m_Country;
        private string m_Email;
        private string m_Phone;
        private string m_Fax;
        /// <summary>
        /// Ten user-defined text values, read from the elements UDefChar1 to UDefChar10.
        /// </summary>
        private string m_UDefChar1;
        private string m_UDefChar2;
        private string m_UDefChar3;
        private string m_UDefChar4;
        private string m_UDefChar5;
        private string m_UDefChar6;
        private string m_UDefChar7;
        private string m_UDefChar8;
        private string m_UDefChar9;
        private string m_UDefChar10;
        /// <summary>
        /// Five user-defined integers, read from UDefNum1 to UDefNum5.
        /// </summary>
        private int m_UDefNum1;
        private int m_UDefNum2;
        private int m_UDefNum3;
        private int m_UDefNum4;
        private int m_UDefNum5;
        /// <summary>
        /// Five user-defined values, read from UDefFloat1 to UDefFloat5 but stored as decimal
        /// rather than floating point.
        /// </summary>
        private decimal m_UDefFloat1;
        private decimal m_UDefFloat2;
        private decimal m_UDefFloat3;
        private decimal m_UDefFloat4;
        private decimal m_UDefFloat5;
        /// <summary>
        /// Five user-defined dates, read from UDefDate1 to UDefDate5.
        /// </summary>
        private System.DateTime m_UDefDate1;
        private System.DateTime m_UDefDate2;
        private System.DateTime m_UDefDate3;
        private System.DateTime m_UDefDate4;
        private System.DateTime m_UDefDate5;

        /// <summary>
        /// Creates a new info check call for the given service client.
        /// </summary>
        public InfoCheck(XmlLicenseService client)
            : base("XmlLicenseService", "InfoCheckS", client, null)
        {
            // These three inputs are set through their properties, which only store the value, so
            // the effect is the same as assigning the fields directly.
            LicenseID = 0;
            Password = string.Empty;
            ProductID = 0;
            // Output fields start empty, zero, Unknown or DateTime.MinValue, and the properties
            // report those values if they are read before any reply has been processed.
            m_ProductName = string.Empty;
            m_LatestVersion = string.Empty;
            m_ProdOptionID = 0;
            m_OptionName = string.Empty;
            m_TCFixedValue = 0;
            m_EnteredDate = System.DateTime.MinValue;
            m_Status = WebServiceCall.SOLOServerLicenseStatus.Unknown;
            m_Quantity = 0;
            m_ReplacedBy = 0;
            m_RemainingActivations = 0;
            m_RemainingDeactivations = 0;
            m_DownloadExpiration = System.DateTime.MinValue;
            m_LicenseeEmail = string.Empty;
            m_LicenseeName = string.Empty;
            m_LicenseUpdate = string.Empty;
            m_CurrentVersion = string.Empty;
            m_IsTestLicense = false;
            m_LicenseCounter = 0;
            m_Company = string.Empty;
            m_FirstName = string.Empty;
            m_LastName = string.Empty;
            m_Address1 = string.Empty;
            m_Address2 = string.Empty;
            m_City = string.Empty;
            m_StateProvince = string.Empty;
            m_PostalCode = string.Empty;
            m_Country = string.Empty;
            m_Email = string.Empty;
            m_Phone = string.Empty;
            m_Fax = string.Empty;
            m_UDefChar1 = string.Empty;
            m_UDefChar2 = string.Empty;
            m_UDefChar3 = string.Empty;
            m_UDefChar4 = string.Empty;
            m_UDefChar5 = string.Empty;
            m_UDefChar6 = string.Empty;
            m_UDefChar7 = string.Empty;
            m_UDefChar8 = string.Empty;
            m_UDefChar9 = string.Empty;
            m_UDefChar10 = string.Empty;
            m_UDefNum1 = 0;
            m_UDefNum2 = 0;
            m_UDefNum3 = 0;
            m_UDefNum4 = 0;
            m_UDefNum5 = 0;
            m_UDefFloat1 = 0;
            m_UDefFloat2 = 0;
            m_UDefFloat3 = 0;
            m_UDefFloat4 = 0;
            m_UDefFloat5 = 0;
            m_UDefDate1 = System.DateTime.MinValue;
            m_UDefDate2 = System.DateTime.MinValue;
            m_UDefDate3 = System.DateTime.MinValue;
            m_UDefDate4 = System.DateTime.MinValue;
            m_UDefDate5 = System.DateTime.MinValue;
            // These assignments run the overriding setters below, which write false into the base
            // class flags whatever value is given.
            UseEncryption = false;
            UseDigitalSignature = false;
        }

        /// <summary>
        /// Retrieves the request data in the expected XML string format.
        /// </summary>
        /// <returns>The request in the expected XML string format.</returns>
        public override string GeneratePlainTextRequest()
        {
            XmlDocument xmlDoc;

            // A license ID below 1, including the default 0, cannot be queried. Error 9001 is
            // recorded in LastError and an empty string is returned instead of XML, so an empty
            // result signals that nothing should be sent.
            if (LicenseID < 1)
            {
                LastError = new Licensing.LicenseError(9001);
                return string.Empty; // no outgoing content
            }

            // The root element is LicenseInfoCheck, and LicenseID is always written, while the
            // other two inputs are added only when set. For example, LicenseID 42 with an empty
            // password and ProductID 0 gives a document holding just the LicenseID element;
            // setting ProductID to 7 adds a ProductID element as well.
            xmlDoc = Utils.XmlHelper.CreateDocument("LicenseInfoCheck");
            Utils.XmlHelper.AddNewElement(ref xmlDoc, "LicenseID", LicenseID);
            // Null and empty passwords are both left out of the request.
            if (!string.IsNullOrEmpty(Password))
            {
                Utils.XmlHelper.AddNewElement(ref xmlDoc, "Password", Password);
            }
            // Zero and negative product IDs are left out rather than sent.
            if (ProductID > 0)
            {
                Utils.XmlHelper.AddNewElement(ref xmlDoc, "ProductID", ProductID);
            }
            // OuterXml serializes the whole document, including the root element.
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Takes in the Web Server's response and parses out the information.
        /// </summary>
        /// <param name="response">The nodes read in from the response.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public override bool ProcessResponse(ref XmlNode response)
        {
            int resultCode = 0;
            XmlDocument xmldoc;
            string str;

            // A reply that fails the base format check returns false at once, before ResultCode or
            // any output field is touched.
            if (!ValidateWebServiceResponseFormat(response))
            {
                return false;
            }

            // The reply is parsed again from its OuterXml into a new document, so
            // WebServiceResponse holds its own copy, separate from the caller's node and its owner
            // document. Setting XmlResolver to null before LoadXml stops the parser from fetching
            // external DTDs or entities that the reply refers to.
            xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(response.OuterXml);
            WebServiceResponse = xmldoc.DocumentElement;

            resultCode = 0;

            // The server's code is stored in ResultCode before it is tested, so callers can read
            // it even when this method returns false.
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ResultCode", ref resultCode);
            ResultCode = resultCode;

            // Any nonzero code stops parsing. LastError gets error 9102 carrying the code and a
            // wrapped exception; for example, code 5 produces the message "Web Service Error
            // Number : 5". The output fields keep whatever they held before, so results from an
            // earlier call stay visible after a failed one.
            if (resultCode != 0)
            {
                LastError = new Licensing.LicenseError(9102, resultCode, new System.Exception("Web Service Error Number : " + resultCode.ToString()));
                return false;
            }

            // get the result details here
            str = string.Empty;
            // Status is the only element read into a temporary and converted. Every other element
            // is written straight into its field through ref.
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Status", ref str);
            m_Status = WebServiceCall.ParseSOLOServerStatus(str);
            // This overwrites the caller's ProductID input with the value returned by the server.
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ProductID", ref m_ProductID);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ProductName", ref m_ProductName);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LatestVersion", ref m_LatestVersion);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ProdOptionID", ref m_ProdOptionID);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "OptionName", ref m_OptionName);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "TCFixedValue", ref m_TCFixedValue);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "EnteredDate", ref m_EnteredDate);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Quantity", ref m_Quantity);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ReplacedBy", ref m_ReplacedBy);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "RemainingActivations", ref m_RemainingActivations);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "RemainingDeactivations", ref m_RemainingDeactivations);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "DownloadExpiration", ref m_DownloadExpiration);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseeEmail", ref m_LicenseeEmail);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseeName", ref m_LicenseeName);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseUpdate", ref m_LicenseUpdate);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "CurrentVersion", ref m_CurrentVersion);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "InvoiceNo", ref m_InvoiceNo);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "CustomerID", ref m_CustomerID);
            // GetNodeValue is given ref targets of type int, string, decimal, DateTime and bool,
            // so converting element text to each type happens inside that helper, chosen by the
            // type of the target field.
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "IsTestLicense", ref m_IsTestLicense);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseCounter", ref m_LicenseCounter);

            // The customer contact block and the user-defined values follow, read in the same way
            // from elements named after their fields.
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Company", ref m_Company);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "FirstName", ref m_FirstName);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LastName", ref m_LastName);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Address1", ref m_Address1);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Address2", ref m_Address2);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "City", ref m_City);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "StateProvince", ref m_StateProvince);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "PostalCode", ref m_PostalCode);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Country", ref m_Country);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Email", ref m_Email);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Phone", ref m_Phone);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Fax", ref m_Fax);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar1", ref m_UDefChar1);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar2", ref m_UDefChar2);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar3", ref m_UDefChar3);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar4", ref m_UDefChar4);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar5", ref m_UDefChar5);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar6", ref m_UDefChar6);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar7", ref m_UDefChar7);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar8", ref m_UDefChar8);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar9", ref m_UDefChar9);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefChar10", ref m_UDefChar10);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefNum1", ref m_UDefNum1);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefNum2", ref m_UDefNum2);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefNum3", ref m_UDefNum3);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefNum4", ref m_UDefNum4);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefNum5", ref m_UDefNum5);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefFloat1", ref m_UDefFloat1);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefFloat2", ref m_UDefFloat2);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefFloat3", ref m_UDefFloat3);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefFloat4", ref m_UDefFloat4);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefFloat5", ref m_UDefFloat5);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefDate1", ref m_UDefDate1);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefDate2", ref m_UDefDate2);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefDate3", ref m_UDefDate3);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefDate4", ref m_UDefDate4);
            Utils.XmlHelper.GetNodeValue(WebServiceResponse, "UDefDate5", ref m_UDefDate5);

            // The results of the GetNodeValue calls are not checked, so true means only that the
            // format check passed and the result code was 0. It does not mean that every element
            // was present in the reply.
            return true;
        }

        /// <summary>
        /// The getter reports false without consulting the base value. The setter discards the
        /// value passed in and writes false to the base property, so setting true on this call has
        /// no effect.
        /// </summary>
        public override bool UseEncryption
        {
            get { return false; }
            set
            {
                base.UseEncryption = false;
                return;
            }
        }   // always false

        /// <summary>
        /// Works like UseEncryption above: the getter returns false, and the setter resets the base
        /// flag to false whatever value is assigned.
        /// </summary>
        public override bool UseDigitalSignature
        {
            get { return false; }
            set
            {
                base.UseDigitalSignature = false;
                return;
            }
        }   // always false

        #region Properties

        /// <summary>
        /// The LicenseID of the license to be checked against SOLO Server.
        /// </summary>
        public int LicenseID
        {
            // Plain field access with no validation; values below 1 are rejected only when
            // GeneratePlainTextRequest runs.
            get
            {
                return m_LicenseID;
            }
            set
            {
                m_LicenseID = value;
            }
        }

        /// <summary>
        /// The password of the license to be checked against SOLO Server.
        /// </summary>
        public string Password
        {
            // Stored exactly as given. Null is accepted here and is treated like an empty password
            // when the request is built.
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        /// <summary>
        /// The product ID related to the Product Details query.
        /// </summary>
        public int ProductID
        {
            // Before a reply is processed this returns the caller's value; after a successful
            // ProcessResponse it returns the server's value.
            get
            {
                return m_ProductID;
            }
            set
            {
                m_ProductID = value;
            }
        }

        /// <summary>
        /// The product name related to the License returned from the query.
        /// </summary>
        public string ProductName
        {
            // From here on, every property is read-only and exposes a value copied by
            // ProcessResponse; the only way to change these values is to process another reply.
            get
            {
                return m_ProductName;
            }
        }

        /// <summary>
        /// The value returned by SOLO Server representing the license status.
        /// </summary>
        public WebServiceCall.SOLOServerLicenseStatus LicenseStatus
        {
            // Holds Unknown until a reply is processed, and keeps its previous value when
            // ProcessResponse fails.
            get
            {
                return m_Status;
            }
        }

        /// <summary>
        /// The license ID that this license was upgraded to, (only if the status is WebServiceCall.SOLOServerLicenseStatus.Upgraded).
        /// </summary>
        public int ReplacedBy
        {
            get
            {
                // Read from the ReplacedBy element; it is 0 until a reply supplies a value.
                return m_ReplacedBy;
            }
        }

        /// <summary>
        /// The latest version of the product IF the product returned from the query has Check for Updates turned on in SOLO Server.
        /// </summary>
        public string LatestVersion
        {
            get
            {
                // Read from the LatestVersion element; it is empty until a reply is processed.
                return m_LatestVersion;
            }
        }

        /// <summary>
        /// The invoice number contained with the license's info.
        /// </summary>
        public int InvoiceNo
        {
            get
            {
                // Read from the InvoiceNo element; 0 by default.
                return m_InvoiceNo;
            }
        }

        /// <summary>
        /// The current version of the product related to the official build contained within the license.
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                // Read from the CurrentVersion element of the reply.
                return m_CurrentVersion;
            }
        }

        /// <summary>
        /// The default email within the license information, (only works with Upgrade Notice turned on in SOLO Server).
        /// </summary>
        public string LicenseeEmail
        {
            get
            {
                // Read from the LicenseeEmail element; kept separate from the Email property,
                // which comes from its own element.
                return m_LicenseeEmail;
            }
        }

        /// <summary>
        /// The default name within the license information, (only works with Upgrade Notice turned on in SOLO Server).
        /// </summary>
        public string LicenseeName
        {
            get
            {
                // Read from the LicenseeName element; kept separate from FirstName and LastName.
                return m_LicenseeName;
            }
        }

        /// <summary>
        /// A license file that can replace this license from SOLO Server in the form of a string, (only works with Upgrade Notice turned on in SOLO Server).
        /// </summary>
        public string LicenseUpdate
        {
            get
            {
                // Returned as the raw string taken from the LicenseUpdate element, with no parsing
                // here.
                return m_LicenseUpdate;
            }
        }

        /// <summary>
        /// The date that this license lost its eligibility to be downloaded if it was upgradeable, (only works with Upgrade Notice turned on in SOLO Server).
        /// </summary>
        public System.DateTime DownloadExpiration
        {
            get
            {
                // DateTime.MinValue until the DownloadExpiration element has been read from a
                // reply.
                return m_DownloadExpiration;
            }
        }

        public int RemainingActivations
        {
            get
            {
                // Read from the RemainingActivations element; 0 before any reply is processed.
                return m_RemainingActivations;
            }
        }

        public int RemainingDeactivations
        {
            get
            {
                // Read from the RemainingDeactivations element; 0 before any reply is processed.
                return m_RemainingDeactivations;
            }
        }

        public int Quantity
        {
            get
            {
                // Read from the Quantity element; 0 by default.
                return m_Quantity;
            }
        }

        public System.DateTime EnteredDate
        {
            get
            {
                // DateTime.MinValue until the EnteredDate element has been read from a reply.
                return m_EnteredDate;
            }
        }

        public int TCFixedValue
        {
            get
            {
                // Read from the TCFixedValue element; 0 by default.
                return m_TCFixedValue;
            }
        }

        public string OptionName
        {
            get
            {
                // Read from the OptionName element; empty by default.
                return m_OptionName;
            }
        }

        public int ProdOptionID
        {
            get
            {
                // Read from the ProdOptionID element; 0 by default.
                return m_ProdOptionID;
            }
        }

        public int CustomerID
        {
            get
            {
                // Read from the CustomerID element; 0 from default field initialization.
                return m_CustomerID;
            }
        }

        public bool IsTestLicense
        {
            get
            {
                // Converted from the IsTestLicense element by the bool overload of GetNodeValue;
                // false by default.
                return m_IsTestLicense;
            }
        }

        public int LicenseCounter
        {
            get
            {
                // Read from the LicenseCounter element; 0 by default.
                return m_LicenseCounter;
            }
        }

        public string Company
        {
            get
            {
                // The contact properties from here to Fax each return the string copied from the
                // element of the same name, and are empty before any reply.
                return m_Company;
            }
        }

        public string FirstName
        {
            get
            {
                return m_FirstName;
            }
        }

        public string LastName
        {
            get
            {
                return m_LastName;
            }
        }

        public string Address1
        {
            get
            {
                return m_Address1;
            }
        }

        public string Address2
        {
            get
            {
                return m_Address2;
            }
        }

        public string City
        {
            get
            {
                return m_City;
            }
        }

        public string StateProvince
        {
            get
            {
                return m_StateProvince;
            }
        }

        public string PostalCode
        {
            get
            {
                return m_PostalCode;
            }
        }

        public string Country
        {
            get
            {
                return m_Country;
            }
        }

        public string Email
        {
            get
            {
                return m_Email;
            }
        }

        public string Phone
        {
            get
            {
                return m_Phone;
            }
        }

        public string Fax
        {
            get
            {
                return m_Fax;
            }
        }

        /// <summary>
        /// The UDefChar properties return the user-defined strings read from UDefChar1 to
        /// UDefChar10, and are empty by default.
        /// </summary>
        public string UDefChar1
        {
            get
            {
                return m_UDefChar1;
            }
        }

        public string UDefChar2
        {
            get
            {
                return m_UDefChar2;
            }
        }

        public string UDefChar3
        {
            get
            {
                return m_UDefChar3;
            }
        }

        public string UDefChar4
        {
            get
            {
                return m_UDefChar4;
            }
        }

        public string UDefChar5
        {
            get
            {
                return m_UDefChar5;
            }
        }

        public string UDefChar6
        {
            get
            {
                return m_UDefChar6;
            }
        }

        public string UDefChar7
        {
            get
            {
                return m_UDefChar7;
            }
        }

        public string UDefChar8
        {
            get
            {
                return m_UDefChar8;
            }
        }

        public string UDefChar9
        {
            get
            {
                return m_UDefChar9;
            }
        }

        public string UDefChar10
        {
            get
            {
                return m_UDefChar10;
            }
        }

        /// <summary>
        /// The UDefNum properties return the user-defined integers, which are 0 by default.
        /// </summary>
        public int UDefNum1
        {
            get
            {
                return m_UDefNum1;
            }
        }

        public int UDefNum2
        {
            get
            {
                return m_UDefNum2;
            }
        }

        public int UDefNum3
        {
            get
            {
                return m_UDefNum3;
            }
        }

        public int UDefNum4
        {
            get
            {
                return m_UDefNum4;
            }
        }

        public int UDefNum5
        {
            get
            {
                return m_UDefNum5;
            }
        }

        /// <summary>
        /// The UDefFloat properties return decimal values, which are 0 by default.
        /// </summary>
        public decimal UDefFloat1
        {
            get
            {
                return m_UDefFloat1;
            }
        }

        public decimal UDefFloat2
        {
            get
            {
                return m_UDefFloat2;
            }
        }

        public decimal UDefFloat3
        {
            get
            {
                return m_UDefFloat3;
            }
        }

        public decimal UDefFloat4
        {
            get
            {
                return m_UDefFloat4;
            }
        }

        public decimal UDefFloat5
        {
            get
            {
                return m_UDefFloat5;
            }
        }

        /// <summary>
        /// The UDefDate properties return DateTime.MinValue until a reply supplies the date.
        /// </summary>
        public System.DateTime UDefDate1
        {
            get
            {
                return m_UDefDate1;
            }
        }

        public System.DateTime UDefDate2
        {
            get
            {
                return m_UDefDate2;
            }
        }

        public System.DateTime UDefDate3
        {
            get
            {
                return m_UDefDate3;
            }
        }

        public System.DateTime UDefDate4
        {
            get
            {
                return m_UDefDate4;
            }
        }

        /// <summary>
        /// Last of the user-defined dates, read from the UDefDate5 element like the other four.
        /// </summary>
        public System.DateTime UDefDate5
        {
            get
            {
                return m_UDefDate5;
            }
        }

        #endregion
    }
}
