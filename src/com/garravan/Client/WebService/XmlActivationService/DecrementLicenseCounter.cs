using System;
using System.Linq;
using System.Xml;

using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// This service will decrement the license counter.
    /// </summary>
    public class DecrementLicenseCounter : WebServiceCall
    {
        private string fStrInstallationID;
        /// <summary>
        /// Defaults to 1 in the constructor; DecrementAmount is write-only, so the sent amount
        /// cannot be read back.
        /// </summary>
        private int fIntDecrementAmount;
        /// <summary>
        /// Zero until a successful response supplies LicenseCounter.
        /// </summary>
        private int fIntLicenseCounter;
        private DateTime fDteDeactivationDate;

        // Constructor
        // Create a new instance
        public DecrementLicenseCounter(XmlActivationService client, AuthorEncryptionKey encryptionKey) : base("XmlActivationService", "DecrementLicenseCounter", client, encryptionKey)
        {
            fStrInstallationID = string.Empty;
            fIntDecrementAmount = 1;
            // Stays MinValue when the reply lacks DeactivatedDate.
            fDteDeactivationDate = DateTime.MinValue;
        }
        
        /// <summary>
        /// The InstallationID to decrement.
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
        /// The amount of license counter to decrement.
        /// </summary>
        public int DecrementAmount
        {
            set
            {
                // No range check is made; zero or negative values are sent unchanged.
                fIntDecrementAmount = value;
            }
        }

        /// <summary>
        /// The resulting license counter.
        /// </summary>
        public int LicenseCounter
        {
            get
            {
                return fIntLicenseCounter;
            }
        }

        /// <summary>
        /// The date the license counters were deactivated. This date is in GMT time.
        /// </summary>
        public DateTime DeactivationDate
        {
            get
            {
                return fDteDeactivationDate;
            }
        }

        /// <summary>
        /// Generates the XML request of this object.
        /// </summary>
        /// <returns>A string containing the generated XML request.</returns>
        public override string GeneratePlainTextRequest()
        {
            // Check if the required fields have been set, and set a specific last error accordingly
            if (string.IsNullOrEmpty(InstallationID))
            {
                LastError = new LicenseError(9009);
                // Checked before any XML is built, so an invalid call leaves no partial document.
                return string.Empty;
            }

            // Local Varaibles
            XmlDocument docRequest;
            XmlElement elePrivateData;

            docRequest = XmlHelper.CreateDocument("DecrementLicenseCounter");

            XmlHelper.AddNewElement(ref docRequest, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);
            elePrivateData = XmlHelper.AddNewElement(ref docRequest, "PrivateData", string.Empty);
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "InstallationID", fStrInstallationID);
            // Unlike the other requests, no ClientDateTime element is added here.
            XmlHelper.AddNewElement(ref docRequest, ref elePrivateData, "DecrementAmount", fIntDecrementAmount);

            return docRequest.OuterXml;
        }

        /// <summary>
        /// Processes the XML response that was returned from the web service.
        /// </summary>
        /// <param name="objResponse">The XML Response that was returned from the server.</param>
        /// <returns>True if the webservice is successful otherwise false.</returns>
        public override bool ProcessResponse(ref XmlNode objResponse)
        {
            // On failure the counter and date keep their earlier values and are not reset.
            if (!base.ProcessResponse(ref objResponse))
            {
                return false;
            }

            // Get the information returned in the response
            XmlHelper.GetNodeValue(objResponse, "DecrementLicenseCounter/PrivateData/LicenseCounter", ref fIntLicenseCounter);
            // The response element is DeactivatedDate, while the property is DeactivationDate.
            XmlHelper.GetIso8601DateTimeNodeValue(objResponse, "DecrementLicenseCounter/PrivateData/DeactivatedDate", ref fDteDeactivationDate, false);

            return true;
        }
    }
}
