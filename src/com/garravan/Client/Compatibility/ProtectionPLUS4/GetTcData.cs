using com.garravan.Client.WebService;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
	/// <summary>
	/// Captures a Get TC Data form call to the 4.0 Web service. Allows a status or version code to become
	/// a permanent part of a License Key.
	/// </summary>
	public class GetTcData : AutomationClientWebFormCall
	{
		private int licenseIDValue;
		private string passwordValue;
		private int productIDValue;
		private int productOptionIDValue;
		private int userCode1Value;
		private int userCode2Value;
		private int activationCode1Value;
		private int activationCode2Value;
		private string licenseUpdateValue;

		/// <summary>
		/// Initializes a GetTcData class instance. The ProtectionPLUS server url can be determined from 
		/// system properties. Typically though, this information is provided by GarraVan upon activation 
		/// of the license.
		/// </summary>
		public GetTcData(string url) : base(url, com.garravan.Client.WebService.WebFormCallHttpMethod.Get)
		{
		    // Starting with empty strings means Password is rejected until it is set, and
		    // LicenseUpdate reads as empty before a successful call.
		    this.passwordValue = "";
		    this.licenseUpdateValue = "";
		}

		/// <summary>
		/// Performs the form call, returning true on success.  Call LastException for extended
		/// error information in the event that false is returned.
		/// </summary>
		/// <returns>True, on success; false, on an error</returns>
		public override bool CallWebForm()
		{
		    bool result;

		    // LicenseID, UserCode1 and UserCode2 must each be at least 1, and Password must be
		    // non-empty. Each failure sets LastException and returns false before anything is
		    // sent.
		    if ((LicenseID < 1))
		    {
		        LastException = new System.ArgumentException("A valid License ID is required.");
		        return false;
		    }

		    if (string.IsNullOrEmpty(Password))
		    {
		        LastException = new System.ArgumentException("A valid customer password is required.");
		        return false;
		    }

		    if ((UserCode1 < 1))
		    {
		        LastException = new System.ArgumentException("A valid User Code 1 is required.");
		        return false;
		    }

		    if ((UserCode2 < 1))
		    {
		        LastException = new System.ArgumentException("A valid User Code 2 is required.");
		        return false;
		    }

		    PostValues.Add("LicenseID", System.Xml.XmlConvert.ToString(LicenseID));
		    PostValues.Add("CustomerPW", Password);
		    PostValues.Add("code1", System.Xml.XmlConvert.ToString(UserCode1));
		    PostValues.Add("code2", System.Xml.XmlConvert.ToString(UserCode2));

		    // ProductID and ProductOptionID are sent only when positive; zero or a negative value
		    // leaves them out of the request.
		    if ((ProductID > 0))
		    {
		        PostValues.Add("P", System.Xml.XmlConvert.ToString(ProductID));
		    }

		    if ((ProductOptionID > 0))
		    {
		        PostValues.Add("ProdOptionID", System.Xml.XmlConvert.ToString(ProductOptionID));
		    }

		    // The form values go into the query string because the call uses GET, so an existing
		    // query in the URL is joined with "&" rather than a second "?". Url is overwritten, so
		    // calling this twice on one instance appends the parameters again.
		    if (Url.Contains("?"))
		    {
		        Url = (Url + ("&" + UrlEncodedPostData));
		    }
		    else
		    {
		        Url = (Url + ("?" + UrlEncodedPostData));
		    }

		    // The values are cleared once they are in the URL, so that the base call does not send
		    // them a second time.
		    PostValues.Clear();
		    result = base.CallWebForm();

		    // This runs before the result check because the service can report an exhausted key
		    // pool in the reply text; that case maps to error code 7 whatever the base call
		    // returned.
		    if (Response.Contains("No More Keys available!"))
		    {
		        AutomationClientErrorCode = 7;
		        return false;
		    }

		    if (!result)
		    {
		        return false;
		    }

		    // Only activation code 1 is required; if it cannot be read, the reply is treated as
		    // unreadable and error code 8 is set.
		    if (!TryParseValueFromResponse("Registration code1 = ", out this.activationCode1Value))
		    {
		        AutomationClientErrorCode = 8;
		        return false;
		    }

		    // Activation code 2 and the license update are optional, so a failure to parse them is
		    // ignored and the call still succeeds.
		    TryParseValueFromResponse("Registration code2 = ", out this.activationCode2Value);
		    TryParseValueFromResponse("License Update = ", out this.licenseUpdateValue);
		    return true;
		}
		
		/// <summary>
		/// Gets/Sets the license ID.
		/// </summary>
		public int LicenseID
		{
			get
			{
				return this.licenseIDValue;
			}
			set
			{
				this.licenseIDValue = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the password for ProtectionPLUS usage reporting.
		/// </summary>
		public string Password
		{
			get
			{
				return this.passwordValue;
			}
			set
			{
				this.passwordValue = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the product ID of the license.
		/// </summary>
		public int ProductID
		{
			get
			{
				return this.productIDValue;
			}
			set
			{
				this.productIDValue = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the product option ID of the license.
		/// </summary>
		public int ProductOptionID
		{
			get
			{
				return this.productOptionIDValue;
			}
			set
			{
				this.productOptionIDValue = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the User Code 1
		/// </summary>
		public int UserCode1
		{
			get
			{
				return this.userCode1Value;
			}
			set
			{
				this.userCode1Value = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the User Code 2.
		/// </summary>
		public int UserCode2
		{
			get
			{
				return this.userCode2Value;
			}
			set
			{
				this.userCode2Value = value;
			}
		}
		
		/// <summary>
		/// Gets the Activation Key generated from the supplied User code.
		/// </summary>
		public int ActivationCode1
		{
			get
			{
				return this.activationCode1Value;
			}
		}
		
		/// <summary>
		/// Gets the Activation Key generated from the supplied User code.
		/// </summary>
		public int ActivationCode2
		{
			get
			{
				return this.activationCode2Value;
			}
		}
		
		/// <summary>
		/// Gets the License Update (if any) based on the Get TC request.
		/// </summary>
		public string LicenseUpdate
		{
			get
			{
				return this.licenseUpdateValue;
			}
		}
	}
}
