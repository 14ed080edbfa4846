/*
 * Client for the network floating service endpoint: each public method sends a request XML string
 * under its own method name and returns the reply parsed into a new XmlDocument.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using System.Xml;
	
	public class XmlNetworkFloatingService : XmlWebService
	{
		public XmlNetworkFloatingService()
		{
			// The address comes from global settings; a local file-system address switches on
			// default credentials while leaving the explicit-set flag false.
			Url = global::LicenseServerSettings.NetworkFloatingServiceUrl;
			if (IsLocalFileSystemWebService(Url))
			{
				UseDefaultCredentials = true;
				m_UseDefaultCredentialsSetExplicitly = false;
			}
			else
			{
				// Remote addresses leave UseDefaultCredentials untouched but mark it as explicitly
				// set.
				m_UseDefaultCredentialsSetExplicitly = true;
			}
		}
		
		public XmlNode OpenSession(string xml)
		{
			// A failed call rethrows the result's own exception; a successful reply that is not
			// well-formed XML makes LoadXml throw an XmlException. The other four methods follow
			// the same steps.
			CallWebServiceResult result = CallWebService(xml, "OpenSession");
			if (!result.Successful)
			{
				throw result.Exception;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(result.Response);
			return doc;
		}
		
		public XmlNode PollSession(string xml)
		{
			CallWebServiceResult result = CallWebService(xml, "PollSession");
			if (!result.Successful)
			{
				throw result.Exception;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(result.Response);
			return doc;
		}
		
		public XmlNode CloseSession(string xml)
		{
			CallWebServiceResult result = CallWebService(xml, "CloseSession");
			if (!result.Successful)
			{
				throw result.Exception;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(result.Response);
			return doc;
		}
		
		public XmlNode CheckoutSession(string xml)
		{
			CallWebServiceResult result = CallWebService(xml, "CheckoutSession");
			if (!result.Successful)
			{
				throw result.Exception;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(result.Response);
			return doc;
		}
		
		public XmlNode CheckinSession(string xml)
		{
			CallWebServiceResult result = CallWebService(xml, "CheckinSession");
			if (!result.Successful)
			{
				throw result.Exception;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(result.Response);
			return doc;
		}
	}
}
