using System;
using com.garravan.Client.Licensing;
using AlroVex.Licensing;

/// <summary>
/// Wraps a licence with its expiry mode, watermark, category, status and source file path.
/// </summary>
internal class ProductLicense : License
{
    private ab expirationMode;

    private enumSSLicenseWatermarkOption watermarkOption;

    private enumSSLicenseCategory licenseCategory;

    private ac licenseStatus;

    private string filePath;

    internal ab GetExpirationMode()
    {
        return expirationMode;
    }

    internal void SetExpirationMode(ab value)
    {
        expirationMode = value;
    }

    internal enumSSLicenseWatermarkOption GetWatermarkOption()
    {
        return watermarkOption;
    }

    internal void SetWatermarkOption(enumSSLicenseWatermarkOption value)
    {
        watermarkOption = value;
    }

    internal enumSSLicenseCategory GetLicenseCategory()
    {
        return licenseCategory;
    }

    internal void SetLicenseCategory(enumSSLicenseCategory value)
    {
        licenseCategory = value;
    }

    internal ac GetLicenseStatus()
    {
        return licenseStatus;
    }

    internal void SetLicenseStatus(ac value)
    {
        licenseStatus = value;
    }

    internal string GetFilePath()
    {
        return filePath;
    }

    internal void SetFilePath(string value)
    {
        filePath = value;
    }

    internal bool IsStatusValid()
    {
        // The cast folds status values into one unsigned range, so only the first three values of
        // ac count as acceptable; reordering ac changes this check.
        return (uint)GetLicenseStatus() <= 2u;
    }

    internal bool HasExpirationDate()
    {
        return GetExpirationMode() == ab.a;
    }

    internal DateTime GetExpirationDateUtc()
    {
        DateTime result = default(DateTime);
        if (!HasExpirationDate())
        {
            // Returns DateTime.MinValue when the licence has no expiry, so callers must check
            // HasExpirationDate first.
            return result;
        }
        DateTimeKind kind = EffectiveEndDate.Kind;
        if (kind == DateTimeKind.Unspecified)
        {
            // An unspecified kind is taken as already UTC and relabelled, not converted, so no
            // local offset shifts the day.
            result = new DateTime(EffectiveEndDate.Ticks, DateTimeKind.Utc).Date;
        }
        else if (kind == DateTimeKind.Local)
        {
            result = EffectiveEndDate.ToUniversalTime().Date;
        }
        else
        {
            result = EffectiveEndDate.Date;
        }
        return result;
    }

    internal bool IsTrial()
    {
        return GetLicenseCategory() == enumSSLicenseCategory.Trial;
    }

    public override bool Load(string data)
    {
        LicenseIDIdentifierAlgorithm licenseIDIdentifierAlgorithm;
        // The identifier is added even when the base load fails, and it reads LicenseID after that
        // load.
        bool result = base.Load(data);
        licenseIDIdentifierAlgorithm = new LicenseIDIdentifierAlgorithm();
        // Only the first identifier the algorithm returns is used.
        base.CurrentIdentifiers.Add(licenseIDIdentifierAlgorithm.GetIdentifier(LicenseID)[0]);
        return result;
    }

    internal virtual bool LoadFromFile(string path)
    {
        // The path is stored first because Reload reads it back, so later reloads use the same
        // file.
        SetFilePath(path);
        return Reload();
    }

    internal virtual bool Reload()
    {
        bool result = LoadFile(GetFilePath());
        if (result)
        {
            // The hook runs only after a successful load.
            OnLoaded();
        }
        return result;
    }

    internal virtual void OnLoaded()
    {
    }
}
