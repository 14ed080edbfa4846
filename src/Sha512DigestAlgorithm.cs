/// <summary>
/// Passes the name SHA512 to the base class and sealed CreateDigest returns a new SHA-512 hasher
/// per call.
/// </summary>
internal class Sha512DigestAlgorithm : DigestAlgorithm
{
    public Sha512DigestAlgorithm() : base("SHA512")
    {
    }

    public sealed override System.Security.Cryptography.HashAlgorithm CreateDigest()
    {
        return System.Security.Cryptography.SHA512.Create();
    }
}
