/*
 * Contract for decrypting a stream, given an XML EncryptionMethod and a KeyInfo.
 */
using System.IO;
using System.Security.Cryptography.Xml;

namespace com.garravan.Client.Encryption.Cryptography.Xml
{
    public interface IRelDecryptor
    {
        Stream Decrypt(EncryptionMethod encryptionMethod, KeyInfo keyInfo, Stream toDecrypt);
    }
}
