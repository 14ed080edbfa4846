using System.Xml;

namespace com.garravan.Client.WebService.XmlLicenseService
{
    /// <summary>
    /// The client of the XML licence service (licence information, registration and update
    /// checks). Each method sends its request to the method of the same name and throws the
    /// call's error on failure.
    /// </summary>
    public class XmlLicenseService : XmlWebService
    {
        public XmlLicenseService()
        {
            Url = global::LicenseServerSettings.LicenseServiceUrl;
            if (IsLocalFileSystemWebService(Url))
            {
                UseDefaultCredentials = true;
                m_UseDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                m_UseDefaultCredentialsSetExplicitly = true;
            }
        }

        public XmlNode InfoCheckS(string xml)
        {
            return Call(xml, "InfoCheckS");
        }

        public XmlNode RegisterS(string xml)
        {
            return Call(xml, "RegisterS");
        }

        public XmlNode UpdateCheckS(string xml)
        {
            return Call(xml, "UpdateCheckS");
        }

        public XmlNode UpdateRegistrationS(string xml)
        {
            return Call(xml, "UpdateRegistrationS");
        }

        public XmlNode ValidateRegistrationS(string xml)
        {
            return Call(xml, "ValidateRegistrationS");
        }

        private XmlNode Call(string xml, string method)
        {
            CallWebServiceResult result = CallWebService(xml, method);
            if (!result.Successful)
            {
                throw result.Exception;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(result.Response);
            return doc;
        }
    }
}
