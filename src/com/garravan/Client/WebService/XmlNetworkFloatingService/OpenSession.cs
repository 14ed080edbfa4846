/*
 * Open-session call that fixes the call type to OpenSession, so its request needs a LicenseID and
 * Password.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using com.garravan.Client.Utils;
	
	public class OpenSession : NetworkFloatingServiceCall
	{
		public OpenSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCall.NetworkFloatingServiceCallType.OpenSession, client, encryptionKey)
		{
		}
	}
}
