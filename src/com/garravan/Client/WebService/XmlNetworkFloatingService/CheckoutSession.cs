/*
 * Checkout-session call that adds nothing to the shared request builder except fixing the call
 * type to CheckoutSession.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using com.garravan.Client.Licensing.Network;
	using com.garravan.Client.Utils;
	
	public class CheckoutSession : NetworkFloatingServiceCall
	{
		public CheckoutSession(XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCall.NetworkFloatingServiceCallType.CheckoutSession, client, encryptionKey)
		{
		}
	}
}
