using com.garravan.Client.Utils;
using System.Xml;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// This class defines the fields for the license customer information.
	/// </summary>
	public class LicenseCustomer : LicenseDataObject
	{
		private int customerID;
		private string firstName;
		private string lastName;
		private string companyName;
		private string address1;
		private string address2;
		private string city;
		private string stateProvince;
		private string postalCode;
		private string country;
		private string email;
		private string phone;
		private string fax;
		private bool unregistered;
		private bool notifyPartners;
		private bool notifyProducts;
		private bool excludeFromAll;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LicenseCustomer()
		{
			firstName = "";
			lastName = "";
			companyName = "";
			address1 = "";
			address2 = "";
			city = "";
			stateProvince = "";
			postalCode = "";
			country = "";
			email = "";
			phone = "";
			fax = "";
			unregistered = true;
		}
		internal LicenseCustomer(XmlNode objLicense)
		{
			firstName = "";
			lastName = "";
			companyName = "";
			address1 = "";
			address2 = "";
			city = "";
			stateProvince = "";
			postalCode = "";
			country = "";
			email = "";
			phone = "";
			fax = "";
			unregistered = true;
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/CustomerID", ref customerID);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/FirstName", ref firstName, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/LastName", ref lastName, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/CompanyName", ref companyName, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Address1", ref address1, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Address2", ref address2, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/City", ref city, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/StateProvince", ref stateProvince, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/PostalCode", ref postalCode, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Country", ref country, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Email", ref email, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Phone", ref phone, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Fax", ref fax, true);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/Unregistered", ref unregistered);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/NotifyPartners", ref notifyPartners);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/NotifyProducts", ref notifyProducts);
			XmlHelper.GetNodeValue(objLicense, "/GarraVan/PrivateData/License/Customer/ExcludeFromAll", ref excludeFromAll);
		}

		/// <summary>
		/// Gets or sets the CustomerID.
		/// </summary>
		public int CustomerID
		{
			get { return customerID; }
			set { EnforceWritable(); customerID = value; }
		}

		/// <summary>
		/// Gets or sets the FirstName.
		/// </summary>
		public string FirstName
		{
			get { return firstName; }
			set { EnforceWritable(); firstName = value; }
		}

		/// <summary>
		/// Gets or sets the LastName.
		/// </summary>
		public string LastName
		{
			get { return lastName; }
			set { EnforceWritable(); lastName = value; }
		}

		/// <summary>
		/// Gets or sets the CompanyName.
		/// </summary>
		public string CompanyName
		{
			get { return companyName; }
			set { EnforceWritable(); companyName = value; }
		}

		/// <summary>
		/// Gets or sets the Address1.
		/// </summary>
		public string Address1
		{
			get { return address1; }
			set { EnforceWritable(); address1 = value; }
		}

		/// <summary>
		/// Gets or sets the Address2.
		/// </summary>
		public string Address2
		{
			get { return address2; }
			set { EnforceWritable(); address2 = value; }
		}

		/// <summary>
		/// Gets or sets the City.
		/// </summary>
		public string City
		{
			get { return city; }
			set { EnforceWritable(); city = value; }
		}

		/// <summary>
		/// Gets or sets the StateProvince.
		/// </summary>
		public string StateProvince
		{
			get { return stateProvince; }
			set { EnforceWritable(); stateProvince = value; }
		}

		/// <summary>
		/// Gets or sets the PostalCode.
		/// </summary>
		public string PostalCode
		{
			get { return postalCode; }
			set { EnforceWritable(); postalCode = value; }
		}

		/// <summary>
		/// Gets or sets the Country.
		/// </summary>
		public string Country
		{
			get { return country; }
			set { EnforceWritable(); country = value; }
		}

		/// <summary>
		/// Gets or sets the Email.
		/// </summary>
		public string Email
		{
			get { return email; }
			set { EnforceWritable(); email = value; }
		}

		/// <summary>
		/// Gets or sets the Phone.
		/// </summary>
		public string Phone
		{
			get { return phone; }
			set { EnforceWritable(); phone = value; }
		}

		/// <summary>
		/// Gets or sets the Fax.
		/// </summary>
		public string Fax
		{
			get { return fax; }
			set { EnforceWritable(); fax = value; }
		}

		/// <summary>
		/// Gets or sets the Unregistered.
		/// </summary>
		public bool Unregistered
		{
			get { return unregistered; }
			set { EnforceWritable(); unregistered = value; }
		}

		/// <summary>
		/// Gets or sets the NotifyPartners.
		/// </summary>
		public bool NotifyPartners
		{
			get { return notifyPartners; }
			set { EnforceWritable(); notifyPartners = value; }
		}

		/// <summary>
		/// Gets or sets the NotifyProducts.
		/// </summary>
		public bool NotifyProducts
		{
			get { return notifyProducts; }
			set { EnforceWritable(); notifyProducts = value; }
		}

		/// <summary>
		/// Gets or sets the ExcludeFromAll.
		/// </summary>
		public bool ExcludeFromAll
		{
			get { return excludeFromAll; }
			set { EnforceWritable(); excludeFromAll = value; }
		}

		internal virtual XmlDocument ToXml()
		{
			XmlDocument objLicense = XmlHelper.CreateDocument("Customer");
			XmlHelper.AddNewElement(ref objLicense, "CustomerID", CustomerID);
			if (string.IsNullOrEmpty(FirstName) == false) XmlHelper.AddNewElement(ref objLicense, "FirstName", FirstName);
			if (string.IsNullOrEmpty(LastName) == false) XmlHelper.AddNewElement(ref objLicense, "LastName", LastName);
			if (string.IsNullOrEmpty(CompanyName) == false) XmlHelper.AddNewElement(ref objLicense, "CompanyName", CompanyName);
			if (string.IsNullOrEmpty(Address1) == false) XmlHelper.AddNewElement(ref objLicense, "Address1", Address1);
			if (string.IsNullOrEmpty(Address2) == false) XmlHelper.AddNewElement(ref objLicense, "Address2", Address2);
			if (string.IsNullOrEmpty(City) == false) XmlHelper.AddNewElement(ref objLicense, "City", City);
			if (string.IsNullOrEmpty(StateProvince) == false) XmlHelper.AddNewElement(ref objLicense, "StateProvince", StateProvince);
			if (string.IsNullOrEmpty(PostalCode) == false) XmlHelper.AddNewElement(ref objLicense, "PostalCode", PostalCode);
			if (string.IsNullOrEmpty(Country) == false) XmlHelper.AddNewElement(ref objLicense, "Country", Country);
			if (string.IsNullOrEmpty(Email) == false) XmlHelper.AddNewElement(ref objLicense, "Email", Email);
			if (string.IsNullOrEmpty(Phone) == false) XmlHelper.AddNewElement(ref objLicense, "Phone", Phone);
			if (string.IsNullOrEmpty(Fax) == false) XmlHelper.AddNewElement(ref objLicense, "Fax", Fax);
			XmlHelper.AddNewElement(ref objLicense, "Unregistered", Unregistered.ToString());
			XmlHelper.AddNewElement(ref objLicense, "NotifyPartners", NotifyPartners.ToString());
			XmlHelper.AddNewElement(ref objLicense, "NotifyProducts", NotifyProducts.ToString());
			XmlHelper.AddNewElement(ref objLicense, "ExcludeFromAll", ExcludeFromAll.ToString());
			return objLicense;
		}
	}
}
