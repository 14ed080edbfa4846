/*
 * Poll-session call that fixes the call type to PollSession, which needs a SessionID and always
 * sends CertificatePath.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using com.garravan.Client.Utils;
	
	public class PollSession : NetworkFloatingServiceCall
	{
		public PollSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCall.NetworkFloatingServiceCallType.PollSession, client, encryptionKey)
		{
		}
	}
}
