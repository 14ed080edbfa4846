namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using com.garravan.Client.Utils;

	public abstract partial class NetworkFloatingServiceCall
	{
		/// <summary>
		/// A call of the network floating service; the call type names the service method.
		/// </summary>
		protected NetworkFloatingServiceCall(NetworkFloatingServiceCall.NetworkFloatingServiceCallType methodType, XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey)
			: base("XmlNetworkFloatingService", methodType.ToString(), client, encryptionKey)
		{
			this.methodType = methodType;
		}
	}
}
