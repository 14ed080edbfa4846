namespace com.garravan.Client.Licensing;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using com.garravan.Client.Utils;

#region LicenseFileSystemAlias

/// <summary>
/// <para>A file-system alias storage location for a native license. This type of storage is useful for persisting a
/// native license to a specific file location.</para>
/// </summary>
public class LicenseFileSystemAlias : LicenseAlias
{

    /// <summary>
    /// Creates a new <see cref="LicenseFileSystemAlias"/> object.
    /// </summary>
    /// <param name="location">The location where the alias will be saved.</param>
    /// <param name="encryptionKey">The public encryption key to be used when alias is saved. If null, then the default
    /// key is used.</param>
    /// <param name="useEncryption">Flag indicating whether the data should be encrypted before storing to disk.</param>
    public LicenseFileSystemAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption)
        : base(location, LocationType.FileSystem, encryptionKey, useEncryption) { }

    /// <summary>
    /// <para>Called by LicenseSource to verify an alias.</para>
    /// </summary>
    /// <returns>Returns true if the alias verified successfully, false otherwise. If false, a LicenseError with
    /// information can be retrieved through GetLastError.</returns>
    public override bool CheckAlias()
    {
        // Empty start value; a failed read returns before it is used.
        string str = "";
        try { str = System.IO.File.ReadAllText(Location); }
        catch (Exception ex) { m_lastError = new LicenseError(9200, ex); return false; }
        // The base CheckAlias does the actual verification of the text read; read failures stop
        // here with 9200.
        return CheckAlias(str);
    }

    /// <summary>
    /// <para>Called by LicenseSource object to delete an alias.</para>
    /// </summary>
    /// <returns>Returns True if alias deleted successfully, false otherwise. If false, a LicenseError with 
    /// information can be retrieved through GetLastError.</returns>
    public override bool DeleteAlias()
    {
        // Error 9209 is reported only if File.Delete throws.
        try { System.IO.File.Delete(Location); }
        catch (Exception ex) { m_lastError = new LicenseError(9209, ex); return false; }
        return true;
    }

    /// <summary>
    /// <para>Called by LicenseSource object to write an alias.</para>
    /// </summary>
    /// <param name="license">The license data being stored.</param>
    /// <returns>Returns true on success, false otherwise. If false, a LicenseError will be available through GetLastError.</returns>
    public override bool WriteAlias(string license)
    {
        try
        {
            System.IO.File.WriteAllText(Location, license);
            // Hiding the file is best effort: any failure is swallowed, so a saved license is
            // still reported as written even when it stays visible.
            try { IOHelper.HideFile(Location); } catch (Exception) { }
        }
        catch (Exception ex) { m_lastError = new LicenseError(9201, ex); return false; }
        return true;
    }

}

#endregion
#region LicenseImageAlias

/// <summary>
/// <para>An image alias storage location for a native license. This type of storage is useful for persisting a
/// native license in an image file.</para>
/// </summary>
public class LicenseImageAlias : LicenseAlias
{

    private enum ImageStorageFormat
    {

        Unsupported,

        Supported,

    }

    private string m_encryptionKeyID;

    /// <summary>
    /// Creates a new <see cref="LicenseImageAlias"/> object.
    /// </summary>
    /// <param name="location">The location where the alias will be saved.</param>
    /// <param name="encryptionKey">The public encryption key to be used when alias is saved.</param>
    /// <param name="useEncryption">Flag indicating whether the data should be encrypted before storing to disk.</param>
    public LicenseImageAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption)
        : base(location, LocationType.FileSystem, encryptionKey, useEncryption) { m_encryptionKeyID = string.Empty; m_encryptionKeyID = encryptionKey.EncryptionKeyID; }

    /// <summary>
    /// <para>Called by LicenseSource to verify an alias.</para>
    /// </summary>
    /// <returns>Returns true if the alias verified successfully, false otherwise. If false, a LicenseError with
    /// information can be retrieved through GetLastError.</returns>
    public override bool CheckAlias()
    {
        var str = string.Empty;
        // A missing file fails with 9200 before the format is checked, so the format test never
        // runs on an absent path.
        if (!File.Exists(Location))
        {
            m_lastError = new LicenseError(9200);
            return false;
        }

        switch (ImageFormat)
        {
            case ImageStorageFormat.Supported:
                try
                {
                    var imageFile = new LicenseImageFile(Location, m_encryptionKeyID);
                    // A failed load is turned into an exception so the catch below reports it as
                    // 9200, carrying the image file's error text.
                    if (!imageFile.Load()) throw new Exception(imageFile.GetLastError().ErrorString);
                    str = imageFile.GetLicenseData();
                }
                catch (Exception ex) { m_lastError = new LicenseError(9200, ex); return false; }
                return CheckAlias(str);

            default:
                m_lastError = new LicenseError(9200);
                return false;
        }
    }

    /// <summary>
    /// <para>Called by LicenseSource object to delete an alias.</para>
    /// </summary>
    /// <returns>Returns True if alias deleted successfully, false otherwise. If false, a LicenseError with 
    /// information can be retrieved through GetLastError.</returns>
    public override bool DeleteAlias()
    {
        try
        {

            switch (ImageFormat)
            {
                case ImageStorageFormat.Supported:
                    // Hiding is attempted before removal and its failures are ignored, so only the
                    // result of Remove decides success.
                    try { if (File.Exists(Location)) IOHelper.HideFile(Location); } catch (Exception) { }
                    var imageFile = new LicenseImageFile(Location, m_encryptionKeyID);
                    if (!imageFile.Remove())
                    {
                        // The image file's own error is passed on unchanged here, so callers may
                        // see a code other than 9209.
                        m_lastError = imageFile.GetLastError();
                        return false;
                    }
                    break;

                default:
                    // An unsupported image format is turned into error 9209 by the catch below,
                    // the same code used for a failed delete.
                    throw new Exception();
            }

        }
        catch (Exception ex) { m_lastError = new LicenseError(9209, ex); return false; }
        return true;
    }

    /// <summary>
    /// <para>Called by LicenseSource object to write an alias.</para>
    /// </summary>
    /// <param name="license">The license data being stored.</param>
    /// <returns>Returns true on success, false otherwise. If false, a LicenseError will be available through GetLastError.</returns>
    public override bool WriteAlias(string license)
    {
        switch (ImageFormat)
        {
            case ImageStorageFormat.Supported:
                try
                {
                    // Hiding runs before the image is saved and is best effort; a failure here
                    // never stops the save. The existence check keeps a first write from failing
                    // on a missing file.
                    try { if (File.Exists(Location)) IOHelper.HideFile(Location); } catch (Exception) { }
                    var imageFile = new LicenseImageFile(Location, m_encryptionKeyID);
                    if (!imageFile.Save(license))
                    {
                        // The image file's own error is passed on here rather than being wrapped
                        // in 9201.
                        m_lastError = imageFile.GetLastError();
                        return false;
                    }
                }
                catch (Exception ex) { m_lastError = new LicenseError(9201, ex); return false; }
                break;

            default:
                m_lastError = new LicenseError(9201);
                return false;
        }

        return true;
    }

    /// <summary>
    /// Re-evaluated on every access, so a file replaced between calls is classified again each
    /// time.
    /// </summary>
    private ImageStorageFormat ImageFormat
    {
        get
        {
            if (LicenseImageFile.IsSupportedFile(Location))
                return ImageStorageFormat.Supported;

            return ImageStorageFormat.Unsupported;
        }
    }

}

#endregion
#region LicenseAuthor

/// <summary>
/// <para>Provides access to information about a author such as AuthorID and CompanyName.</para>
/// </summary>
public class LicenseAuthor : LicenseDataObject
{

    private int m_authorID;

    private string m_companyName;

    private string m_customData;

    private string m_supportEmail;

    private string m_supportSite;

    private string m_supportPhone;

    /// <summary>
    /// <para>Creates a new <see cref="LicenseAuthor" /> object.</para>
    /// </summary>
    public LicenseAuthor()
    {
        // Text fields start empty rather than null so getters return "" on a new object;
        // CustomData is left null.
        m_companyName = ""; m_supportEmail = ""; m_supportSite = "";
        m_supportPhone = "";
    }

    internal LicenseAuthor(System.Xml.XmlNode nodLicenseAuthor)
    {
        m_companyName = ""; m_supportEmail = ""; m_supportSite = "";
        m_supportPhone = "";
        // Author ID is read without the extra flag used by the text fields, and custom data passes
        // false, so those fields may be read differently from the support fields.
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/AuthorID", ref m_authorID);
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/CompanyName", ref m_companyName, true);
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/SupportEmail", ref m_supportEmail, true);
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/SupportSite", ref m_supportSite, true);
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/SupportPhone", ref m_supportPhone, true);
        // m_customData has no default, so it can stay null when the node is missing; ToXml treats
        // null and empty alike and leaves it out.
        XmlHelper.GetNodeValue(nodLicenseAuthor, "/GarraVan/PrivateData/License/Author/CustomData", ref m_customData, false);
    }

    /// <summary>
    /// <para>Gets/sets the author id associated with this native license.</para>
    /// </summary>
    public int AuthorID
    {
        get { return m_authorID; }
        // Each setter calls EnforceWritable first, so a read-only object throws before any field
        // changes.
        set { EnforceWritable(); m_authorID = value; }
    }

    /// <summary>
    /// <para>Gets/sets the company name associated with the author of this native license.</para>
    /// </summary>
    public string CompanyName
    {
        get { return m_companyName; }
        set { EnforceWritable(); m_companyName = value; }
    }

    /// <summary>
    /// <para>Gets/sets the support email address associated with the author of this native license.</para>
    /// </summary>
    public string SupportEmail
    {
        get { return m_supportEmail; }
        set { EnforceWritable(); m_supportEmail = value; }
    }

    /// <summary>
    /// <para>Gets/sets the support website URL associated with the author of this native license.</para>
    /// </summary>
    public string SupportSite
    {
        get { return m_supportSite; }
        set { EnforceWritable(); m_supportSite = value; }
    }

    /// <summary>
    /// <para>Gets/sets the support phone number associated with the author of this native license.</para>
    /// </summary>
    public string SupportPhone
    {
        get { return m_supportPhone; }
        set { EnforceWritable(); m_supportPhone = value; }
    }

    /// <summary>
    /// <para>Gets/sets any custom data which is associated with the author.</para>
    /// </summary>
    public string CustomData
    {
        get { return m_customData; }
        set { EnforceWritable(); m_customData = value; }
    }

    internal virtual System.Xml.XmlDocument ToXml()
    {
        System.Xml.XmlDocument nodDocument = XmlHelper.CreateDocument("Author");
        // AuthorID is always written, even when zero; the text elements below are left out when
        // null or empty.
        XmlHelper.AddNewElement(ref nodDocument, "AuthorID", AuthorID);

        if (!string.IsNullOrEmpty(CompanyName))
            XmlHelper.AddNewElement(ref nodDocument, "CompanyName", CompanyName);

        if (!string.IsNullOrEmpty(SupportEmail))
            XmlHelper.AddNewElement(ref nodDocument, "SupportEmail", SupportEmail);

        if (!string.IsNullOrEmpty(SupportSite))
            XmlHelper.AddNewElement(ref nodDocument, "SupportSite", SupportSite);

        if (!string.IsNullOrEmpty(SupportPhone))
            XmlHelper.AddNewElement(ref nodDocument, "SupportPhone", SupportPhone);

        // Custom data that parses as XML is nested as real elements under CustomData; anything
        // else is stored as plain element text.
        if (!string.IsNullOrEmpty(CustomData))
        {
            bool booValid = true;
            var xdcCustomData = new System.Xml.XmlDocument();
            // With no resolver, external entities and DTD references in the custom data are not
            // fetched while parsing.
            xdcCustomData.XmlResolver = null;
            try { xdcCustomData.LoadXml(CustomData); }
            catch { booValid = false; }

            if (booValid)
            {
                // The parsed custom data is first wrapped in a CustomData root, then the wrapper
                // is imported into the author document, so the nesting order matters.
                System.Xml.XmlDocument xdcTemporaryDoc = XmlHelper.CreateDocument("CustomData");
                XmlHelper.ImportDocument(ref xdcTemporaryDoc, xdcCustomData);
                XmlHelper.ImportDocument(ref nodDocument, xdcTemporaryDoc);
            }
            else
            {
                XmlHelper.AddNewElement(ref nodDocument, "CustomData", CustomData);
            }
        }

        return nodDocument;
    }

}

#endregion
#region LicenseDataObject

/// <summary>
/// <para>Base class for data objects used by the native licensing system.</para>
/// </summary>
public abstract class LicenseDataObject
{

    /// <summary>
    /// Defaults to false, so every data object is read-only until Writable is set inside the
    /// assembly.
    /// </summary>
    private bool m_writable;

    internal bool Writable
    {
        get { return m_writable; }
        set { m_writable = value; }
    }

    internal virtual void EnforceWritable()
    {
        // Throws InvalidOperationException whenever Writable is false; callers outside the
        // assembly cannot change this flag.
        if (!Writable)
            throw new InvalidOperationException("This property cannot be set for a license which is read-only.");
    }

}

#endregion
