/*
 * Extends license loading: Load appends a LicenseID-derived identifier after the base load, and
 * LoadFromFile stores a path that Reload reads back, running the OnLoaded hook only when loading
 * succeeds.
 */
using System;
using com.garravan.Client.Licensing;
using AlroVex.Licensing;

internal partial class ProductLicense
{
    private ac licenseStatus;

    internal ac GetLicenseStatus()
    {
        return licenseStatus;
    }

    internal void SetLicenseStatus(ac value)
    {
        licenseStatus = value;
    }

    internal bool IsStatusValid()
    {
        // Casting to uint makes any negative status wrap to a large value, so only 0, 1 and 2
        // pass.
        return (uint)GetLicenseStatus() <= 2u;
    }

    public override bool Load(string data)
    {
        LicenseIDIdentifierAlgorithm licenseIDIdentifierAlgorithm;
        bool result = base.Load(data);
        licenseIDIdentifierAlgorithm = new LicenseIDIdentifierAlgorithm();
        // The identifier is added whatever base.Load returned.
        base.CurrentIdentifiers.Add(licenseIDIdentifierAlgorithm.GetIdentifier(LicenseID)[0]);
        return result;
    }

    internal virtual bool LoadFromFile(string path)
    {
        // Reload reads this stored path, so it must be set first.
        SetLicenseFilePath(path);
        return Reload();
    }

    internal virtual bool Reload()
    {
        bool result = LoadFile(GetLicenseFilePath());
        if (result)
        {
            OnLoaded();
        }
        return result;
    }

    internal virtual void OnLoaded()
    {
    }
}
