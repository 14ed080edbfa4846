using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlActivationService;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A licence read from its signed (and optionally encrypted) XML: the data the licence holds,
    /// the system identifiers it is bound to, and the activation calls to the web licensing
    /// service. <see cref="WritableLicense"/> adds changing, re-signing and saving.
    /// </summary>
    public abstract class License
    {
        private const string LicensePath = "/GarraVan/PrivateData/License/";

        private AuthorEncryptionKey encryptionKey;
        private LicenseError lastError;
        private int thisProductID;
        private string productVersion;
        private bool useWebServiceEncryption;
        private string sessionCode;
        private List<SystemIdentifier> currentIdentifiers;
        private List<SystemIdentifier> authorizedIdentifiers;

        private LicenseAuthor author;
        private LicenseCustomer customer;
        private LicenseDistributor distributor;
        private LicenseProduct product;
        private LicenseProductOption productOption;

        /// <summary>
        /// Set when the last Load decrypted and verified its content.
        /// </summary>
        protected bool faf;

        /// <summary>
        /// Set when the last Load succeeded; cleared when it starts.
        /// </summary>
        protected bool b;

        /// <summary>
        /// Whether the licence file is encrypted (true) or only signed (false).
        /// </summary>
        protected bool c;

        /// <summary>
        /// The decrypted licence document of the last successful Load.
        /// </summary>
        protected XmlDocument g;

        protected int p;
        protected string q;
        protected int r;
        protected string s;
        protected string t;
        protected DateTime u;
        protected DateTime v;
        protected DateTime w;
        protected string x;
        protected string y;
        protected string z;
        protected string aa;
        protected string ab;
        protected string ac;
        protected string ad;
        protected string ae;
        protected string af;
        protected string ag;
        protected int ah;
        protected int ai;
        protected int aj;
        protected int ak;
        protected int al;
        protected DateTime am;
        protected DateTime an;
        protected DateTime ao;
        protected DateTime ap;
        protected DateTime aq;
        protected decimal ar;
        protected decimal @as;
        protected decimal at;
        protected decimal au;
        protected decimal av;
        protected string aw;
        protected string ax;
        protected int ay;
        protected int az;
        protected string a0;
        protected int a1;
        protected string a2;
        protected string a3;
        protected string a4;
        protected string a5;
        protected string a6;
        protected string a7;
        protected string a8;
        protected string a9;

        /// <summary>
        /// Creates an empty licence for the product. The identifiers of this system are gathered
        /// now from the given algorithms. An encryption key that failed to load (other than the
        /// evaluation warning 9019) is kept as LastError, which stops loading and writing.
        /// </summary>
        public License(AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
        {
            this.encryptionKey = encryptionKey;
            this.c = useEncryptedFile;
            this.useWebServiceEncryption = useWebServiceEncryption;
            this.thisProductID = productId;
            this.productVersion = productVersion ?? string.Empty;
            this.sessionCode = Guid.NewGuid().ToString();
            this.lastError = new LicenseError(0);
            if (encryptionKey == null)
                this.lastError = new LicenseError(9003);
            else if (encryptionKey.LastError.ErrorNumber != 0 && encryptionKey.LastError.ErrorNumber != 9019)
                this.lastError = encryptionKey.LastError;

            this.currentIdentifiers = new List<SystemIdentifier>();
            this.authorizedIdentifiers = new List<SystemIdentifier>();
            if (identifierAlgorithms != null)
            {
                foreach (SystemIdentifierAlgorithm algorithm in identifierAlgorithms)
                    this.currentIdentifiers.AddRange(algorithm.GetIdentifiers());
            }

            this.q = this.s = this.t = string.Empty;
            this.x = this.y = this.z = this.aa = this.ab = this.ac = this.ad = this.ae = this.af = this.ag = string.Empty;
            this.aw = this.ax = this.a0 = this.a2 = this.a3 = this.a4 = this.a5 = this.a6 = this.a7 = this.a8 = this.a9 = string.Empty;
            this.author = new LicenseAuthor();
            this.customer = new LicenseCustomer();
            this.distributor = new LicenseDistributor();
            this.product = new LicenseProduct();
            this.productOption = new LicenseProductOption();
        }

        /// <summary>
        /// The last error; 0 when the last operation succeeded.
        /// </summary>
        public LicenseError LastError
        {
            get { return this.lastError; }
            set { this.lastError = value; }
        }

        /// <summary>
        /// The product ID this program is, which a licence must be for.
        /// </summary>
        public int ThisProductID
        {
            get { return this.thisProductID; }
        }

        /// <summary>
        /// The identifiers of this system.
        /// </summary>
        public List<SystemIdentifier> CurrentIdentifiers
        {
            get { return this.currentIdentifiers; }
        }

        /// <summary>
        /// The identifiers of the system the licence was activated on, as the licence lists them.
        /// </summary>
        public List<SystemIdentifier> AuthorizedIdentifiers
        {
            get { return this.authorizedIdentifiers; }
        }

        public LicenseAuthor Author { get { return this.author; } }

        public LicenseCustomer Customer { get { return this.customer; } }

        public LicenseDistributor Distributor { get { return this.distributor; } }

        public LicenseProduct Product { get { return this.product; } }

        public LicenseProductOption ProductOption { get { return this.productOption; } }

        public virtual int LicenseID { get { return this.p; } set { this.p = value; } }
        public virtual string ActivationPassword { get { return this.q; } set { this.q = value; } }
        public virtual int QuantityOrdered { get { return this.r; } set { this.r = value; } }
        public virtual string InstallationID { get { return this.s; } set { this.s = value; } }
        public virtual string InstallationName { get { return this.t; } set { this.t = value; } }
        public virtual DateTime SignatureDate { get { return this.u; } set { this.u = value; } }
        public virtual DateTime EffectiveStartDate { get { return this.v; } set { this.v = value; } }
        public virtual DateTime EffectiveEndDate { get { return this.w; } set { this.w = value; } }
        public virtual string UserDefinedString1 { get { return this.x; } set { this.x = value; } }
        public virtual string UserDefinedString2 { get { return this.y; } set { this.y = value; } }
        public virtual string UserDefinedString3 { get { return this.z; } set { this.z = value; } }
        public virtual string UserDefinedString4 { get { return this.aa; } set { this.aa = value; } }
        public virtual string UserDefinedString5 { get { return this.ab; } set { this.ab = value; } }
        public virtual string UserDefinedString6 { get { return this.ac; } set { this.ac = value; } }
        public virtual string UserDefinedString7 { get { return this.ad; } set { this.ad = value; } }
        public virtual string UserDefinedString8 { get { return this.ae; } set { this.ae = value; } }
        public virtual string UserDefinedString9 { get { return this.af; } set { this.af = value; } }
        public virtual string UserDefinedString10 { get { return this.ag; } set { this.ag = value; } }
        public virtual DateTime UserDefinedDate1 { get { return this.am; } set { this.am = value; } }
        public virtual DateTime UserDefinedDate2 { get { return this.an; } set { this.an = value; } }
        public virtual DateTime UserDefinedDate3 { get { return this.ao; } set { this.ao = value; } }
        public virtual DateTime UserDefinedDate4 { get { return this.ap; } set { this.ap = value; } }
        public virtual DateTime UserDefinedDate5 { get { return this.aq; } set { this.aq = value; } }
        public virtual int UserDefinedNumber1 { get { return this.ah; } set { this.ah = value; } }
        public virtual int UserDefinedNumber2 { get { return this.ai; } set { this.ai = value; } }
        public virtual int UserDefinedNumber3 { get { return this.aj; } set { this.aj = value; } }
        public virtual int UserDefinedNumber4 { get { return this.ak; } set { this.ak = value; } }
        public virtual int UserDefinedNumber5 { get { return this.al; } set { this.al = value; } }
        public virtual decimal UserDefinedFloat1 { get { return this.ar; } set { this.ar = value; } }
        public virtual decimal UserDefinedFloat2 { get { return this.@as; } set { this.@as = value; } }
        public virtual decimal UserDefinedFloat3 { get { return this.at; } set { this.at = value; } }
        public virtual decimal UserDefinedFloat4 { get { return this.au; } set { this.au = value; } }
        public virtual decimal UserDefinedFloat5 { get { return this.av; } set { this.av = value; } }
        public virtual string LatestVersion { get { return this.aw; } set { this.aw = value; } }
        public virtual string CurrentVersion { get { return this.ax; } set { this.ax = value; } }
        public virtual int TriggerCode { get { return this.ay; } set { this.ay = value; } }
        public virtual int TriggerCodeFixedValue { get { return this.az; } set { this.az = value; } }
        public virtual string LicenseCustomData { get { return this.a0; } set { this.a0 = value; } }
        public virtual int LicenseCounter { get { return this.a1; } set { this.a1 = value; } }
        public virtual string LicenseeEmail { get { return this.a2; } set { this.a2 = value; } }
        public virtual string LicenseeName { get { return this.a3; } set { this.a3 = value; } }
        public virtual string LicenseUpdate { get { return this.a4; } set { this.a4 = value; } }
        public virtual string SerialNumber { get { return this.a5; } set { this.a5 = value; } }
        public virtual string ExternalReference1 { get { return this.a6; } set { this.a6 = value; } }
        public virtual string ExternalReference1Source { get { return this.a7; } set { this.a7 = value; } }
        public virtual string ExternalReference2 { get { return this.a8; } set { this.a8 = value; } }
        public virtual string ExternalReference2Source { get { return this.a9; } set { this.a9 = value; } }

        protected AuthorEncryptionKey GetEncryptionKey()
        {
            return this.encryptionKey;
        }

        /// <summary>
        /// Starts a new session code: a web service response must carry the code of the request it
        /// answers.
        /// </summary>
        public void ResetSessionCode()
        {
            this.sessionCode = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Reads the licence from a file and loads it. A file that cannot be read gives 9200.
        /// </summary>
        public bool LoadFile(string path)
        {
            string data;
            try
            {
                data = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                this.lastError = new LicenseError(9200, e);
                return false;
            }
            return Load(data);
        }

        /// <summary>
        /// Decrypts the licence, checks its signature and reads it. The signature must be the
        /// service's (server key): a licence changed after signing, or not signed, gives 9005.
        /// </summary>
        public virtual bool Load(string data)
        {
            XmlRsaDecryption decryption;

            this.faf = false;
            this.b = false;

            if (9003 == this.lastError.ErrorNumber || 9002 == this.lastError.ErrorNumber)
                return false;

            decryption = new XmlRsaDecryption(this.encryptionKey, data);
            if (decryption.InputDocument == null)
            {
                this.lastError = decryption.LastError;
                return false;
            }
            if (!this.c)
                decryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;

            if (!decryption.Process())
            {
                this.lastError = decryption.LastError;
                return false;
            }

            this.g = decryption.OutputDocument;
            this.faf = true;
            this.b = true;
            return initializeFromXml(this.g);
        }

        /// <summary>
        /// Reads the licence's values, data objects and authorized identifiers from the decrypted
        /// document. A document without a License element gives 9014.
        /// </summary>
        protected virtual bool initializeFromXml(XmlDocument xml)
        {
            if (xml.SelectSingleNode("/GarraVan/PrivateData/License") == null)
            {
                this.lastError = new LicenseError(9014);
                return false;
            }

            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseID", ref this.p);
            XmlHelper.GetNodeValue(xml, LicensePath + "ActivationPassword", ref this.q);
            XmlHelper.GetNodeValue(xml, LicensePath + "QuantityOrdered", ref this.r);
            XmlHelper.GetNodeValue(xml, LicensePath + "InstallationID", ref this.s);
            XmlHelper.GetNodeValue(xml, LicensePath + "InstallationName", ref this.t);
            XmlHelper.GetNodeValue(xml, LicensePath + "SignatureDate", ref this.u);
            XmlHelper.GetNodeValue(xml, LicensePath + "EffectiveStartDate", ref this.v);
            XmlHelper.GetNodeValue(xml, LicensePath + "EffectiveEndDate", ref this.w);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString1", ref this.x);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString2", ref this.y);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString3", ref this.z);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString4", ref this.aa);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString5", ref this.ab);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString6", ref this.ac);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString7", ref this.ad);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString8", ref this.ae);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString9", ref this.af);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedString10", ref this.ag);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedNumber1", ref this.ah);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedNumber2", ref this.ai);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedNumber3", ref this.aj);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedNumber4", ref this.ak);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedNumber5", ref this.al);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedDate1", ref this.am);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedDate2", ref this.an);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedDate3", ref this.ao);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedDate4", ref this.ap);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedDate5", ref this.aq);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedFloat1", ref this.ar);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedFloat2", ref this.@as);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedFloat3", ref this.at);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedFloat4", ref this.au);
            XmlHelper.GetNodeValue(xml, LicensePath + "UserDefinedFloat5", ref this.av);
            XmlHelper.GetNodeValue(xml, LicensePath + "LatestVersion", ref this.aw);
            XmlHelper.GetNodeValue(xml, LicensePath + "CurrentVersion", ref this.ax);
            XmlHelper.GetNodeValue(xml, LicensePath + "TriggerCode", ref this.ay);
            XmlHelper.GetNodeValue(xml, LicensePath + "TriggerCodeFixedValue", ref this.az);
            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseCustomData", ref this.a0, false);
            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseCounter", ref this.a1);
            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseeEmail", ref this.a2);
            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseeName", ref this.a3);
            XmlHelper.GetNodeValue(xml, LicensePath + "LicenseUpdate", ref this.a4);
            XmlHelper.GetNodeValue(xml, LicensePath + "SerialNumber", ref this.a5);
            XmlHelper.GetNodeValue(xml, LicensePath + "ExternalReference1", ref this.a6);
            XmlHelper.GetNodeValue(xml, LicensePath + "ExternalReference1Source", ref this.a7);
            XmlHelper.GetNodeValue(xml, LicensePath + "ExternalReference2", ref this.a8);
            XmlHelper.GetNodeValue(xml, LicensePath + "ExternalReference2Source", ref this.a9);

            this.author = new LicenseAuthor(xml);
            this.customer = new LicenseCustomer(xml);
            this.distributor = new LicenseDistributor(xml);
            this.product = new LicenseProduct(xml);
            this.productOption = new LicenseProductOption(xml);

            this.authorizedIdentifiers = new List<SystemIdentifier>();
            foreach (XmlNode node in xml.SelectNodes(LicensePath + "ActivationData/Identifiers/SystemIdentifier"))
            {
                if (SystemIdentifier.TryParse(node.OuterXml, out SystemIdentifier identifier))
                    this.authorizedIdentifiers.Add(identifier);
            }

            return true;
        }

        /// <summary>
        /// Builds the licence document, GarraVan/PrivateData/License, from the current values.
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            XmlDocument licenseDoc = XmlHelper.CreateDocument("License");

            XmlHelper.AddNewElement(ref licenseDoc, "LicenseID", LicenseID);
            XmlHelper.AddNewElement(ref licenseDoc, "ProductID", Product.ProductID);
            XmlHelper.AddNewElement(ref licenseDoc, "ProdOptionID", ProductOption.ProdOptionID);
            XmlHelper.AddNewElement(ref licenseDoc, "ActivationPassword", ActivationPassword ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "QuantityOrdered", QuantityOrdered);
            XmlHelper.AddNewElement(ref licenseDoc, "InstallationID", InstallationID ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "InstallationName", InstallationName ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "SignatureDate", SignatureDate);
            XmlHelper.AddNewElement(ref licenseDoc, "EffectiveStartDate", EffectiveStartDate);
            XmlHelper.AddNewElement(ref licenseDoc, "EffectiveEndDate", EffectiveEndDate);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString1", UserDefinedString1 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString2", UserDefinedString2 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString3", UserDefinedString3 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString4", UserDefinedString4 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString5", UserDefinedString5 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString6", UserDefinedString6 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString7", UserDefinedString7 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString8", UserDefinedString8 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString9", UserDefinedString9 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedString10", UserDefinedString10 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedNumber1", UserDefinedNumber1);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedNumber2", UserDefinedNumber2);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedNumber3", UserDefinedNumber3);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedNumber4", UserDefinedNumber4);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedNumber5", UserDefinedNumber5);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedDate1", UserDefinedDate1);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedDate2", UserDefinedDate2);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedDate3", UserDefinedDate3);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedDate4", UserDefinedDate4);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedDate5", UserDefinedDate5);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedFloat1", UserDefinedFloat1);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedFloat2", UserDefinedFloat2);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedFloat3", UserDefinedFloat3);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedFloat4", UserDefinedFloat4);
            XmlHelper.AddNewElement(ref licenseDoc, "UserDefinedFloat5", UserDefinedFloat5);
            XmlHelper.AddNewElement(ref licenseDoc, "LatestVersion", LatestVersion ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "CurrentVersion", CurrentVersion ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "TriggerCode", TriggerCode);
            XmlHelper.AddNewElement(ref licenseDoc, "TriggerCodeFixedValue", TriggerCodeFixedValue);
            XmlHelper.AddNewElement(ref licenseDoc, "LicenseCustomData", LicenseCustomData ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "LicenseCounter", LicenseCounter);
            XmlHelper.AddNewElement(ref licenseDoc, "LicenseeEmail", LicenseeEmail ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "LicenseeName", LicenseeName ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "LicenseUpdate", LicenseUpdate ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "SerialNumber", SerialNumber ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "ExternalReference1", ExternalReference1 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "ExternalReference1Source", ExternalReference1Source ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "ExternalReference2", ExternalReference2 ?? string.Empty);
            XmlHelper.AddNewElement(ref licenseDoc, "ExternalReference2Source", ExternalReference2Source ?? string.Empty);

            XmlHelper.ImportDocument(ref licenseDoc, Author.ToXml());
            XmlHelper.ImportDocument(ref licenseDoc, Customer.ToXml());
            XmlHelper.ImportDocument(ref licenseDoc, Distributor.ToXml());
            XmlHelper.ImportDocument(ref licenseDoc, Product.ToXml());
            XmlHelper.ImportDocument(ref licenseDoc, ProductOption.ToXml());

            XmlDocument privateDoc = XmlHelper.CreateDocument("PrivateData");
            XmlHelper.ImportDocument(ref privateDoc, licenseDoc);
            XmlDocument result = XmlHelper.CreateDocument("GarraVan");
            XmlHelper.ImportDocument(ref result, privateDoc);
            return result;
        }

        /// <summary>
        /// Writes licence content to a file. A failed write gives 9201.
        /// </summary>
        public bool WriteLicenseFile(string path, string licenseContent)
        {
            try
            {
                File.WriteAllText(path, licenseContent);
            }
            catch (Exception e)
            {
                this.lastError = new LicenseError(9201, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Activates this installation with the web licensing service: sends the licence ID, the
        /// password, the product and this system's identifiers, and receives the activated licence
        /// content. A call the service refuses or that does not reach it leaves the call's error in
        /// LastError (9101 when the service cannot be reached or refuses the request).
        /// </summary>
        public bool ActivateInstallationLicenseFile(int licenseId, string password, XmlActivationService service, ref string licenseContent)
        {
            ActivateInstallationLicenseFile call = new ActivateInstallationLicenseFile(service, this.encryptionKey);
            call.LicenseID = licenseId;
            call.Password = password;
            call.ProductID = this.thisProductID;
            call.ProductVersion = this.productVersion;
            call.InstallationName = this.InstallationName;
            call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.currentIdentifiers);
            call.UseEncryption = this.useWebServiceEncryption;
            call.SessionCode = this.sessionCode;

            if (!call.CallWebService())
            {
                this.lastError = call.LastError;
                return false;
            }

            return ProcessActivateInstallationLicenseFileResponse(call.WebServiceResponse, ref licenseContent);
        }

        /// <summary>
        /// Reads the activated licence out of an ActivateInstallationLicenseFile response that has
        /// been decrypted and checked. A response without a licence gives 9014.
        /// </summary>
        public virtual bool ProcessActivateInstallationLicenseFileResponse(XmlNode response, ref string licenseContent)
        {
            return ReadLicenseFromResponse(response, "ActivateInstallationLicenseFile", ref licenseContent);
        }

        /// <summary>
        /// Checks and reads an activation response given as text, e.g. pasted from the manual
        /// request page: it must be signed by the service and answer this licence's session code.
        /// </summary>
        public bool ProcessActivateInstallationLicenseFileResponse(string response, ref string licenseContent)
        {
            ActivateInstallationLicenseFile call = new ActivateInstallationLicenseFile(new XmlActivationService(), this.encryptionKey);
            call.UseEncryption = this.useWebServiceEncryption;
            call.SessionCode = this.sessionCode;

            if (!call.ProcessResponse(ref response))
            {
                this.lastError = call.LastError;
                return false;
            }

            return ProcessActivateInstallationLicenseFileResponse(call.WebServiceResponse, ref licenseContent);
        }

        /// <summary>
        /// Reads the refreshed licence out of a licence refresh response.
        /// </summary>
        public virtual bool ProcessLicenseRefreshResponse(XmlNode response, ref string licenseContent)
        {
            return ReadLicenseFromResponse(response, null, ref licenseContent);
        }

        /// <summary>
        /// Checks a DeactivateInstallation response: the service must report success (ResultCode 0).
        /// </summary>
        public virtual bool ProcessDeactivateInstallationResponse(XmlNode response)
        {
            int resultCode = -1;
            XmlNode resultNode = response?.SelectSingleNode("//PrivateData/ResultCode");
            if (resultNode == null || !int.TryParse(resultNode.InnerText, out resultCode) || resultCode != 0)
            {
                this.lastError = new LicenseError(9102, resultCode, new Exception("Web Service Error Number : " + resultCode.ToString()));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deactivates this installation with the web licensing service.
        /// </summary>
        public bool DeactivateInstallation(XmlActivationService service)
        {
            DeactivateInstallation call = new DeactivateInstallation(service, this.encryptionKey);
            call.InstallationID = this.InstallationID;
            call.UseEncryption = this.useWebServiceEncryption;
            call.SessionCode = this.sessionCode;

            if (!call.CallWebService())
            {
                this.lastError = call.LastError;
                return false;
            }

            return ProcessDeactivateInstallationResponse(call.WebServiceResponse);
        }

        /// <summary>
        /// The ActivateInstallationLicenseFile request for activation by hand (the user takes it
        /// to the manual request page): the same request ActivateInstallationLicenseFile sends.
        /// When the request cannot be made, LastError tells why and is thrown.
        /// </summary>
        public string GetActivationInstallationLicenseFileRequest(int licenseId, string password)
        {
            ActivateInstallationLicenseFile call = new ActivateInstallationLicenseFile(new XmlActivationService(), this.encryptionKey);
            call.LicenseID = licenseId;
            call.Password = password;
            call.ProductID = this.thisProductID;
            call.ProductVersion = this.productVersion;
            call.InstallationName = this.InstallationName;
            call.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.currentIdentifiers);
            call.UseEncryption = this.useWebServiceEncryption;
            call.SessionCode = this.sessionCode;
            return RequestOrError(call);
        }

        /// <summary>
        /// The DeactivateInstallation request for deactivation by hand: the same request
        /// DeactivateInstallation sends.
        /// </summary>
        public string GetDeactivateInstallationRequest()
        {
            DeactivateInstallation call = new DeactivateInstallation(new XmlActivationService(), this.encryptionKey);
            call.InstallationID = this.InstallationID;
            call.UseEncryption = this.useWebServiceEncryption;
            call.SessionCode = this.sessionCode;
            return RequestOrError(call);
        }

        private string RequestOrError(com.garravan.Client.WebService.WebServiceCall call)
        {
            string request = call.GenerateEncryptedRequest();
            if (string.IsNullOrEmpty(request))
            {
                this.lastError = call.LastError;
                throw this.lastError.ErrorException ?? new Exception(this.lastError.ErrorString);
            }
            return request;
        }

        private bool ReadLicenseFromResponse(XmlNode response, string rootName, ref string licenseContent)
        {
            string xpath = rootName == null ? "//PrivateData/License" : "/" + rootName + "/PrivateData/License";
            XmlNode licenseNode = response?.SelectSingleNode(xpath);
            if (licenseNode == null || string.IsNullOrEmpty(licenseNode.InnerXml))
            {
                this.lastError = new LicenseError(9014);
                return false;
            }

            string installationId = string.Empty;
            XmlHelper.GetNodeValue(response, "//PrivateData/InstallationID", ref installationId);
            if (!string.IsNullOrEmpty(installationId))
                this.s = installationId;

            licenseContent = licenseNode.InnerXml;
            return true;
        }
    }
}
