using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// Contains license validation options.
	/// </summary>
	public class LicenseValidationOptions : LicenseDataObject
	{
		private int m_recordID;
		private string m_recordName;
		private bool m_refreshLicenseAlwaysRequired;
		private int m_refreshLicenseAttemptFrequency;
		private int m_refreshLicenseRequireFrequency;
		private int m_refreshLicenseRequireWarningPeriod;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseValidationOptions"/> class.
		/// </summary>
		public LicenseValidationOptions()
		{
			m_recordName = string.Empty;
		} // LicenseValidationOptions

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseValidationOptions"/> class.
		/// </summary>
		/// <param name="licenseValidationOptionID">The LicenseValidationOptionID used by the License Manager Web Services.  It is used along with the RefreshLicenseAlwaysRequired,
		/// RefreshLicenseAttemptFrequency, RefreshLicenseRequireFrequency, and RefreshLicenseRequireWarningPeriod settings to determine when a license refresh
		/// is required.</param>
		/// <param name="licenseValidationOptionName">The LicenseValidationOptionName used by the License Manager Web Services.  It is used along with the RefreshLicenseAlwaysRequired,
		/// RefreshLicenseAttemptFrequency, RefreshLicenseRequireFrequency, and RefreshLicenseRequireWarningPeriod settings to determine when a license refresh
		/// is required.</param>
		/// <param name="refreshLicenseAlwaysRequired">If true, the refresh license check must be validated each time a license is validated.</param>
		/// <param name="refreshLicenseAttemptFrequency">The refresh license attempt frequency.</param>
		/// <param name="refreshLicenseRequireFrequency">The refresh license required frequency.</param>
		/// <param name="refreshLicenseRequireWarningPeriod">The refresh license required warning period.</param>
		public LicenseValidationOptions(int licenseValidationOptionID, string licenseValidationOptionName,
			bool refreshLicenseAlwaysRequired, int refreshLicenseAttemptFrequency,
			int refreshLicenseRequireFrequency, int refreshLicenseRequireWarningPeriod)
		{
			// Overwritten at once by the name argument, so a null argument still leaves the name
			// null.
			m_recordName = string.Empty;

			m_recordID = licenseValidationOptionID;
			m_recordName = licenseValidationOptionName;
			m_refreshLicenseAlwaysRequired = refreshLicenseAlwaysRequired;
			m_refreshLicenseAttemptFrequency = refreshLicenseAttemptFrequency;
			m_refreshLicenseRequireFrequency = refreshLicenseRequireFrequency;
			m_refreshLicenseRequireWarningPeriod = refreshLicenseRequireWarningPeriod;
		} // LicenseValidationOptions

		/// <summary>
		/// Creates the License Validation Options for the License.
		/// </summary>
		/// <param name="xmlNode">The XmlNode to use to construct this object.</param>
		internal LicenseValidationOptions(XmlNode xmlNode)
		{
			// Set before reading so the name is never null even if no value is read from the XML.
			m_recordName = string.Empty;

			// Paths are absolute from the document root, so the node passed in must belong to a
			// full license document with this layout, not a detached LicenseValidationOptions
			// fragment such as the one ToXml produces.
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/LicenseValidationOptionsID", ref m_recordID);
			// This call alone passes true, unlike the other reads; the name field is already
			// string.Empty if the element is absent.
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/LicenseValidationOptionName", ref m_recordName, true);
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/RefreshLicenseAlwaysRequired", ref m_refreshLicenseAlwaysRequired);
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/RefreshLicenseAttemptFrequency", ref m_refreshLicenseAttemptFrequency);
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/RefreshLicenseRequireFrequency", ref m_refreshLicenseRequireFrequency);
			XmlHelper.GetNodeValue(xmlNode, "/GarraVan/PrivateData/License/LicenseValidationOptions/RefreshLicenseRequireWarningPeriod", ref m_refreshLicenseRequireWarningPeriod);
		} // LicenseValidationOptions

		/// <summary>
		/// Gets or sets the license validation option ID used by the License Manager Web Services.  It is used along with the RefreshLicenseAlwaysRequired, RefreshLicenseAttemptFrequency,
		/// RefreshLicenseRequireFrequency, and RefreshLicenseRequireWarningPeriod settings to determine when a license refresh is required.
		/// </summary>
		/// <value>The license validation option ID.</value>
		public int LicenseValidationOptionID
		{
			get { return m_recordID; }

			set
			{
				// Every setter checks writability first, so a read-only instance throws before any
				// field changes.
				EnforceWritable();
				m_recordID = value;
			} // set
		} // LicenseValidationOptionID

		/// <summary>
		/// Gets or sets the license validation option name used by the License Manager Web Services.  It is used along with the RefreshLicenseAlwaysRequired,
		/// RefreshLicenseAttemptFrequency, RefreshLicenseRequireFrequency, and RefreshLicenseRequireWarningPeriod settings to determine when a license refresh
		/// is required.
		/// </summary>
		/// <value>The license validation option name.</value>
		public string LicenseValidationOptionName
		{
			get { return m_recordName; }

			set
			{
				EnforceWritable();
				m_recordName = value;
			} // set
		} // LicenseValidationOptionName

		/// <summary>
		/// Gets or sets a value indicating whether or not the license must be refreshed with a license server each time a license is validated.
		/// </summary>
		/// <value><c>true</c> if the license must be refreshed each time the license is validated; <c>false</c> otherwise.</value>
		public bool RefreshLicenseAlwaysRequired
		{
			get { return m_refreshLicenseAlwaysRequired; }

			set
			{
				EnforceWritable();
				m_refreshLicenseAlwaysRequired = value;
			} // set
		} // RefreshLicenseAlwaysRequired

		/// <summary>
		/// Gets or sets the refresh license attempt frequency.
		/// </summary>
		/// <value>The refresh license attempt frequency.</value>
		public int RefreshLicenseAttemptFrequency
		{
			get { return m_refreshLicenseAttemptFrequency; }

			set
			{
				EnforceWritable();
				m_refreshLicenseAttemptFrequency = value;
			} // set
		} // RefreshLicenseAttemptFrequency

		/// <summary>
		/// Gets or sets the refresh license required frequency.
		/// </summary>
		/// <value>The refresh license required frequency.</value>
		public int RefreshLicenseRequireFrequency
		{
			get { return m_refreshLicenseRequireFrequency; }

			set
			{
				EnforceWritable();
				m_refreshLicenseRequireFrequency = value;
			} // set
		} // RefreshLicenseRequireFrequency

		/// <summary>
		/// Gets or sets the refresh license required warning period.
		/// </summary>
		/// <value>The refresh license required warning period.</value>
		public int RefreshLicenseRequireWarningPeriod
		{
			get { return m_refreshLicenseRequireWarningPeriod; }

			set
			{
				EnforceWritable();
				m_refreshLicenseRequireWarningPeriod = value;
			} // set
		} // RefreshLicenseRequireWarningPeriod

		/// <summary>
		/// Converts to XML.
		/// </summary>
		/// <returns>Returns the XmlDocument.</returns>
		internal virtual XmlDocument ToXml()
		{
			XmlDocument xmlDoc = XmlHelper.CreateDocument("LicenseValidationOptions");

			// An ID of zero or less writes an empty "LicenseValidationOptions" element with no
			// settings, so options without a positive ID do not survive a round trip through XML.
			if (LicenseValidationOptionID > 0)
			{
				// The element name here is "LicenseValidationOptionsID", matching the path read by
				// the XmlNode constructor rather than the property name.
				XmlHelper.AddNewElement(ref xmlDoc, "LicenseValidationOptionsID", LicenseValidationOptionID);

				// A null or empty name is left out, so reading it back keeps the string.Empty
				// default set in the constructor.
				if (!string.IsNullOrEmpty(LicenseValidationOptionName))
					XmlHelper.AddNewElement(ref xmlDoc, "LicenseValidationOptionName", LicenseValidationOptionName);

				// Written as bool.ToString(), giving "True" or "False", which the XmlNode
				// constructor reads back into a bool.
				XmlHelper.AddNewElement(ref xmlDoc, "RefreshLicenseAlwaysRequired", RefreshLicenseAlwaysRequired.ToString());
				XmlHelper.AddNewElement(ref xmlDoc, "RefreshLicenseAttemptFrequency", RefreshLicenseAttemptFrequency);
				XmlHelper.AddNewElement(ref xmlDoc, "RefreshLicenseRequireFrequency", RefreshLicenseRequireFrequency);
				XmlHelper.AddNewElement(ref xmlDoc, "RefreshLicenseRequireWarningPeriod", RefreshLicenseRequireWarningPeriod);
			}

			return xmlDoc;
		} // ToXml
	} // LicenseValidationOptions
} // namespace com.garravan.Client.Licensing
