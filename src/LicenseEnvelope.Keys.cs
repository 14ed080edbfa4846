using com.garravan.Client.Utils;

internal partial class LicenseEnvelope {
    /// <summary>
    /// Makes room for the envelope key (32 bytes) and IV (16 bytes) that SetEnvelopeKey copies in.
    /// </summary>
    internal LicenseEnvelope() {
        this.envelopeIV = new byte[16];
        this.envelopeKey = new byte[32];
        this.keyVersion = AuthorEncryptionKeyVersion.Version1;
        this.lastError = new com.garravan.Client.Licensing.LicenseError(0);
    }

    /// <summary>
    /// The public key (RSA XML) that checks an envelope's legacy "Signature". The publisher's key
    /// is not part of this source: with none, no envelope verifies and loading reports 9001.
    /// </summary>
    private string l() {
        return string.Empty;
    }

    /// <summary>
    /// The public key (RSA XML) that checks an envelope's "SignatureV2"; likewise not part of this
    /// source.
    /// </summary>
    private string a() {
        return string.Empty;
    }
}
