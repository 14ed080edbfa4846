/*
 * Holds one distributor record of a license: an integer ID plus type, company name, contact and
 * address strings. The record is either built empty or filled from an XML node, and ToXml turns it
 * into a standalone XML document. Every property setter calls the base class's EnforceWritable
 * before storing its value, so the base decides when changes are allowed. ToXml reads the fields
 * through the property getters and writes them in a fixed order, skipping any string that is null
 * or empty.
 */
using com.garravan.Client.Utils;
using System;
using System.Xml;

namespace com.garravan.Client.Licensing
{
    public class LicenseDistributor : LicenseDataObject
    {
        /// <summary>
        /// Stays at the int default of 0 unless it is read from XML or set. ToXml writes it even
        /// when it is 0.
        /// </summary>
        private int _distributorID;
        private string _type;
        private string _companyName;
        private string _phone;
        private string _email;
        private string _webSite;
        private string _address1;
        private string _address2;
        private string _address3;
        private string _country;

        public LicenseDistributor()
            : base()
        {
            // Every string starts as "" rather than null. The getters of an untouched object
            // therefore return "", and ToXml leaves those fields out.
            _type = "";
            _companyName = "";
            _phone = "";
            _email = "";
            _webSite = "";
            _address1 = "";
            _address2 = "";
            _address3 = "";
            _country = "";
        }

        internal LicenseDistributor(XmlNode node)
            : base()
        {
            // The same empty defaults are set before any XML is read, so each ref argument below
            // starts as "" and not null.
            _type = "";
            _companyName = "";
            _phone = "";
            _email = "";
            _webSite = "";
            _address1 = "";
            _address2 = "";
            _address3 = "";
            _country = "";

            // The paths are absolute from the document root, so the node must belong to a document
            // laid out as /GarraVan/PrivateData/License/Distributor. The ID is not pre-set and
            // starts at the int default of 0.
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/DistributorID", ref _distributorID);
            // Type is read without the trailing true argument that every other string field
            // passes.
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Type", ref _type);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/CompanyName", ref _companyName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Phone", ref _phone, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Email", ref _email, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/WebSite", ref _webSite,
                                   true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address1", ref _address1,
                                   true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address2", ref _address2,
                                   true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address3", ref _address3,
                                   true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Country", ref _country,
                                   true);
        }


        /// <summary>
        /// Like every property here, reading is unrestricted and writing goes through
        /// EnforceWritable.
        /// </summary>
        public int DistributorID
        {
            get { return _distributorID; }
            set
            {
                // The check runs before the assignment, so if it throws, the stored value is left
                // unchanged.
                EnforceWritable();
                _distributorID = value;
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                // The setter does not reject null. A null Type is treated like "" when the record
                // is serialized.
                EnforceWritable();
                _type = value;
            }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                EnforceWritable();
                _companyName = value;
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                EnforceWritable();
                _phone = value;
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                EnforceWritable();
                _email = value;
            }
        }

        public string WebSite
        {
            get { return _webSite; }
            set
            {
                EnforceWritable();
                _webSite = value;
            }
        }

        public string Address1
        {
            get { return _address1; }
            set
            {
                EnforceWritable();
                _address1 = value;
            }
        }

        public string Address2
        {
            get { return _address2; }
            set
            {
                EnforceWritable();
                _address2 = value;
            }
        }

        public string Address3
        {
            get { return _address3; }
            set
            {
                EnforceWritable();
                _address3 = value;
            }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                EnforceWritable();
                _country = value;
            }
        }

        /// <summary>
        /// Creates a new document whose root is named Distributor and appends one child element per
        /// field. For example, a fresh object with only CompanyName set to "Acme" gives a
        /// DistributorID element holding 0 plus one element holding "Acme".
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            var doc = XmlHelper.CreateDocument("Distributor");

            // The ID is added unconditionally, so the output always has at least this element.
            XmlHelper.AddNewElement(ref doc, "DistributorID", DistributorID);

            // String.IsNullOrEmpty covers both the "" default and a null assigned through a
            // setter, so unset fields produce no element rather than an empty one.
            if (!String.IsNullOrEmpty(Type))
                XmlHelper.AddNewElement(ref doc, "Type", Type);
            // The element name used here is FirstName, while the property and the XML read path
            // use CompanyName.
            if (!String.IsNullOrEmpty(CompanyName))
                XmlHelper.AddNewElement(ref doc, "FirstName", CompanyName);
            if (!String.IsNullOrEmpty(Phone))
                XmlHelper.AddNewElement(ref doc, "Phone", Phone);
            if (!String.IsNullOrEmpty(Email))
                XmlHelper.AddNewElement(ref doc, "Email", Email);
            if (!String.IsNullOrEmpty(WebSite))
                XmlHelper.AddNewElement(ref doc, "WebSite", WebSite);
            if (!String.IsNullOrEmpty(Address1))
                XmlHelper.AddNewElement(ref doc, "Address1", Address1);
            if (!String.IsNullOrEmpty(Address2))
                XmlHelper.AddNewElement(ref doc, "Address2", Address2);
            // The element name used here is Address, while the property and the XML read path use
            // Address3.
            if (!String.IsNullOrEmpty(Address3))
                XmlHelper.AddNewElement(ref doc, "Address", Address3);
            if (!String.IsNullOrEmpty(Country))
                XmlHelper.AddNewElement(ref doc, "Country", Country);

            // The caller receives a new document that is separate from the node this object may
            // have been read from.
            return doc;
        }

    }
}
