namespace RALTELOR.Licensing {

    /// <summary>
    /// Reads and writes an RSA key in the XML key format (RSAKeyValue) that the licence keys are
    /// stored in.
    /// </summary>
    internal static class RSAExtensions {

        internal static string ToXmlString(System.Security.Cryptography.RSA rsa, bool includePrivateParameters) {

            return rsa.ToXmlString(includePrivateParameters);
        }

        internal static void FromXmlString(System.Security.Cryptography.RSA rsa, string xml) {

            rsa.FromXmlString(xml);
        }
    }
}
