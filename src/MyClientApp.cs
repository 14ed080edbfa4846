/*
 * Builds a licensing client on top of ClientSampleApp and turns the XML in
 * ProductOption.CustomData into license settings. The constructor can set a workshop computer
 * name, then, if asked, loads license data and calls Initialize. Initialize reads the XML element
 * by element into a LicenseSettings object and falls back to a fresh default object if anything
 * throws. It then hands each value to the base class through its setters, all from one
 * LicenseSettings instance.
 */
using com.garravan.Client.Licensing.MachineFingerprint;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using System;
using System.Collections.Generic;
using AlroVex.SI.Licensing;
using System.IO;
using System.Windows;
using System.Xml;
using AlroVex.Licensing;


internal class MyClientApp : ClientSampleApp
{
    /// <summary>
    /// Backing store for LicenseType. It is written by Initialize from the parsed SILicenseType
    /// element.
    /// </summary>
    private enumSILicenseType _licType;

    internal MyClientApp(AuthorEncryptionKey byKey, int productId,
        string productVersion, List<SystemIdentifierAlgorithm> data, string workshopComputerName, bool loadFile) : base(byKey, productId, productVersion, data)
    {
        // A null or empty name leaves whatever WorkshopComputerName the base class holds.
        if (!string.IsNullOrEmpty(workshopComputerName))
        {
            WorkshopComputerName = workshopComputerName;
        }

        if (loadFile)
        {
            // LoadFile runs before Initialize, and Initialize runs here only when loadFile is
            // true. With loadFile false, neither runs in the constructor.
            LoadFile(GetLicenseData());
            Initialize();
        }
    }

    internal enumSILicenseType LicenseType
    {
        get { return _licType; }
        set { _licType = value; }
    }

    internal override void Initialize()
    {
        // These hold the raw text of the category and level elements. The text is compared
        // case-insensitively, so "floating" still maps to Floating.
        string licenseLevel = null, category = null;

        // Starts from the LicenseSettings defaults. Any element that is missing, or whose text
        // matches no known value, leaves that field at its default. For example,
        // <LicenseCategory>Trial</LicenseCategory> changes nothing.
        var settings = new LicenseSettings();

        try
        {
            // If CustomData is null, StringReader throws ArgumentNullException, which the catch
            // below turns into default settings.
            using (TextReader tr = new StringReader(ProductOption.CustomData))
            using (XmlReader xr = XmlReader.Create(tr))
            {
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        // Element names are matched case-insensitively. ReadString moves the
                        // reader past the element's text, so the next Read continues after it.
                        if (xr.Name.Equals("SILicenseType",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // Only NETWORK is recognised. Any other text keeps the default license
                            // type.
                            if (xr.ReadString().Equals("NETWORK", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseType = AlroVex.SI.Licensing.
                                    enumSILicenseType.NETWORK;
                            }
                        }
                        else if (xr.Name.Equals("LicenseExpiryType", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only NotTimeLimited is recognised. Any other text keeps the default
                            // expiry type.
                            if (xr.ReadString().Equals("NotTimeLimited", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseExpiryType = enumLicenseExpiryType.NotTimeLimited;
                            }
                        }
                        else if (xr.Name.Equals("LicenseCategory",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            category = xr.ReadString();

                            if (category.Equals("Professional", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Professional;
                            }
                            else if (category.Equals("Educational", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Educational;
                            }
                            else if (category.Equals("Preview", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Preview;
                            }
                            else if (category.Equals("Workshop", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Workshop;
                            }
                            else if (category.Equals("Internal", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Internal;
                            }
                            else if (category.Equals("Beta", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseCategory = enumSSLicenseCategory.Beta;
                            }
                        }
                        else if (xr.Name.Equals("LicenseLevel", StringComparison.OrdinalIgnoreCase))
                        {
                            licenseLevel = xr.ReadString();

                            if (licenseLevel.Equals("OnePC", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseLevel = enumLicenseLevel.OnePC;
                            }
                            else if (licenseLevel.Equals("Floating", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseLevel = enumLicenseLevel.Floating;
                            }
                            else if (licenseLevel.Equals("Enterprise", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseLevel = enumLicenseLevel.Enterprise;
                            }
                            else if (licenseLevel.Equals("OnePC_NoBinding", StringComparison.OrdinalIgnoreCase))
                            {
                                settings.LicenseLevel = enumLicenseLevel.OnePC_NoBinding;
                            }
                        }
                        else if (xr.Name.Equals("LicenseWatermarkOption",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // Only NotShowing is recognised. Any other text keeps the default
                            // watermark option.
                            if (xr.ReadString().Equals("NotShowing",
                                StringComparison.OrdinalIgnoreCase))
                            {
                                settings.WatermarkOption =
                                    enumSSLicenseWatermarkOption.NotShowing;
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // Any parse failure, such as malformed XML, discards every value already read. The
            // result is all defaults, not a partial mix.
            settings = new LicenseSettings();
        }

        // Applies every setting, whether parsed or defaulted, in the same order on each call.
        this.LicenseType = settings.LicenseType;
        SetLicenseActivationType(settings.LicenseExpiryType);
        SetLicenseCategory(settings.LicenseCategory);
        SetLicenseLevel(settings.LicenseLevel);
        SetWatermarkOption(settings.WatermarkOption);
    }
}
