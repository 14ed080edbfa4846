using com.garravan.Client.Utils;
using System;
using System.Linq;
using System.Xml;

using com.garravan.Client.Licensing;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// This service will deactivate the specified installation.
    /// </summary>
    public class DeactivateInstallation : WebServiceCall
    {
        /// <summary>
        /// Empty until set; the request builder treats empty and null the same and reports 9009.
        /// </summary>
        private string fStrInstallationID;

        // Constructor
        // Create a new instance
        public DeactivateInstallation(XmlActivationService client, AuthorEncryptionKey encryptionKey) : base("XmlActivationService", "DeactivateInstallation", client, encryptionKey)
        {
            fStrInstallationID = "";
        }

        /// <summary>
        /// The installation ID of the installation to deactivate.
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
        /// Generates the XML request of this object.
        /// </summary>
        /// <returns>A string containing the generated XML request.</returns>
        public override string GeneratePlainTextRequest()
        {
            // Local Variables
            XmlDocument docRequest = default(XmlDocument);
            XmlElement elePrivateData = default(XmlElement);

            // Check if the required fields have been set
            if (string.IsNullOrEmpty(InstallationID))
            {
                // Set the last error to invalid input
                LastError = new LicenseError(9009);
                // Returns an empty string rather than throwing, so callers must check for it
                // before sending.
                return "";
            }

            // Add the root element
            docRequest = XmlHelper.CreateDocument("DeactivateInstallation");

            // Add the EncryptionKeyID element
            XmlHelper.AddNewElement(ref docRequest, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);

            // Add the PrivateData element
            elePrivateData = XmlHelper.AddNewElement(ref docRequest, "PrivateData", "");

            // Add the InstallationID element
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "InstallationID", InstallationID);

            // Add the ClientDateTime element
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");

            // PrivateData holds the installation ID and the client's UTC time in "s" format with
            // "Z" appended, e.g. 2024-01-31T08:15:00Z.
            return docRequest.OuterXml;
        }

        /// <summary>
        /// Processes the XML response that was returned from the web service.
        /// </summary>
        /// <param name="objResponse">The XML Response that was returned from the server.</param>
        /// <returns>True if the webservice is successful otherwise false.</returns>
        public override bool ProcessResponse(ref XmlNode objResponse)
        {
            // Nothing beyond base processing is read; success means only that the server accepted
            // the deactivation.
            return base.ProcessResponse(ref objResponse);
        }
    }
}
