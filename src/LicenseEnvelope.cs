/*
 * Turns an encrypted, signed license envelope string into usable RSA key objects and metadata.
 * SetEnvelopeKey must run first: it fills the AES key and IV that Load uses to decrypt the base64
 * payload into XML. Load then checks the signature elements, reads expiry, key ID, key type and
 * envelope version from PrivateData, and builds the client and server key objects that the getters
 * hand out. On failure Load returns false and records a LicenseError code in lastError, which
 * callers read through GetLastError.
 */
using System;
using System.Text;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography;
using com.garravan.Client.Utils;
using RALTELOR.Licensing;

internal partial class LicenseEnvelope : IDisposable {
    private byte[] envelopeIV;
    private byte[] envelopeKey;
    private RsaHelper clientKey;
    private RsaHelper serverKey;
    private RsaHelper clientKeyV2;
    private RsaHelper serverKeyV2;
    private string encryptionKeyId;
    /// <summary>
    /// DateTime.MinValue means the envelope carries no expiration, so HasExpirationDate returns
    /// false and IsExpired never reports expiry.
    /// </summary>
    private DateTime expirationDate;
    private LicenseError lastError;
    private AuthorEncryptionKeyVersion keyVersion;
    private bool disposed;

    public bool HasExpirationDate() {
        return this.expirationDate != DateTime.MinValue;
    }
    public bool IsExpired() {
        if (!this.HasExpirationDate()) {
            return false;
        }
        // A negative span means the expiration moment is already earlier than the current UTC
        // time.
        TimeSpan timeSpan = this.expirationDate.Subtract(DateTime.UtcNow);
        return timeSpan.TotalDays < 0.0;
    }
    /// <summary>
    /// Releases only clientKey and serverKey; the disposed flag makes repeated calls, including the
    /// ones Load makes on failure, do nothing.
    /// </summary>
    protected virtual void Dispose(bool A_0) {
        if (!this.disposed) {
            if (A_0) {
                if (!string.IsNullOrEmpty(this.encryptionKeyId)) {
                    this.encryptionKeyId = string.Empty;
                }
                if (this.clientKey != null) {
                    this.clientKey.Dispose();
                    this.clientKey = null;
                }
                if (this.serverKey != null) {
                    this.serverKey.Dispose();
                    this.serverKey = null;
                }
            }
            this.disposed = true;
        }
    }
    public void Dispose() {
        this.Dispose(true);
    }
    [Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.")]
    internal void Clear() {
        if (!string.IsNullOrEmpty(this.encryptionKeyId)) {
            this.encryptionKeyId = string.Empty;
        }
        if (this.clientKey != null) {
            this.clientKey.Clear();
            this.clientKey = null;
        }
        if (this.serverKey != null) {
            this.serverKey.Clear();
            this.serverKey = null;
        }
    }
    internal bool Load(string A_0) {
        try {
            // Only the text after the last underscore is decoded, so "abc_XYZ" becomes "XYZ"; a
            // string without an underscore is used as it is.
            if (A_0.Contains("_")) {
                A_0 = A_0.Substring(A_0.LastIndexOf('_') + 1);
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            using (AesWithCbc bnVar = new AesWithCbc(this.envelopeIV, this.envelopeKey)) {
                xmlDocument.LoadXml(Encoding.UTF8.GetString(bnVar.Decrypt(Convert.FromBase64String(A_0))));
            }
            // The envelope key material is zeroed right after decryption, so a second Load without
            // a new SetEnvelopeKey decrypts with an all-zero key and lands in the catch block.
            Array.Clear(this.envelopeIV, 0, this.envelopeIV.Length);
            Array.Clear(this.envelopeKey, 0, this.envelopeKey.Length);
            RsaHelper boVar = new RsaHelper();
            RsaHelper boVar2 = new RsaHelper();
            boVar.FromXmlString(this.l());
            boVar2.FromXmlString(this.a());
            bool flag = false;
            bool flag2 = false;
            XmlNode xmlNode = null;
            XmlNode xmlNode2 = null;
            // Scans only direct children of the root; if a name occurs more than once, the last
            // occurrence is kept.
            for (int i = 0; i < xmlDocument.DocumentElement.ChildNodes.Count; i++) {
                if ("Signature" == xmlDocument.DocumentElement.ChildNodes[i].Name) {
                    xmlNode = xmlDocument.DocumentElement.ChildNodes[i];
                    flag = true;
                }
                else {
                    if ("SignatureV2" != xmlDocument.DocumentElement.ChildNodes[i].Name) {
                        continue;
                    }
                    xmlNode2 = xmlDocument.DocumentElement.ChildNodes[i];
                    flag2 = true;
                }
            }
            // With no signature element at all, Load fails without setting lastError, so any
            // earlier error stays visible.
            if (xmlNode == null && xmlNode2 == null) {
                boVar2.Dispose();
                boVar.Dispose();
                return false;
            }
            // The SignatureV2 check runs on the document with Signature removed; Signature is then
            // appended again, so the older check covers SignatureV2 too. Re-appending moves it to
            // the end: children Data, Signature, SignatureV2 become Data, SignatureV2, Signature.
            if (flag2) {
                if (flag) {
                    xmlDocument.DocumentElement.RemoveChild(xmlNode);
                }
                if (!boVar2.VerifyXml("SignatureV2", xmlDocument)) {
                    this.lastError = new LicenseError(9005);
                    boVar2.Dispose();
                    boVar.Dispose();
                    return false;
                }
                if (flag) {
                    xmlDocument.DocumentElement.AppendChild(xmlNode);
                }
            }
            // Both checks must pass when both elements exist; a failed check records error 9005.
            if (flag && !boVar.VerifyXml(xmlDocument)) {
                this.lastError = new LicenseError(9005);
                boVar2.Dispose();
                boVar.Dispose();
                return false;
            }
            boVar2.Dispose();
            boVar.Dispose();
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/EnvelopeExpirationDate", ref this.expirationDate);
            // An expired envelope records 9020 and disposes the keys.
            if (this.IsExpired()) {
                this.lastError = new LicenseError(9020);
                Dispose();
                return false;
            }
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/EncryptionKeyID", ref this.encryptionKeyId);
            string text3 = string.Empty;
            string text4 = string.Empty;
            string text5 = string.Empty;
            // Starts at 1; only an EnvelopeVersion of exactly 2 loads the 4096-bit V2 keys and
            // sets keyVersion to Version2, otherwise keyVersion and the V2 keys keep their
            // previous values.
            int num = 1;
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/ClientKey", ref text3);
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/ServerKey", ref text4);
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/KeyType", ref text5);
            XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/EnvelopeVersion", ref num);
            this.clientKey = new RsaHelper();
            this.clientKey.FromXmlString(text3);
            this.serverKey = new RsaHelper();
            this.serverKey.FromXmlString(text4);
            if (2 == num) {
                this.keyVersion = AuthorEncryptionKeyVersion.Version2;
                string text = string.Empty;
                string text2 = string.Empty;
                XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/ClientKeyV2", ref text);
                XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "PrivateData/ServerKeyV2", ref text2);
                this.clientKeyV2 = new RsaHelper(4096);
                this.clientKeyV2.FromXmlString(text);
                this.serverKeyV2 = new RsaHelper(4096);
                this.serverKeyV2.FromXmlString(text2);
            }
            // An empty KeyType is accepted; any other value must parse as the integer 0, so "1" or
            // "x" records 9023 and disposes the keys.
            if (!string.IsNullOrEmpty(text5)) {
                int keyType = 0;
                if (!int.TryParse(text5, out keyType) || keyType != 0) {
                    this.lastError = new LicenseError(9023);
                    Dispose();
                    return false;
                }
            }
            return true;
        }
        catch (Exception ex) {
            this.lastError = new LicenseError(9001, ex);
            return false;
        }
    }
    internal void SetEnvelopeKey(string A_0) {
        if (A_0.Contains("_")) {
            A_0 = A_0.Substring(A_0.LastIndexOf('_') + 1);
        }
        // The decoded bytes must be at least 48 long: bytes 0 to 31 become the AES key and bytes
        // 32 to 47 the IV. The envelopeKey and envelopeIV arrays must already hold at least 32 and
        // 16 bytes.
        byte[] array = Convert.FromBase64String(A_0);
        Array.Copy(array, 32, this.envelopeIV, 0, 16);
        Array.Copy(array, this.envelopeKey, 32);
    }
    internal LicenseError GetLastError() {
        return this.lastError;
    }
    internal string GetEncryptionKeyId() {
        return this.encryptionKeyId;
    }
    internal AuthorEncryptionKeyVersion GetKeyVersion() {
        return this.keyVersion;
    }
    internal RsaHelper GetClientKey() {
        return this.clientKey;
    }
    internal RsaHelper GetServerKey() {
        return this.serverKey;
    }
    internal RsaHelper GetClientKeyV2() {
        return this.clientKeyV2;
    }
    internal RsaHelper GetServerKeyV2() {
        return this.serverKeyV2;
    }
}
