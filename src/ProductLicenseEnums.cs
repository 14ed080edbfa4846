/// <summary>
/// Whether a product licence expires: a is time-limited, b is not (custom data
/// "LicenseExpiryType" NotTimeLimited).
/// </summary>
internal enum ab
{
    a,
    b
}

/// <summary>
/// The licence level of a product licence, in the order the code compares them: a (none), b
/// (OnePC, bound to one computer), c (Floating), d (Enterprise), e (OnePC_NoBinding). Up to b the
/// licence is checked against this computer's identifiers.
/// </summary>
internal enum ac
{
    a,
    b,
    c,
    d,
    e
}
