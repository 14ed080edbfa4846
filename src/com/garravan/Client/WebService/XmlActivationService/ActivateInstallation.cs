/*
 * Builds the request that activates an installation through an XML activation web service, and
 * reads back what the service assigns to it. A caller fills the properties with the license ID and
 * password, or with a serial number and product ID, plus user codes and installation details.
 * GeneratePlainTextRequest then checks those identifying fields and writes them into an XML string
 * whose root is ActivateInstallation. ProcessResponse lets the base class handle the reply first,
 * then copies the installation ID and two registration keys into the same fields the properties
 * read. InstallationID is therefore both an input and an output.
 */
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using System;
using System.Xml;

namespace com.garravan.Client.WebService.XmlActivationService
{
    public class ActivateInstallation : WebServiceCall
    {
        /// <summary>
        /// Each field from n to aa backs the property of the same position below; y, u and v are
        /// also written directly by ProcessResponse.
        /// </summary>
        private int n;
        private string o;
        private string p;
        private int q;
        private int r;
        private int s;
        private int t;
        private int u;
        private int v;
        private bool w;
        private string x;
        private string y;
        private string z;
        private XmlDocument aa;

        /// <summary>
        /// Passes the service name and method name to the base call. Strings start empty so the
        /// IsNullOrEmpty checks in GeneratePlainTextRequest leave them out of the request.
        /// </summary>
        public ActivateInstallation(XmlActivationService client, AuthorEncryptionKey encryptionKey) : base("XmlActivationService", "ActivateInstallation", client, encryptionKey)
        {
            this.o = string.Empty;
            this.p = string.Empty;
            // UserCode1 and UserCode2 are always written into the request, so a caller who never
            // sets them sends 1000 for each.
            this.s = 1000;
            this.t = 1000;
            this.x = string.Empty;
            this.y = string.Empty;
            this.z = string.Empty;
        }

        public int LicenseID
        {
            get
            {
                #region Logic
                return this.n;
                #endregion
            }

            set
            {
                #region Logic
                this.n = value;
                #endregion
            }
        }

        public string Password
        {
            get
            {
                #region Logic
                return this.o;
                #endregion
            }

            set
            {
                #region Logic
                this.o = value;
                #endregion
            }
        }

        public string SerialNumber
        {
            get
            {
                #region Logic
                return this.p;
                #endregion
            }

            set
            {
                #region Logic
                this.p = value;
                #endregion
            }
        }

        public int ProductID
        {
            get
            {
                #region Logic
                return this.q;
                #endregion
            }

            set
            {
                #region Logic
                this.q = value;
                #endregion
            }
        }

        public int ProdOptionID
        {
            get
            {
                #region Logic
                return this.r;
                #endregion
            }

            set
            {
                #region Logic
                this.r = value;
                #endregion
            }
        }

        public int UserCode1
        {
            get
            {
                #region Logic
                return this.s;
                #endregion
            }

            set
            {
                #region Logic
                this.s = value;
                #endregion
            }
        }

        public int UserCode2
        {
            get
            {
                #region Logic
                return this.t;
                #endregion
            }

            set
            {
                #region Logic
                this.t = value;
                #endregion
            }
        }

        public int RegistrationKey1
        {
            get
            {
                #region Logic
                return this.u;
                #endregion
            }

            set
            {
                #region Logic
                this.u = value;
                #endregion
            }
        }

        public int RegistrationKey2
        {
            get
            {
                #region Logic
                return this.v;
                #endregion
            }

            set
            {
                #region Logic
                this.v = value;
                #endregion
            }
        }

        public bool RequireRegistration
        {
            get
            {
                #region Logic
                return this.w;
                #endregion
            }

            set
            {
                #region Logic
                this.w = value;
                #endregion
            }
        }

        public string InstallationName
        {
            get
            {
                #region Logic
                return this.x;
                #endregion
            }

            set
            {
                #region Logic
                this.x = value;
                #endregion
            }
        }

        public string InstallationID
        {
            get
            {
                #region Logic
                return this.y;
                #endregion
            }

            set
            {
                #region Logic
                this.y = value;
                #endregion
            }
        }

        public string ProductVersion
        {
            get
            {
                #region Logic
                return this.z;
                #endregion
            }

            set
            {
                #region Logic
                this.z = value;
                #endregion
            }
        }

        /// <summary>
        /// The getter parses the stored ProductVersion string on every read, so it throws while
        /// that string is still the default empty string. The setter stores the version's text
        /// form, so setting new Version(2, 1) makes ProductVersion "2.1".
        /// </summary>
        public Version ProductVersionNumber
        {
            get
            {
                #region Logic
                return new Version(this.z);
                #endregion
            }

            set
            {
                #region Logic
                this.z = value.ToString();
                #endregion
            }
        }

        public XmlDocument ActivationData
        {
            get
            {
                #region Logic
                return this.aa;
                #endregion
            }

            set
            {
                #region Logic
                this.aa = value;
                #endregion
            }
        }

        /// <summary>
        /// Returns the request XML, or an empty string with LastError set to license error 9001
        /// when the identifying fields fail the checks.
        /// </summary>
        public override string GeneratePlainTextRequest()
        {
            #region Variable Declaration
            XmlDocument doc;
            XmlElement elem;
            DateTime dtmp;
            #endregion

            #region Logic

            #region Checks
            // Without a serial number, the request needs a LicenseID of at least 1 and a non-empty
            // password. With a serial number, only a ProductID of at least 1 is required. For
            // example, serial "A1" with ProductID 0 fails, while LicenseID 5 with password "x" and
            // no serial passes.
            if (string.IsNullOrEmpty(this.SerialNumber))
            {
                if (this.LicenseID < 1 || string.IsNullOrEmpty(this.Password))
                {
                    this.LastError = new LicenseError(9001);
                    return string.Empty;
                }
            }
            else if (this.ProductID < 1)
            {
                this.LastError = new LicenseError(9001);
                return string.Empty;
            }
            #endregion

            #region Create Document
            doc = XmlHelper.CreateDocument("ActivateInstallation");
            // EncryptionKeyID sits directly under the root, outside PrivateData, while every later
            // element is a child of PrivateData.
            XmlHelper.AddNewElement(ref doc, "EncryptionKeyID", this.EncryptionKey.EncryptionKeyID);
            elem = XmlHelper.AddNewElement(ref doc, "PrivateData", "");
            // LicenseID and Password are written on both paths, so a serial-number request still
            // carries them, possibly as 0 and an empty string.
            XmlHelper.AddNewElement(ref doc, ref elem, "LicenseID", this.LicenseID);
            XmlHelper.AddNewElement(ref doc, ref elem, "Password", this.Password);
            #endregion

            #region Include License Specific Data
            if (!string.IsNullOrEmpty(this.SerialNumber))
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "SerialNumber", this.SerialNumber);
            }
            // Zero is treated as unset for ProductID and ProdOptionID, and the element is omitted
            // in that case.
            if (this.ProductID != 0)
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "ProductID", this.ProductID);
            }
            if (this.ProdOptionID != 0)
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "ProdOptionID", this.ProdOptionID);
            }
            // The user codes are sent unconditionally, using their defaults of 1000 when not set.
            XmlHelper.AddNewElement(ref doc, ref elem, "UserCode1", this.UserCode1);
            XmlHelper.AddNewElement(ref doc, ref elem, "UserCode2", this.UserCode2);
            // A false value is expressed by leaving the element out rather than sending "False".
            if (this.RequireRegistration)
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "RequireRegistration", "True");
            }
            if (!string.IsNullOrEmpty(this.InstallationName))
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "InstallationName", this.InstallationName);
            }
            if (!string.IsNullOrEmpty(this.InstallationID))
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "InstallationID", this.InstallationID);
            }

            // Format "s" yields a sortable timestamp with no zone marker, in the form
            // yyyy-MM-ddTHH:mm:ss. Appending "Z" marks that value as the UTC time converted here.
            dtmp = DateTime.Now.ToUniversalTime();
            XmlHelper.AddNewElement(ref doc, ref elem, "ClientDateTime", dtmp.ToString("s") + "Z");

            if (!string.IsNullOrEmpty(this.ProductVersion))
            {
                XmlHelper.AddNewElement(ref doc, ref elem, "ProductVersion", this.ProductVersion);
            }

            // Caller-supplied activation XML is imported last, into PrivateData, after all the
            // fixed elements.
            if (this.ActivationData != null)
            {
                XmlHelper.ImportDocument(ref doc, ref elem, this.ActivationData);
            }
            #endregion

            #region Return Document
            // Returns the document's serialized XML text.
            return doc.OuterXml;
            #endregion

            #endregion
        }

        /// <summary>
        /// Returns false without touching any field when the base class rejects the response.
        /// </summary>
        public override bool ProcessResponse(ref XmlNode response)
        {
            #region Logic

            #region Parent Class Processing
            if (!base.ProcessResponse(ref response))
            {
                return false;
            }
            #endregion

            #region Retrieve Node Values
            // The paths are absolute from the ActivateInstallation root, and the values are
            // written by ref straight into the backing fields. This makes the results readable
            // through InstallationID, RegistrationKey1 and RegistrationKey2, and the
            // InstallationID sent with the request can be replaced by the one in the reply.
            XmlHelper.GetNodeValue(response, "/ActivateInstallation/PrivateData/InstallationID", ref this.y);
            XmlHelper.GetNodeValue(response, "/ActivateInstallation/PrivateData/RegistrationKey1", ref this.u);
            XmlHelper.GetNodeValue(response, "/ActivateInstallation/PrivateData/RegistrationKey2", ref this.v);
            #endregion

            return true;
            #endregion
        }
    }
}
