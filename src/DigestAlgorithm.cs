/// <summary>
/// A named hash algorithm; each call to CreateDigest returns a new instance that the caller owns
/// and disposes.
/// </summary>
internal abstract class DigestAlgorithm
{
    /// <summary>
    /// The algorithm's name, e.g. "SHA256".
    /// </summary>
    private readonly string name;

    protected DigestAlgorithm(string name)
    {
        this.name = name;
    }


    public abstract System.Security.Cryptography.HashAlgorithm CreateDigest();
}
