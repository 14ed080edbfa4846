using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
  /// <summary>
  /// Specifies a product.
  /// </summary>
  /// <remarks><para>License information is assigned to a product. This information can also be used for informational purposes. For example, a product can be "Deluxe" with a version such as "4.6.0.0", and custom data with a value like "Premium with support".</para></remarks>
  public class LicenseProduct : LicenseDataObject
  {
    #region Public properties

    /// <summary>
    /// Gets or sets the product ID.
    /// </summary>
    /// <value>An integer that uniquely identifies a license product.</value>
    public int ProductID
    {
      get
      {
        return m_iProductID;
      }
      set
      {
        this.EnforceWritable();
        m_iProductID = value;
      }
    }

    /// <summary>
    /// Gets or sets the product name.
    /// </summary>
    /// <value>The name of the license product.</value>
    public string ProductName
    {
      get
      {
        return m_szProductName;
      }
      set
      {
        this.EnforceWritable();
        m_szProductName = value;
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
    /// Initializes a new instance of the LicenseProduct class.
    /// </summary>
    public LicenseProduct()
    {
      m_szProductName = "";
      m_szCustomData = "";
    }

    /// <summary>
    /// Initializes a new instance of the LicenseProduct class from license XML.
    /// </summary>
    /// <param name="oLicenseXml">The license XML to read the product from.</param>
    internal LicenseProduct(XmlNode oLicenseXml)
    {
      // CustomData gets no default here, so when its node is absent it may still be null; ToXml
      // treats null like empty.
      m_szProductName = "";
      // ProductID is read straight from License, while the name and custom data come from
      // License/Product.
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/ProductID", ref m_iProductID);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/Product/ProductName", ref m_szProductName, true);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/Product/CustomData", ref m_szCustomData, false);
    }

    #endregion

    #region Private properties

    #endregion

    #region Private methods/functions

    /// <summary>
    /// Creates the XmlDocument representation of this class.
    /// </summary>
    internal virtual System.Xml.XmlDocument ToXml()
    {
      // ProductID is never written here, unlike the group ID in LicenseGroup.ToXml.
      System.Xml.XmlDocument oProduct = XmlHelper.CreateDocument("Product");

      if (string.IsNullOrEmpty(ProductName) == false)
      {
        XmlHelper.AddNewElement(ref oProduct, "ProductName", ProductName);
      }
      else
      {
        // An empty or null name is written as "Default Product", so the element is always present
        // even though the object itself keeps its empty name.
        XmlHelper.AddNewElement(ref oProduct, "ProductName", "Default Product");
      }

      if (string.IsNullOrEmpty(CustomData) == false)
      {
        System.Xml.XmlDocument custom_data_doc = new System.Xml.XmlDocument();
        // A null resolver stops external entities and DTDs named in custom data from being fetched
        // while parsing.
        custom_data_doc.XmlResolver = null;

        bool return_value = true;
        try
        {
          // Custom data that parses as XML is nested as elements; anything else, such as plain
          // text or a fragment with two roots, throws here.
          custom_data_doc.LoadXml(CustomData);
        }
        catch
        {
          // Any parse failure falls back to storing the value as element text rather than passing
          // the exception on.
          return_value = false;
        }

        if (return_value == true)
        {
          System.Xml.XmlDocument my_doc = XmlHelper.CreateDocument("CustomData");
          // The parsed document is wrapped in a CustomData element first, so the output reads
          // Product/CustomData/<root>.
          XmlHelper.ImportDocument(ref my_doc, custom_data_doc);
          XmlHelper.ImportDocument(ref oProduct, my_doc);
        }
        else
          XmlHelper.AddNewElement(ref oProduct, "CustomData", CustomData);
      }

      return oProduct;
    }

    #endregion

    #region Private fields

    private int m_iProductID;
    private string m_szProductName;
    private string m_szCustomData;

    #endregion
  }
}
