using com.garravan.Client.Utils;
using System;
using System.Linq;
using System.Xml;

using System.Xml.Serialization;

namespace com.garravan.Client.WebService.XmlActivationService
{
    /// <summary>
    /// This service is used for online and offline activation and deactivation.
    /// </summary>
    public class XmlActivationService : XmlWebService
    {
        // Constructor
        // Used to initialize the web service properties
        public XmlActivationService()
        {
            // The endpoint comes from the licence server settings, not from a parameter, so every instance
            // targets the same URL.
            Url = global::LicenseServerSettings.ActivationServiceUrl;
            if (IsLocalFileSystemWebService(base.Url))
            {
                // Local file-system endpoints use the current user's credentials, but the flag
                // stays unset so this default is not treated as an explicit choice.
                base.UseDefaultCredentials = true;
                base.m_UseDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                // For remote endpoints the credential setting is marked explicit, so it is not
                // replaced by a later default.
                base.m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <summary>
        /// Activates a product based on the activation information.
        /// </summary>
        /// <param name="xml">Information used to activate the product.</param>
        /// <returns>Response from the server.</returns>        
        public XmlNode ActivateInstallation(string xml)
        {
            // Every call method here follows one shape: send, throw the carried exception on
            // failure, then parse the reply into a new XmlDocument.
            CallWebServiceResult objResponse;

            // Call the web service
            objResponse = CallWebService(xml, "ActivateInstallation");

            if (!(objResponse.Successful))
            {
                // The exception from the response object is rethrown as is, so callers see the
                // transport or server error directly.
                throw objResponse.Exception;
            }

            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException when a successful reply is not well-formed XML.
            doc.LoadXml(objResponse.Response);
            return doc;
        }

        /// <summary>
        /// ACTIVATEINSTALLATIONLICENSEFILE
        /// </summary>
        /// <param name="xml">Information used to activate the product.</param>
        /// <returns>Response from the server.</returns>                        
        public XmlNode ActivateInstallationLicenseFile(string xml)
        {
            // The action name passed to CallWebService must match the service operation exactly.
            CallWebServiceResult objResponse = CallWebService(xml, "ActivateInstallationLicenseFile");

            if (!(objResponse.Successful))
            {
                throw objResponse.Exception;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(objResponse.Response);
            return doc;
        }

        /// <summary>
        /// Checks the current progress and status of the installation.
        /// </summary>
        /// <param name="xml">Information used to check the current installation.</param>
        /// <returns>Response from the server.</returns>                        
        public XmlNode CheckInstallationStatus(string xml)
        {
            CallWebServiceResult objResponse = null;

            // Call the web service
            objResponse = CallWebService(xml, "CheckInstallationStatus");

            if (!(objResponse.Successful))
            {
                throw objResponse.Exception;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(objResponse.Response);

            // The whole document is returned, so callers' XPath paths start at the response root
            // element, e.g. CheckInstallationStatus/PrivateData.
            return doc;
        }

        /// <summary>
        /// Deactivates the installation on the server.
        /// </summary>
        /// <param name="xml">Information used to deactivate the specified InstallationID.</param>
        /// <returns>Response from the server</returns>               
        public XmlNode DeactivateInstallation(string xml)
        {
            CallWebServiceResult objResponse;

            // Call the web service
            objResponse = CallWebService(xml, "DeactivateInstallation");

            if (!(objResponse.Successful))
            {
                throw objResponse.Exception;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(objResponse.Response);
            return doc;
        }

        /// <summary>
        /// DECREMENTLICENSECOUNTER
        /// </summary>
        /// <param name="xml">Information used to decrement the license counter.</param>
        /// <returns>Response from the server.</returns>               
        public XmlNode DecrementLicenseCounter(string xml)
        {
            CallWebServiceResult objResponse;

            // Call the web service
            objResponse = CallWebService(xml, "DecrementLicenseCounter");

            if (!(objResponse.Successful))
            {
                // No partial result is returned; a failed decrement reaches the caller only as
                // this exception.
                throw objResponse.Exception;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(objResponse.Response);
            return doc;
        }
    }
}
