using System;
using System.Xml;

using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// Status for the current installation, including expiration date information.
    /// </summary>
    public class CheckInstallationStatus : WebServiceCall
    {
        /// <summary>
        /// Empty string means "not set"; GeneratePlainTextRequest refuses to build a request until
        /// a caller assigns it.
        /// </summary>
        private string fStrInstallationID;
        private string fStrProductVersion;
        private XmlDocument fDocActivationData;
        private XmlDocument fDocLog;
        private DateTime fDteExpirationDate;

        // Constructor
        // Create a new instance
        public CheckInstallationStatus(XmlActivationService client, AuthorEncryptionKey encryptionKey) : base("XmlActivationService", "CheckInstallationStatus", client, encryptionKey)
        {
            fStrInstallationID = "";
            fStrProductVersion = "";
            // MinValue stays as the result whenever the response carries no ExpirationDate or the
            // call fails, so callers can treat it as "no date returned".
            fDteExpirationDate = DateTime.MinValue;
        }
        
        /// <summary>
        /// The installation ID of the current installation.
        /// </summary>
        public string InstallationID
        {
            get
            {
                return fStrInstallationID;
            }
            set
            {
                fStrInstallationID = value;
            }
        }

        /// <summary>
        /// The version number of this current installation.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return fStrProductVersion;
            }
            set
            {
                fStrProductVersion = value;
            }
        }

        /// <summary>
        /// The product version as a Version type.
        /// </summary>
        public Version ProductVersionNumber
        {
            get
            {
                // Throws if ProductVersion is empty or not in a dotted numeric form, which is its
                // state right after construction.
                return new Version(fStrProductVersion);
            }
            set
            {
                // A Version with only two parts such as 2.1 round-trips as "2.1"; the string form
                // is what goes into the request.
                fStrProductVersion = value.ToString();
            }
        }

        /// <summary>
        /// The activation data of the current installation. This property is typically
        /// populated through <see cref="com.garravan.Client.Licensing.LicenseObj.ExportActivation()"/>.        
        /// </summary>
        public XmlDocument ActivationData
        {
            get
            {
                return fDocActivationData;
            }
            set
            {
                fDocActivationData = value;
            }
        }

        /// <summary>
        /// Log data to be sent to the Activation Service if the license was off-line
        /// during its lifetime.
        /// </summary>
        public XmlDocument Log
        {
            get
            {
                return fDocLog;
            }
            set
            {
                fDocLog = value;
            }
        }

        /// <summary>
        /// The expiration date returned for this installation.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                return fDteExpirationDate;
            }
        }

        /// <summary>
        /// Generates the XML request of this object.
        /// </summary>
        /// <returns>A string containing the generated XML request.</returns>
        public override string GeneratePlainTextRequest()
        {
            // Local Variables
            XmlDocument docRequest = default(XmlDocument);
            // Stays null until the PrivateData element is added; the InstallationID,
            // ClientDateTime, ProductVersion and activation data children all hang under it.
            XmlElement elePrivateData = default(XmlElement);
            XmlElement eleUsageLog;

            // Check if the required fields have been set
            if (string.IsNullOrEmpty(InstallationID))
            {
                // Set the last error to invalid input
                LastError = new LicenseError(9009);
                // An empty string, not an exception, signals failure here; LastError 9009 tells
                // the caller why.
                return "";
            }

            // Add the root element
            docRequest = XmlHelper.CreateDocument("CheckInstallationStatus");

            // Add the EncryptionKeyID element
            XmlHelper.AddNewElement(ref docRequest, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);

            // Check if the log data has been set
            if (Log != null)
            {
                // Create an element to hold the log, and import the document portion
                eleUsageLog = XmlHelper.AddNewElement(ref docRequest, "UsageLog", "");
                // UsageLog sits under the root, outside PrivateData, and is added only when a log
                // exists, so online-only licenses send no log element.
                XmlHelper.ImportDocument(ref docRequest, ref eleUsageLog, Log);
            }

            // Add the PrivateData element
            elePrivateData = XmlHelper.AddNewElement(ref docRequest, "PrivateData", "");

            // Add the InstallationID element
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "InstallationID", InstallationID);

            // Add the ClientDateTime element
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");

            // Check if the product version has been set
            if (!string.IsNullOrEmpty(ProductVersion))
            {
                // Add the ProductVersion element
                XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "ProductVersion", ProductVersion);
            }

            // Check if the activation data has been set
            if (ActivationData != null)
            {
                // Import the activation data document portion
                XmlHelper.ImportDocument(ref docRequest, ref elePrivateData, ActivationData);
            }

            // Child order follows the insertion order above: EncryptionKeyID, optional UsageLog,
            // then PrivateData.
            return docRequest.OuterXml;
        }

        /// <summary>
        /// Processes the XML response that was returned from the web service.
        /// </summary>
        /// <param name="objResponse">The XML Response that was returned from the server.</param>
        /// <returns>True if the webservice is successful otherwise false.</returns>
        public override bool ProcessResponse(ref XmlNode objResponse)
        {
            // The base call decides success; the expiration date is read only from a reply it has
            // accepted.
            if (base.ProcessResponse(ref objResponse))
            {
                // Get the expiration date
                XmlHelper.GetIso8601DateTimeNodeValue(objResponse, "CheckInstallationStatus/PrivateData/ExpirationDate", ref fDteExpirationDate, false);
                // A missing ExpirationDate still returns true and leaves the previous value,
                // MinValue on a fresh instance.
                return true;
            }
            return false;
        }
    }
}
