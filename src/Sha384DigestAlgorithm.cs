/// <summary>
/// Passes the name SHA384 to the base class and sealed CreateDigest returns a new SHA-384 hasher
/// per call.
/// </summary>
internal class Sha384DigestAlgorithm : DigestAlgorithm
{
    public Sha384DigestAlgorithm() : base("SHA384")
    {
    }

    public sealed override System.Security.Cryptography.HashAlgorithm CreateDigest()
    {
        return System.Security.Cryptography.SHA384.Create();
    }
}
