/*
 * Builds, sends and checks request/response exchanges with a licensing web service. A subclass
 * supplies plain request XML through GeneratePlainTextRequest. CallWebService checks the key, adds
 * the session code, and optionally encrypts or signs the request through XmlRsaEncryption. It then
 * invokes the named method on the XmlWebService client by reflection and passes the reply to
 * ProcessResponse. ProcessResponse decrypts or verifies the reply, reads ResultCode and
 * ErrorMessage, may Base64-decode a license, and compares the echoed session code with the one
 * sent. The SessionCode and the encryption settings are read on both the request and response
 * paths, so set them before calling CallWebService; failures leave their reason in LastError.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService
{
	/// <summary>
	/// Provides basic functionality for web service calls. This is an abstract class, descendants should implement the <see cref="M:com.garravan.Client.WebService.WebServiceCall.GeneratePlainTextRequest" /> method.
	/// </summary>
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseGenerateOnlineWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseGenerateOnlineOptionsWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseValidateOnlineBasicWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseValidateOnlineWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseValidateOnlineRunCountUpdateWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseReturnOnlineWebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.LicenseOnline_v2WebServiceCall" />
	/// <seealso cref="T:com.garravan.Client.WebService.GetServiceInfoWebServiceCall" />
	public abstract class WebServiceCall : IWebServiceCall
	{

		/// <summary>
		/// SOLO.NET Server license status.
		/// </summary>
		public enum SOLOServerLicenseStatus
		{
			/// <summary>
			/// The license code passed validation.
			/// </summary>
			OK,
			/// <summary>
			/// The license code was a fraudulent duplicate.
			/// </summary>
			Duplicate,
			/// <summary>
			/// The license code was fraud.
			/// </summary>
			Fraud,
			/// <summary>
			/// The license code was expired.
			/// </summary>
			Expired,
			/// <summary>
			/// The license code should be checked.
			/// </summary>
			Check,
			/// <summary>
			/// The license has been updated or an upgrade was done.
			/// </summary>
			Upgrade,
			/// <summary>
			/// The license code has been voided.
			/// </summary>
			Void,
			/// <summary>
			/// The license code was returned.
			/// </summary>
			Returned,
			/// <summary>
			/// The license code was deleted.
			/// </summary>
			Delete,
			/// <summary>
			/// The license code was unknown.
			/// </summary>
			Unknown
		}
		/// <summary>
		/// SOLO.NET Client Session Code validation level.
		/// </summary>
		public enum SessionValidation
		{
			/// <summary>
			/// Session code validation is ignores.
			/// </summary>
			None,
			/// <summary>
			/// Session code validation is performed where it is added to a web service request.
			/// </summary>
			WhenAvailable,
			/// <summary>
			/// Session code validation is required.
			/// </summary>
			Required
		}
		/// <summary>
		/// Key used on both the request and response paths; CallWebService also reads its LastError
		/// and IsEvaluationExpired before encrypting.
		/// </summary>
		private AuthorEncryptionKey _encryptionKey;
		private XmlWebService _webServiceClient;
		/// <summary>
		/// Set only from PrivateData/ResultCode in a decrypted response; it keeps its old value
		/// when processing fails earlier.
		/// </summary>
		private int _resultCode;
		private string _errorMessage;
		private LicenseError _lastError;
		private bool _useEncryption;
		/// <summary>
		/// Backing field for UseDigitalSignature; it can change only while encryption is off, and
		/// the getter ignores it while encryption is on.
		/// </summary>
		private bool useDigitalSignature;
		private XmlNode _webServiceResponse;
		private string _className;
		private string _methodName;
		/// <summary>
		/// Per-instance code sent with each request and expected back in the response when
		/// validation is active.
		/// </summary>
		private string _sessionCode;
		private SessionValidation _sessionValidation;
		/// <summary>
		/// When false, CallWebService may retry a failed https call over plain http.
		/// </summary>
		private bool _requireSsl;
		/// <summary>
		/// Web service calls should implement this method to generate the web service request.
		/// </summary>
		/// <returns>A string representation of the web service request.</returns>
		public abstract string GeneratePlainTextRequest();
		/// <summary>
		/// Initializes a new instance of the <see cref="T:com.garravan.Client.WebService.WebServiceCall" /> class.
		/// </summary>
		/// <param name="className">The name of the class used in the response when digital signatures are validated.</param>
		/// <param name="methodName">The name of the web service method to call.</param>
		/// <param name="client">An <see cref="T:com.garravan.Client.WebService.XmlWebService" /> instance that will be used to communicate with a SOLO.NET server.</param>
		/// <param name="encryptionKey">An <see cref="T:com.garravan.Client.Utils.AuthorEncryptionKey" /> instance used to encrypt the web service request and decrypt the web service response.</param>
		public WebServiceCall(string className, string methodName, XmlWebService client, AuthorEncryptionKey encryptionKey)
		{
			// Defaults: encryption and signing on, session validation WhenAvailable, and LastError
			// as error 0, the number CallWebService treats as no error on the key.
			this._errorMessage = "";
			this._lastError = new LicenseError(0);
			this._useEncryption = true;
			this.useDigitalSignature = true;
			this._sessionValidation = SessionValidation.WhenAvailable;
			this._className = "";
			this._methodName = "";
			// A fresh GUID string per instance; every request from this instance reuses it until
			// ResetSessionCode or the setter replaces it.
			this._sessionCode = System.Guid.NewGuid().ToString();
			this.ClassName = className;
			this.MethodName = methodName;
			this._encryptionKey = encryptionKey;
			this.WebServiceClient = client;
		}
		/// <summary>
		/// Returns the <see cref="T:com.garravan.Client.Utils.AuthorEncryptionKey" /> that was supplied in the constructor.
		/// </summary>
		/// <value>The <see cref="T:com.garravan.Client.Utils.AuthorEncryptionKey" /> that was supplied in the constructor.</value>
		public AuthorEncryptionKey EncryptionKey
		{
			get
			{
				return this._encryptionKey;
			}
		}
		/// <summary>
		/// Get or sets the class name to use when generating the web service request.
		/// </summary>
		/// <value>The class name to use when generating the web service request.</value>
		public string ClassName
		{
			get
			{
				return this._className;
			}
			set
			{
				this._className = value;
			}
		}
		/// <summary>
		/// Get or sets the web service method name.
		/// </summary>
		/// <value>The web service method name.</value>
		public string MethodName
		{
			get
			{
				return this._methodName;
			}
			set
			{
				this._methodName = value;
			}
		}
		/// <summary>
		/// Returns the web service response code.
		/// </summary>
		/// <value>The web service response code.</value>
		public int ResultCode
		{
			get
			{
				return this._resultCode;
			}
			set
			{
				this._resultCode = value;
			}
		}
		/// <summary>
		/// Returns the web service result message.
		/// </summary>
		/// <value>The web service result message.</value>
		public virtual string ErrorMessage
		{
			get
			{
				return this._errorMessage;
			}
			set
			{
				this._errorMessage = value;
			}
		}
		/// <summary>
		/// Returns an <see cref="T:com.garravan.Client.Licensing.LicenseError" /> instance that represents the last error that occured in the web service call.
		/// </summary>
		/// <value>An <see cref="T:com.garravan.Client.Licensing.LicenseError" /> instance that represents the last error.</value>
		public virtual LicenseError LastError
		{
			get
			{
				return this._lastError;
			}
			set
			{
				this._lastError = value;
			}
		}
		/// <summary>
		/// Returns a reference to the <see cref="T:com.garravan.Client.WebService.XmlWebService" />.
		/// </summary>
		/// <value>The <see cref="T:com.garravan.Client.WebService.XmlWebService" /> specified in the constructor.</value>
		public XmlWebService WebServiceClient
		{
			get
			{
				return this._webServiceClient;
			}
			set
			{
				this._webServiceClient = value;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the request will be encrypted or not. By default, encryption is enabled.
		/// </summary>
		/// <value>True if the request will be encrypted; otherwise False.</value>
		public virtual bool UseEncryption
		{
			get
			{
				return this._useEncryption;
			}
			set
			{
				this._useEncryption = value;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the request should be digitally signed. By default, digital signature is enabled.
		/// </summary>
		/// <value>True if the request will be digitally signed; otherwise False.</value>
		public virtual bool UseDigitalSignature
		{
			get
			{
				// The getter is effectively useDigitalSignature OR UseEncryption; for example,
				// with encryption on and the field false it still returns true.
				if (this.useDigitalSignature)
				{
					return true;
				}
				if (!this.UseEncryption)
				{
					return false;
				}
				return true;
			}
			set
			{
				// Assignments are dropped while encryption is on, so to disable signing, first set
				// UseEncryption to false and then set this to false.
				if (!this.UseEncryption)
				{
					this.useDigitalSignature = value;
				}
			}
		}
		/// <summary>
		/// Returns the <see cref="T:System.Xml.XmlNode" /> that contains the web service response.
		/// </summary>
		/// <value>The <see cref="T:System.Xml.XmlNode" /> that contains the web service response.</value>
		public virtual XmlNode WebServiceResponse
		{
			get
			{
				return this._webServiceResponse;
			}
			set
			{
				this._webServiceResponse = value;
			}
		}
		/// <summary>
		/// Returns the SOLO.NET session code that is sent to the SOLO.NET Server in every web service request.
		/// </summary>
		/// <value>The SOLO.NET session code that is sent to the SOLO.NET Server in every web service request.</value>
		public virtual string SessionCode
		{
			get
			{
				return this._sessionCode;
			}
			set
			{
				this._sessionCode = value;
			}
		}
		/// <summary>
		/// Returns a <see cref="T:com.garravan.Client.WebService.WebServiceCall.SessionValidation" /> enumerator value that specifies the session code validation level. The default value is <see cref="F:com.garravan.Client.WebService.WebServiceCall.SessionValidation.WhenAvailable" /> which indicates that the session code is always passed to the SOLO.NET Server and compared, if present, in the response from the SOLO.NET Server. If this value is set to <see cref="F:com.garravan.Client.WebService.WebServiceCall.SessionValidation.Required" />, then the web service request will fail unless the response from the SOLO.NET Server contains a valid session code. Finally, if this value is set to <see cref="F:com.garravan.Client.WebService.WebServiceCall.SessionValidation.None" />, session code validation is ignored.
		/// </summary>
		/// <value>A <see cref="T:com.garravan.Client.WebService.WebServiceCall.SessionValidation" /> enumerator value indicating the session code validation level.</value>
		public virtual SessionValidation SessionCodeValidation
		{
			get
			{
				return this._sessionValidation;
			}
			set
			{
				this._sessionValidation = value;
			}
		}
		/// <summary>
		/// Returns True if SSL is required for all web service addresses; otherwise False. The default is False.
		/// </summary>
		/// <value>True if SSL is required for all web service addresses; otherwise False. The default is False.</value>
		public virtual bool RequireSsl
		{
			get
			{
				return this._requireSsl;
			}
			set
			{
				this._requireSsl = value;
			}
		}
		/// <summary>
		/// Invokes the web service method.
		/// </summary>
		/// <param name="xml">The web service request to be passed to the web service method.</param>
		/// <returns>The web service reponse.</returns>
		internal virtual XmlNode InvokeMethod(string xml)
		{
			// Looks up a public instance method named MethodName on the client's runtime type and
			// passes the request string; the return value is cast to XmlNode. Exceptions thrown
			// inside the target arrive wrapped in TargetInvocationException, which is why
			// CallWebService unwraps InnerException.
			return (XmlNode)this.WebServiceClient.GetType().InvokeMember(this.MethodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this.WebServiceClient, new object[]
			{
				xml
			});
		}
		/// <summary>
		/// Generates the web service request and returns it as an encrypted string, if the web service call is setup to use encryption.
		/// </summary>
		/// <returns>The string format of the web service request.</returns>
		public virtual string GenerateEncryptedRequest()
		{
			string xmlString = this.GeneratePlainTextRequest();
			// An empty plain request yields an empty string with LastError untouched;
			// CallWebService treats that as failure.
			if (string.IsNullOrEmpty(xmlString))
			{
				return "";
			}
			// Because the UseDigitalSignature getter is true whenever encryption is on, this is
			// false only when both flags are off; the plain XML is then returned without a session
			// code.
			if (this.UseEncryption || this.UseDigitalSignature)
			{
				// The session code is inserted before processing, so it sits inside the encrypted
				// or signed payload.
				XmlRsaEncryption xmlRsaEncryption = new XmlRsaEncryption(this.EncryptionKey, this.AppendSessionCode(xmlString));
				// Signing without encryption: the processor is told to omit encryption and only
				// produce the signed output.
				if (!this.UseEncryption)
				{
					xmlRsaEncryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;
				}
				if (xmlRsaEncryption.Process())
				{
					return xmlRsaEncryption.OutputDocumentString;
				}
				// The processor's error is copied to LastError, and an empty string signals the
				// failure to the caller.
				this.LastError = xmlRsaEncryption.LastError;
				return "";
			}
			return xmlString;
		}
		/// <summary>
		/// Resets and regenerates the value of <see cref="P:com.garravan.Client.WebService.WebServiceCall.SessionCode" />.
		/// </summary>
		public virtual void ResetSessionCode()
		{
			this.SessionCode = System.Guid.NewGuid().ToString();
		}
		/// <summary>
		/// Processes the encrypted web service response and sets the <see cref="P:com.garravan.Client.WebService.WebServiceCall.WebServiceResponse" /> property of the <see cref="T:com.garravan.Client.WebService.WebServiceCall" /> before returning the response to the <paramref name="response" /> parameter. The web service response is decrypted then validated. 
		/// </summary>
		/// <param name="response">A reference to the encrypted web service response.</param>
		/// <returns>
		///   <c>true</c> if the processing completes successfully; otherwise, <c>false</c>.</returns>
		/// <seealso cref="M:com.garravan.Client.Encryption.XmlRsaDecryption.Process" />
		public virtual bool ProcessResponse(ref string response)
		{
			XmlDocument doc = new XmlDocument();
			// Clearing the resolver keeps external DTDs and entities in the server's reply from
			// being fetched during parsing.
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(response);
			}
			catch (System.Exception value)
			{
				// Unparseable text is reported as error 9001 carrying the exception; the XmlNode
				// overload is not reached and WebServiceResponse is unchanged.
				this.LastError = new LicenseError(9001, value);
				return false;
			}
			XmlNode node = doc;
			if (!this.ProcessResponse(ref node))
			{
				return false;
			}
			// The caller's string is replaced with the processed XML, because the node overload
			// repoints node to the decrypted document.
			response = node.OuterXml;
			return true;
		}
		/// <summary>
		/// Processes the encrypted web service response and sets the <see cref="P:com.garravan.Client.WebService.WebServiceCall.WebServiceResponse" /> property of the <see cref="T:com.garravan.Client.WebService.WebServiceCall" /> before returning the response to the <paramref name="response" /> parameter after exiting. The web service response is decrypted then validated. 
		/// </summary>
		/// <param name="response">A reference to the encrypted web service response plus an updated response.</param>
		/// <returns>
		///   <c>true</c> if the processing completes successfully; otherwise, <c>false</c>.</returns>
		/// <seealso cref="M:com.garravan.Client.Encryption.XmlRsaDecryption.Process" />
		public virtual bool ProcessResponse(ref XmlNode response)
		{
			XmlRsaDecryption xmlRsaDecryption = new XmlRsaDecryption(this.EncryptionKey, response);
			xmlRsaDecryption.Recursive = false;
			// Mirrors GenerateEncryptedRequest, so the reply is handled the same way the request
			// was built.
			if (!this.UseEncryption)
			{
				xmlRsaDecryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;
			}
			if (!xmlRsaDecryption.Process())
			{
				// On failure WebServiceResponse keeps the raw, unprocessed reply so callers can
				// still inspect it.
				this.WebServiceResponse = response;
				this.LastError = xmlRsaDecryption.LastError;
				return false;
			}
			// From here on, both the property and the caller's reference point to the decrypted
			// document.
			this.WebServiceResponse = xmlRsaDecryption.OutputDocument;
			response = this.WebServiceResponse;
			// A reply without a non-empty ResultCode element fails here with error 9026, and
			// ResultCode and ErrorMessage are not updated.
			if (!this.ValidateWebServiceResponseFormat(response))
			{
				return false;
			}
			int resultCode = 0;
			string errorMessage = "";
			XmlHelper.GetNodeValue(xmlRsaDecryption.OutputDocument.DocumentElement, "PrivateData/ResultCode", ref resultCode);
			XmlHelper.GetNodeValue(xmlRsaDecryption.OutputDocument.DocumentElement, "PrivateData/ErrorMessage", ref errorMessage);
			// Both values are stored before the code is tested, so after a false return callers
			// can still read the server's message.
			this.ResultCode = resultCode;
			this.ErrorMessage = errorMessage;
			if (resultCode != 0)
			{
				// A nonzero server code becomes error 9102, which carries that code and a message
				// containing it.
				this.LastError = new LicenseError(9102, resultCode, new System.Exception("Web Service Error Number : " + resultCode.ToString()));
				return false;
			}
			string licenseText = string.Empty;
			XmlHelper.GetNodeValue(xmlRsaDecryption.OutputDocument.DocumentElement, "PrivateData/License", ref licenseText);
			// Runs only for Base64License keys with a non-empty License value. The text is
			// Base64-decoded as UTF-8 and then inserted as markup; invalid Base64 throws
			// FormatException, and malformed markup throws XmlException, both uncaught here.
			if (this.EncryptionKey.Version == AuthorEncryptionKeyVersion.Base64License && !string.IsNullOrEmpty(licenseText))
			{
				byte[] array = Convert.FromBase64String(licenseText);
				string decodedLicense = Encoding.UTF8.GetString(array, 0, array.Length);
				// A value that decodes to an empty string is rejected with error 9001.
				if (string.IsNullOrEmpty(decodedLicense))
				{
					this.LastError = new LicenseError(9001, resultCode, new System.Exception("Web Service Error Number : " + resultCode.ToString()));
					return false;
				}
				// The node is fetched again because GetNodeValue returned only its text, and the
				// decoded markup must replace the node's content.
				XmlNode xmlNode = xmlRsaDecryption.OutputDocument.DocumentElement.SelectSingleNode("PrivateData/License");
				if (xmlNode == null)
				{
					this.LastError = new LicenseError(9001, resultCode, new System.Exception("Web Service Error Number : " + resultCode.ToString()));
					return false;
				}
				// Assigning InnerXml turns the decoded text into child elements, so the caller
				// sees the license as XML rather than as a Base64 string.
				xmlNode.InnerXml = decodedLicense;
			}
			// With validation None, the echoed session code is not read at all.
			if (this.SessionCodeValidation == SessionValidation.None)
			{
				return true;
			}
			string text = "";
			XmlHelper.GetNodeValue(xmlRsaDecryption.OutputDocument.DocumentElement, "PrivateData/SessionCode", ref text);
			// A missing echoed code passes under WhenAvailable but fails with error 9008 under
			// Required.
			if (string.IsNullOrEmpty(text))
			{
				if (this.SessionCodeValidation != SessionValidation.Required)
				{
					return true;
				}
				this.LastError = new LicenseError(9008);
				return false;
			}
			// The comparison is ordinal and case-sensitive: an echoed code that differs only in
			// letter case from the sent GUID still fails with error 9008.
			if (text != this.SessionCode)
			{
				this.LastError = new LicenseError(9008);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Validaes the format of the web service response.
		/// </summary>
		/// <param name="response">A reference to the web service response.</param>
		/// <returns>True if the web service response is valid; otherwise False.</returns>
		public virtual bool ValidateWebServiceResponseFormat(XmlNode response)
		{
			// The XPath "//ResultCode" matches anywhere in the document, whereas ProcessResponse
			// later reads only PrivateData/ResultCode.
			XmlNode xmlNode = response.SelectSingleNode("//ResultCode");
			if (xmlNode != null && !string.IsNullOrEmpty(xmlNode.InnerText))
			{
				return true;
			}
			// The field is written directly, so an override of the LastError setter does not see
			// this assignment.
			this._lastError = new LicenseError(9026);
			return false;
		}
		/// <summary>
		/// Contacts the SOLO.NET Server to make a web service request and returns a value indicating whether the request succeeded.
		/// </summary>
		/// <returns>True if the web service request succeeded; otherwise False.</returns>
		public virtual bool CallWebService()
		{
			string xmlString = string.Empty;
			XmlNode response;
			if (this.UseEncryption || this.UseDigitalSignature)
			{
				// The key checks apply only when the request is encrypted or signed; a key error
				// of 0 or 9019 lets the call continue, and any other error is copied to LastError.
				if (this.EncryptionKey.LastError.ErrorNumber != 0 && this.EncryptionKey.LastError.ErrorNumber != 9019)
				{
					this.LastError = this.EncryptionKey.LastError;
					return false;
				}
				// An expired evaluation key stops the call with error 9020 before any request is
				// built.
				if (this.EncryptionKey.IsEvaluationExpired)
				{
					this.LastError = new LicenseError(9020);
					return false;
				}
				xmlString = this.GenerateEncryptedRequest();
			}
			else
			{
				// Even unencrypted requests carry the session code, so ProcessResponse can compare
				// it on the way back.
				xmlString = this.AppendSessionCode(this.GeneratePlainTextRequest());
			}
			if (string.IsNullOrEmpty(xmlString))
			{
				// Covers both an empty plain request and a failed encryption; in the latter case
				// LastError is already set.
				return false;
			}
			try
			{
				response = this.InvokeMethod(xmlString);
			}
			catch (System.Exception ex)
			{
				// Only when SSL is not required and the URL begins with https, in any letter case,
				// the same request is retried once over http. The changed Url stays on the shared
				// client for later calls.
				if (!this._requireSsl && this.WebServiceClient.Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					this.WebServiceClient.Url = "http://" + this.WebServiceClient.Url.Substring(8);
					try
					{
						response = this.InvokeMethod(xmlString);
						return this.ProcessResponse(ref response);
					}
					catch (System.Exception ex2)
					{
						// The retry's exception replaces the first one, unwrapped from the
						// reflection wrapper when it has an inner exception.
						this.LastError = new LicenseError(9101, (ex2.InnerException == null) ? ex2 : ex2.InnerException);
						return false;
					}
				}
				// Without a fallback, the failure is error 9101 with the unwrapped exception.
				this.LastError = new LicenseError(9101, (ex.InnerException == null) ? ex : ex.InnerException);
				return false;
			}
			return this.ProcessResponse(ref response);
		}
		/// <summary>
		/// Parses the SOLO.NET Server status into a friendly version.
		/// </summary>
		/// <param name="value">The SOLO.NET Server status.</param>
		/// <returns>The friendlier version.</returns>
		public static WebServiceCall.SOLOServerLicenseStatus ParseSOLOServerStatus(string value)
		{
			WebServiceCall.SOLOServerLicenseStatus result;
			// The code is trimmed and upper-cased before matching, so " dup " maps to Duplicate; a
			// null value throws before the switch is reached.
			switch (value.Trim().ToUpperInvariant())
			{
				case "OK":
					result = WebServiceCall.SOLOServerLicenseStatus.OK;
					break;
				case "DUP":
					result = WebServiceCall.SOLOServerLicenseStatus.Duplicate;
					break;
				case "FRD":
					result = WebServiceCall.SOLOServerLicenseStatus.Fraud;
					break;
				case "EXP":
					result = WebServiceCall.SOLOServerLicenseStatus.Expired;
					break;
				case "CHK":
					result = WebServiceCall.SOLOServerLicenseStatus.Check;
					break;
				case "UPG":
					result = WebServiceCall.SOLOServerLicenseStatus.Upgrade;
					break;
				case "VOI":
					result = WebServiceCall.SOLOServerLicenseStatus.Void;
					break;
				case "RET":
					result = WebServiceCall.SOLOServerLicenseStatus.Returned;
					break;
				case "DEL":
					result = WebServiceCall.SOLOServerLicenseStatus.Delete;
					break;
				// Any other code, for example "OKAY", maps to Unknown instead of throwing.
				default:
					result = WebServiceCall.SOLOServerLicenseStatus.Unknown;
					break;
			}
			return result;
		}
		/// <summary>
		/// Appends the session code to the XML web service request and returns the string representation.
		/// </summary>
		/// <param name="xml">A string representation of the XMLweb service request.</param>
		/// <returns>A string representation of the XML web service request that includes the session code.</returns>
		protected virtual string AppendSessionCode(string xml)
		{
			// Returning early skips the XML parse when no code will be added.
			if (this.SessionCodeValidation == SessionValidation.None)
			{
				return xml;
			}
			// With Required and an empty code, execution falls through so the XmlDocument overload
			// can generate a new code.
			if (string.IsNullOrEmpty(this.SessionCode) && this.SessionCodeValidation != SessionValidation.Required)
			{
				return xml;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			// A request that is not well-formed XML throws XmlException here, and the exception is
			// not caught in this class.
			xmlDocument.LoadXml(xml);
			return this.AppendSessionCode(xmlDocument);
		}
		/// <summary>
		/// Appends the session code to the XML web service request and returns the string representation.
		/// </summary>
		/// <param name="xml">A <see cref="T:System.Xml.XmlDocument" /> containing the XML web service request.</param>
		/// <returns>A string representation of the XML web service request that includes the session code.</returns>
		protected virtual string AppendSessionCode(XmlDocument xml)
		{
			if (this.SessionCodeValidation == SessionValidation.None)
			{
				return xml.OuterXml;
			}
			string existingSessionCode = "";
			// A code already present at the root or under PrivateData is kept as is, so a subclass
			// can embed its own and it will not be overwritten.
			XmlHelper.GetNodeValue(xml.DocumentElement, "SessionCode", ref existingSessionCode);
			if (string.IsNullOrEmpty(existingSessionCode))
			{
				XmlHelper.GetNodeValue(xml.DocumentElement, "PrivateData/SessionCode", ref existingSessionCode);
			}
			if (!string.IsNullOrEmpty(existingSessionCode))
			{
				return xml.OuterXml;
			}
			if (string.IsNullOrEmpty(this.SessionCode))
			{
				if (this.SessionCodeValidation != SessionValidation.Required)
				{
					return xml.OuterXml;
				}
				// Under Required a missing code is regenerated, so the request always carries one
				// and the response is later compared with this new value.
				this.ResetSessionCode();
			}
			// The code goes inside PrivateData when that element exists, where ProcessResponse
			// looks for it in the reply; otherwise the document-level overload adds it.
			XmlElement xmlElement = (XmlElement)xml.DocumentElement.SelectSingleNode("PrivateData");
			if (xmlElement == null)
			{
				XmlHelper.AddNewElement(ref xml, "SessionCode", this.SessionCode);
			}
			else
			{
				XmlHelper.AddNewElement(ref xml, ref xmlElement, "SessionCode", this.SessionCode);
			}
			return xml.OuterXml;
		}
	}
}
