/*
 * Builds the plain-text XML request for the ValidateRegistrationS call on XmlLicenseFileService
 * and reads the reply into a set of registration details. A caller sets LicenseID and Password, or
 * SerialNumber and ProductID, and then calls GeneratePlainTextRequest to get the request body.
 * After the exchange, ProcessResponse parses the reply and, only on result code 0, fills the
 * read-only properties. Failures are reported through LastError, with an empty string or false as
 * the return value. Encryption and digital signing are always off for this call.
 */
using System.Xml;

namespace com.garravan.Client.WebService.XmlLicenseService;

public class ValidateRegistration : WebServiceCall
{
    /// <summary>
    /// Request input only; no step of ProcessResponse writes it back.
    /// </summary>
    private int licenseId;

    private string password;

    private string serialNumber;

    /// <summary>
    /// Shared by request and response: the caller's ProductID is sent, then a successful response
    /// overwrites it with the server's value.
    /// </summary>
    private int productId;

    /// <summary>
    /// Filled only by a successful ProcessResponse; it stays 0 until then.
    /// </summary>
    private int customerId;

    private string company;

    private string firstName;

    private string lastName;

    private string address1;

    private string address2;

    private string city;

    private string stateProvince;

    private string postalCode;

    private string country;

    private string phone;

    private string fax;

    private string email;

    private string notes;

    private string europeanUnionVatNumber;

    private string licenseeEmail;

    private string licenseeName;

    private int prodOptionId;

    /// <summary>
    /// String fields start as empty rather than null. The IsNullOrEmpty checks and the getters then
    /// see empty text until a caller or a response sets them.
    /// </summary>
    public ValidateRegistration(XmlLicenseService client)
        : base("XmlLicenseFileService", "ValidateRegistrationS", client, null)
    {
        this.password = string.Empty;
        this.serialNumber = string.Empty;
        this.company = string.Empty;
        this.firstName = string.Empty;
        this.lastName = string.Empty;
        this.address1 = string.Empty;
        this.address2 = string.Empty;
        this.city = string.Empty;
        this.stateProvince = string.Empty;
        this.postalCode = string.Empty;
        this.country = string.Empty;
        this.phone = string.Empty;
        this.fax = string.Empty;
        this.email = string.Empty;
        this.notes = string.Empty;
        this.europeanUnionVatNumber = string.Empty;
        this.licenseeEmail = string.Empty;
        this.licenseeName = string.Empty;
        // Sets the base flags off from the start; the overrides below also keep them false
        // whatever a caller assigns.
        base.UseEncryption = false;
        base.UseDigitalSignature = false;
    }

    public override string GeneratePlainTextRequest()
    {
        XmlDocument xmlDocument = default(XmlDocument);
        // With no serial number, both a positive LicenseID and a Password are required; with a
        // serial number, only a positive ProductID is. Any missing input sets error 9001 and
        // returns an empty request.
        if (string.IsNullOrEmpty(SerialNumber))
        {
            if (LicenseID < 1)
            {
                LastError = new global::com.garravan.Client.Licensing.LicenseError(9001);
                return string.Empty;
            }

            if (string.IsNullOrEmpty(Password))
            {
                LastError = new global::com.garravan.Client.Licensing.LicenseError(9001);
                return string.Empty;
            }
        }
        else if (ProductID < 1)
        {
            LastError = new global::com.garravan.Client.Licensing.LicenseError(9001);
            return string.Empty;
        }

        // Elements are added only for values that pass their check, so optional inputs may still
        // appear. For example, SerialNumber "A1", ProductID 5 and Password "p" with LicenseID 0
        // give SerialNumber, Password and ProductID elements but no LicenseID.
        xmlDocument = global::com.garravan.Client.Utils.XmlHelper.CreateDocument("ValidateRegistration");
        if (LicenseID > 0)
        {
            global::com.garravan.Client.Utils.XmlHelper.AddNewElement(ref xmlDocument, "LicenseID", LicenseID);
        }

        if (!string.IsNullOrEmpty(Password))
        {
            global::com.garravan.Client.Utils.XmlHelper.AddNewElement(ref xmlDocument, "Password", Password);
        }

        if (!string.IsNullOrEmpty(SerialNumber))
        {
            global::com.garravan.Client.Utils.XmlHelper.AddNewElement(ref xmlDocument, "SerialNumber", SerialNumber);
        }

        if (ProductID > 0)
        {
            global::com.garravan.Client.Utils.XmlHelper.AddNewElement(ref xmlDocument, "ProductID", ProductID);
        }

        // The request is returned unencrypted and unsigned, consistent with the forced-off flags.
        return xmlDocument.OuterXml;
    }

    /// <summary>
    /// Expects GeneratePlainTextRequest to have been sent already; the caller should read the
    /// output properties only after this returns true.
    /// </summary>
    public override bool ProcessResponse(ref XmlNode response)
    {
        int value;
        XmlDocument xmlDocument;
        // A reply that fails the format check returns false before any field is touched.
        if (!ValidateWebServiceResponseFormat(response))
        {
            return false;
        }

        // The reply is reloaded into a separate document, and its root becomes WebServiceResponse.
        // A null XmlResolver stops loading from resolving external DTDs or entities.
        xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(response.OuterXml);
        WebServiceResponse = xmlDocument.DocumentElement;
        // Starts at 0 because ref needs a definitely assigned variable; the same value is reused
        // in the error below.
        value = 0;
        global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ResultCode", ref value);
        ResultCode = value;

        switch (ResultCode)
        {
            // Each GetNodeValue call gets a field by ref, so it may write straight into the
            // backing fields the getters return.
            case 0:
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "CustomerID", ref this.customerId);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "CompanyName", ref this.company);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "FirstName", ref this.firstName);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LastName", ref this.lastName);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Address1", ref this.address1);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Address2", ref this.address2);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "City", ref this.city);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "StateProvince", ref this.stateProvince);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "PostalCode", ref this.postalCode);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Country", ref this.country);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Email", ref this.email);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Phone", ref this.phone);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Fax", ref this.fax);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "Notes", ref this.notes);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "EuropeanUnionVATNumber", ref this.europeanUnionVatNumber);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseeEmail", ref this.licenseeEmail);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "LicenseeName", ref this.licenseeName);
                // This overwrites the ProductID the caller supplied for the request.
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ProductID", ref this.productId);
                global::com.garravan.Client.Utils.XmlHelper.GetNodeValue(WebServiceResponse, "ProdOptionID", ref this.prodOptionId);
                return true;

            default:
                // Any non-zero code becomes error 9102 carrying the code. For example, code 3
                // gives an inner exception message of "Web Service Error Number : 3".
                LastError = new global::com.garravan.Client.Licensing.LicenseError(9102, value, new global::System.Exception("Web Service Error Number : " + value));
                return false;
        }
    }

    /// <summary>
    /// The getter always reports false, and the setter ignores the assigned value and keeps the
    /// base flag false.
    /// </summary>
    public override bool UseEncryption
    {
        get
        {
            return false;
        }
        set
        {
            base.UseEncryption = false;
        }
    }

    /// <summary>
    /// Same pinning as UseEncryption: signing can't be turned on for this call.
    /// </summary>
    public override bool UseDigitalSignature
    {
        get
        {
            return false;
        }
        set
        {
            base.UseDigitalSignature = false;
        }
    }

    /// <summary>
    /// Sent only when greater than 0, and required only when SerialNumber is empty.
    /// </summary>
    public int LicenseID
    {
        get
        {
            return this.licenseId;
        }
        set
        {
            this.licenseId = value;
        }
    }

    public string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            this.password = value;
        }
    }

    /// <summary>
    /// Chooses the validation path in GeneratePlainTextRequest: empty means the LicenseID and
    /// Password path, non-empty means the ProductID path.
    /// </summary>
    public string SerialNumber
    {
        get
        {
            return this.serialNumber;
        }
        set
        {
            this.serialNumber = value;
        }
    }

    /// <summary>
    /// Read and write, unlike the response properties below, because it is both an input and a
    /// result.
    /// </summary>
    public int ProductID
    {
        get
        {
            return this.productId;
        }
        set
        {
            this.productId = value;
        }
    }

    /// <summary>
    /// This and the following getters have no setters; they return 0 or empty text until a response
    /// with result code 0 is processed.
    /// </summary>
    public int CustomerID
    {
        get
        {
            return this.customerId;
        }
    }

    public string Company
    {
        get
        {
            return this.company;
        }
    }

    public string FirstName
    {
        get
        {
            return this.firstName;
        }
    }

    public string LastName
    {
        get
        {
            return this.lastName;
        }
    }

    public string Address1
    {
        get
        {
            return this.address1;
        }
    }

    public string Address2
    {
        get
        {
            return this.address2;
        }
    }

    public string City
    {
        get
        {
            return this.city;
        }
    }

    public string StateProvince
    {
        get
        {
            return this.stateProvince;
        }
    }

    public string PostalCode
    {
        get
        {
            return this.postalCode;
        }
    }

    public string Country
    {
        get
        {
            return this.country;
        }
    }

    public string Email
    {
        get
        {
            return this.email;
        }
    }

    public string Phone
    {
        get
        {
            return this.phone;
        }
    }

    public string Fax
    {
        get
        {
            return this.fax;
        }
    }

    public string Notes
    {
        get
        {
            return this.notes;
        }
    }

    public string LicenseeEmail
    {
        get
        {
            return this.licenseeEmail;
        }
    }

    public string LicenseeName
    {
        get
        {
            return this.licenseeName;
        }
    }

    public string EuropeanUnionVATNumber
    {
        get
        {
            return this.europeanUnionVatNumber;
        }
    }

    /// <summary>
    /// Filled only from the response's ProdOptionID element; the request never sends it.
    /// </summary>
    public int ProdOptionID
    {
        get
        {
            return this.prodOptionId;
        }
    }
}
