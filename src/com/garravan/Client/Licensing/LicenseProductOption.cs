using System;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
  /// <summary>
  /// Specifies a product license option.
  /// </summary>
  /// <remarks><para>License information is assigned to a product. This information can also be used for informational purposes. For example, a product can be "Deluxe" with a version such as "4.6.0.0", and custom data with a value like "Premium with support".</para></remarks>
  public class LicenseProductOption : LicenseDataObject
  {
    #region Public Types

    /// <summary>
    /// Indicates a license type.
    /// </summary>
    public enum ProductOptionType
    {
      /// <summary>
      /// Activation code.
      /// </summary>
      ActivationCode,
      /// <summary>
      /// Activation code with quantity.
      /// </summary>
      ActivationCodeWithQuantity,
      /// <summary>
      /// Activation code with fixed value.
      /// </summary>
      ActivationCodeWithFixedValue,
      /// <summary>
      /// Activation code with days left.
      /// </summary>
      ActivationCodeWithDaysLeft,
      /// <summary>
      /// Volume license.
      /// </summary>
      VolumeLicense,
      /// <summary>
      /// Downloadable license with trigger code validation.
      /// </summary>
      DownloadableLicenseWithTriggerCodeValidation,
      /// <summary>
      /// Custom.
      /// </summary>
      Custom
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the license option ID.
    /// </summary>
    /// <value>An integer that uniquely identifies a license product option.</value>
    public int ProdOptionID
    {
      get
      {
        return m_iProdOptionID;
      }
      set
      {
        this.EnforceWritable();
        m_iProdOptionID = value;
      }
    }

    /// <summary>
    /// Gets or sets the license product option name.
    /// </summary>
    /// <value>The name of the product option.</value>
    public string OptionName
    {
      get
      {
        return m_szOptionName;
      }
      set
      {
        this.EnforceWritable();
        m_szOptionName = value;
      }
    }

    /// <summary>
    /// Gets or sets the license product option type value.
    /// </summary>
    /// <value>A ProductOptionType value that indicates a product option type.</value>
    public ProductOptionType OptionType
    {
      get
      {
        // Types are stored as codes; any code not in ConvertStringToEnum, including empty, reads
        // back as Custom.
        return LicenseProductOption.ConvertStringToEnum(m_szOptionType);
      }
      set
      {
        this.EnforceWritable();
        // Setting Custom stores an empty string, which ToXml then leaves out, so a custom code can
        // only be kept through OptionTypeString.
        m_szOptionType = LicenseProductOption.ConvertEnumToString(value);
      }
    }

    /// <summary>
    /// Gets or sets the license product option type string.
    /// </summary>
    /// <value>A string that indicates a product option type.</value>
    public string OptionTypeString
    {
      get
      {
        return m_szOptionType;
      }
      set
      {
        this.EnforceWritable();
        // Keeps any code as given, letting custom codes survive a round trip that OptionType would
        // lose.
        m_szOptionType = value;
      }
    }

    /// <summary>
    /// Gets or sets custom data.
    /// </summary>
    /// <value>Custom data which can be specified as either a string or XML.</value>
    public string CustomData
    {
      get
      {
        return m_szCustomData;
      }
      set
      {
        this.EnforceWritable();
        m_szCustomData = value;
      }
    }

    #endregion

    #region Public methods/functions

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the LicenseProductOption class.
    /// </summary>
    public LicenseProductOption()
    {
      m_szOptionName = "";
      m_szOptionType = "";
      m_szCustomData = "";
    }

    /// <summary>
    /// Initializes a new instance of the LicenseProductOption class from license XML.
    /// </summary>
    /// <param name="oLicenseXml">The license XML to read the product option from.</param>
    internal LicenseProductOption(XmlNode oLicenseXml)
    {
      // Defaults are set before reading so a missing node leaves an empty string rather than null.
      m_szOptionName = "";
      m_szOptionType = "";
      m_szCustomData = "";
      // The option ID is read from License directly, not from License/ProductOption, and ToXml
      // never writes it back.
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/ProdOptionID", ref m_iProdOptionID);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/ProductOption/OptionName", ref m_szOptionName, true);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/ProductOption/OptionType", ref m_szOptionType, true);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/ProductOption/CustomData", ref m_szCustomData, false);
    }

    #endregion

    #region Private Methods

    #region Conversion methods

    /// <summary>
    /// Maps stored codes to the enum without regard to case, so "ppp1" and "PPP1" both give
    /// ActivationCode. A null argument throws at ToUpperInvariant.
    /// </summary>
    internal static LicenseProductOption.ProductOptionType ConvertStringToEnum(string szLicenseType)
    {
      // Case-insensitive match; codes outside the six known ones fall to Custom.
      switch (szLicenseType.ToUpperInvariant())
      {
        case "PPP1":
          return LicenseProductOption.ProductOptionType.ActivationCode;
        case "PPP2":
          return LicenseProductOption.ProductOptionType.ActivationCodeWithQuantity;
        case "PPP3":
          return LicenseProductOption.ProductOptionType.ActivationCodeWithFixedValue;
        case "PPP6":
          return LicenseProductOption.ProductOptionType.ActivationCodeWithDaysLeft;
        case "P5VL":
          return LicenseProductOption.ProductOptionType.VolumeLicense;
        case "P5DL":
          return LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation;
        default:
          return LicenseProductOption.ProductOptionType.Custom;
      }
    }

    /// <summary>
    /// Inverse of ConvertStringToEnum, always returning upper-case codes. Custom and unknown values
    /// give an empty string, so Custom does not round-trip through the code.
    /// </summary>
    internal static string ConvertEnumToString(LicenseProductOption.ProductOptionType enLicenseType)
    {
      switch (enLicenseType)
      {
        case LicenseProductOption.ProductOptionType.ActivationCode:
          return "PPP1";
        case LicenseProductOption.ProductOptionType.ActivationCodeWithQuantity:
          return "PPP2";
        case LicenseProductOption.ProductOptionType.ActivationCodeWithFixedValue:
          return "PPP3";
        case LicenseProductOption.ProductOptionType.ActivationCodeWithDaysLeft:
          return "PPP6";
        case LicenseProductOption.ProductOptionType.VolumeLicense:
          return "P5VL";
        case LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation:
          return "P5DL";
        default:
          return "";
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Creates the XmlDocument representation of this class.
    /// </summary>
    internal virtual System.Xml.XmlDocument ToXml()
    {
      System.Xml.XmlDocument oOption = XmlHelper.CreateDocument("ProductOption");

      if (string.IsNullOrEmpty(OptionName) == false)
        XmlHelper.AddNewElement(ref oOption, "OptionName", OptionName);

      // Writes the raw string rather than converting from OptionType, so custom or lower-case
      // codes are kept exactly.
      if (string.IsNullOrEmpty(OptionTypeString) == false)
        XmlHelper.AddNewElement(ref oOption, "OptionType", OptionTypeString);

      if (string.IsNullOrEmpty(CustomData) == false)
      {
        XmlDocument oCustomData = new XmlDocument();
        // Prevents external resources named in custom data from being resolved during parsing.
        oCustomData.XmlResolver = null;

        bool bGoodXml = true;
        try
        {
          // Valid XML is nested under CustomData; text that fails to parse is written as escaped
          // element text instead.
          oCustomData.LoadXml(CustomData);
        }
        catch
        {
          bGoodXml = false;
        }

        if (bGoodXml == true)
        {
          XmlDocument oXmlCustom = XmlHelper.CreateDocument("CustomData");
          // Wrapping gives ProductOption/CustomData/<root>, the same shape LicenseProduct writes.
          XmlHelper.ImportDocument(ref oXmlCustom, oCustomData);
          XmlHelper.ImportDocument(ref oOption, oXmlCustom);
        }
        else
        {
          XmlHelper.AddNewElement(ref oOption, "CustomData", CustomData);
        }
      }

      return oOption;
    }

    #endregion

    #endregion

    #region Private Fields

    private int m_iProdOptionID;
    private string m_szOptionName;
    private string m_szOptionType;
    private string m_szCustomData;

    #endregion
  }
}
