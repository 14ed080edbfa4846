/// <summary>
/// Passes the name SHA256 to the base class and sealed CreateDigest returns a new SHA-256 hasher
/// per call.
/// </summary>
internal class Sha256DigestAlgorithm : DigestAlgorithm
{
    public Sha256DigestAlgorithm() : base("SHA256")
    {
    }

    public sealed override System.Security.Cryptography.HashAlgorithm CreateDigest()
    {
        return System.Security.Cryptography.SHA256.Create();
    }
}
