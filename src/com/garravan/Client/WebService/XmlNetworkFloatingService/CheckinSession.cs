/*
 * Defines a floating-service call that adds no behavior of its own, passing the CheckinSession
 * call type, client and encryption key to its base.
 */
using System.Security.Cryptography;

namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
    public class CheckinSession : NetworkFloatingServiceCall
    {
        public CheckinSession(XmlNetworkFloatingService client, com.garravan.Client.Utils.AuthorEncryptionKey encryptionKey) : base(NetworkFloatingServiceCallType.CheckinSession, client, encryptionKey)
        {
        }
    }
}
