using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
  /// <summary>
  /// Specifies a license group.
  /// </summary>
  /// <remarks><para>License group information is used to group licenses together by a logical grouping such as customer or product version.</para></remarks>
  public class LicenseGroup : LicenseDataObject
  {
    #region Public properties

    /// <summary>
    /// Gets or sets the license group ID.
    /// </summary>
    /// <value>An integer that uniquely identifies a license group.</value>
    public int LicenseGroupID
    {
      get
      {
        return m_iLicenseGroupID;
      }
      set
      {
        // Throws through the base class once the object is read-only, so the field keeps its
        // value.
        this.EnforceWritable();
        m_iLicenseGroupID = value;
      }
    }

    /// <summary>
    /// Gets or sets the license group name.
    /// </summary>
    /// <value>The name of the license group.</value>
    public string LicenseGroupName
    {
      get
      {
        return m_szLicenseGroupName;
      }
      set
      {
        this.EnforceWritable();
        m_szLicenseGroupName = value;
      }
    }

    #endregion

    #region Public methods/functions

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the LicenseGroup class.
    /// </summary>
    public LicenseGroup()
    {
      // Starts as empty, never null, so a name that was never set is left out of the XML instead
      // of failing.
      m_szLicenseGroupName = string.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the LicenseGroup class from license XML.
    /// </summary>
    /// <param name="oLicenseXml">The license XML to read the license group from.</param>
    internal LicenseGroup(XmlNode oLicenseXml)
    {
      m_szLicenseGroupName = string.Empty;
      // The ID sits under the License/LicenseGroup element, not directly under License like
      // ProductID and ProdOptionID.
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/LicenseGroup/LicenseGroupID", ref m_iLicenseGroupID);
      XmlHelper.GetNodeValue(oLicenseXml, "/GarraVan/PrivateData/License/LicenseGroup/LicenseGroupName", ref m_szLicenseGroupName, true);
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
      System.Xml.XmlDocument oLicenseGroup = XmlHelper.CreateDocument("LicenseGroup");

      // Zero or a negative ID is taken to mean unset and no LicenseGroupID element is written.
      if (LicenseGroupID > 0)
        XmlHelper.AddNewElement(ref oLicenseGroup, "LicenseGroupID", LicenseGroupID);

      // An empty name is left out, so XML built from a new group holds only the root element.
      if (string.IsNullOrEmpty(LicenseGroupName) == false)
        XmlHelper.AddNewElement(ref oLicenseGroup, "LicenseGroupName", LicenseGroupName);

      return oLicenseGroup;
    }

    #endregion

    #region Private fields

    private int m_iLicenseGroupID;
    private string m_szLicenseGroupName;

    #endregion
  }
}
