using AlroVex.Licensing;
using AlroVex.SI.Licensing;

/// <summary>
/// The settings a product licence's custom data gives: licence type (a), expiry (b), category
/// (c), level (d) and watermark (e). Each starts at its enum's first value.
/// </summary>
internal class az
{
    internal enumSILicenseType a;

    internal ab b;

    internal enumSSLicenseCategory c;

    internal ac d;

    internal enumSSLicenseWatermarkOption e;
}
