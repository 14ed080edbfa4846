/*
 * Close-session call that fixes the call type to CloseSession and skips response format checks.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using com.garravan.Client.Utils;
	using System.Xml;
	
	public class CloseSession : NetworkFloatingServiceCall
	{
		public CloseSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCall.NetworkFloatingServiceCallType.CloseSession, client, encryptionKey)
		{
		}
		
		public override bool ValidateWebServiceResponseFormat(XmlNode response)
		{
			// Every reply counts as well-formed here, whatever its content.
			return true;
		}
	}
}
