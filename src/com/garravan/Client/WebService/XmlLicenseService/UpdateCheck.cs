using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using System;
using System.Xml;
namespace com.garravan.Client.WebService.XmlLicenseService
{
	/// <summary>
	/// A client and web service component.  This class is used to check for software
	/// updates( patches, service packs, new versions ).
	/// </summary>
	/// <remarks>
	/// <para>
	/// Call the GeneratePlainTextRequest method.  This method will check
	/// all of the required property values, then create a request that can be sent to SOLO Web Server.
	/// Then send the request over the network using HTTP, SSL, or TCP.  If the request fails, check the 
	/// LastError property.  After the response has been processed, check the value of the ActionToTake
	/// property to determine if a patch or update has been made available.
	/// </para><para>
	/// This class includes properties for client's license and product's data, which correspond to
	/// the respective tables in SOLO database file.
	/// See <a href="vd_file_local_solo_database.htm">SOLO Database</a> for details.
	/// </para>
	/// </remarks>
	public class UpdateCheck : WebServiceCall
	{
		private int mLicenseID;
		private string mUserPassword;
		private int mProductID;
		private string mProductName;
		private string mLanguageCode;
		private bool mVerifyLicenseExpirationDate;
		private string mCurrentVersion;
		private SOLOServerLicenseStatus mLicenseStatus;
		private int mReplacedByProductID;
		private string mLicenseUpdateMessage;
		private UpdateAction mUpdateAction;
		private string mInformationUrl;
		private UpdateCheckDownloadUrl mDownloadUrl;
		private string mLatestVersion;
		private DateTime mLatestVersionDate;
		private string mShortMessage;
		/// <summary>
		/// Constructor:  Creates a new object that uses the specified remote client for accessing the web server.
		/// </summary>
		/// <param name="client">The remote client object that is being used to access the web server - see XmlLicenseService.</param>
		public UpdateCheck(XmlLicenseService client)
			: base("XmlLicenseService","UpdateCheckS", client, null)
		{
			// Strings start as "" rather than null, so the getters return empty text before any
			// request or response has run.
			mUserPassword = "";
			mProductName = "";
			// The request check rejects an empty language code, so "en" is set here to let a
			// request pass that check without it being set explicitly.
			mLanguageCode = "en";	// default to english
			mCurrentVersion = "";
			mLicenseStatus = SOLOServerLicenseStatus.Unknown;
			mReplacedByProductID = 0;
			mLicenseUpdateMessage = "";
			mInformationUrl = "";
			mLatestVersion = "";
			// DateTime.MinValue stands for "no release date received" until a response supplies
			// ReleaseDate.
			mLatestVersionDate = DateTime.MinValue;
			mShortMessage = "";

			// this class does not support encryption - do not allow use
			base.UseEncryption = false;
			base.UseDigitalSignature = false;
		}

		/// <summary>
		/// This method provides generation of the request elements in their plan-text, unencrypted XML format, 
		/// performing parameter validation and returning a plain text request XML, ready to be sent over network 
		/// to SOLO Server.
		/// </summary>
		/// <returns>
		/// A string with XML of the request container node and all sub-elements, all of the required data 
		/// plus a number of optional elements, all escaped and ready for transmission over the network.
		/// Returns an empty string ("") upon error.  Check the <see cref="WebServiceCall.LastError"/> property for error details.
		/// </returns>
		public override string GeneratePlainTextRequest()
		{
			// Note that UserName is not defined or used
			XmlDocument xmlDoc = null;

			// At least one of LicenseID or ProductID must be positive, and the product update
			// name, language code and current version must all be non-empty. Otherwise no XML is
			// built, error 9001 is recorded and "" is returned.
			if ((LicenseID < 1 && ProductID < 1) || string.IsNullOrEmpty(ProductUpdateName) || string.IsNullOrEmpty(LanguageCode) || string.IsNullOrEmpty(CurrentVersion))
			{
				LastError = new LicenseError(9001);
				return "";
			}
			
			xmlDoc = XmlHelper.CreateDocument( "LicenseUpdateCheck" );
			// LicenseID and ProductID are only sent when positive, so a zero or negative value
			// leaves the element out of the request instead of sending it.
			if ( LicenseID > 0 )
			{ XmlHelper.AddNewElement( ref xmlDoc, "LicenseID", LicenseID ); }
			if ( !string.IsNullOrEmpty( Password ) )
			{ XmlHelper.AddNewElement( ref xmlDoc, "Password", Password ); }

			if ( ProductID > 0 ) { XmlHelper.AddNewElement( ref xmlDoc, "ProductID", ProductID ); }
			XmlHelper.AddNewElement( ref xmlDoc, "ProductName", ProductUpdateName );

			XmlHelper.AddNewElement( ref xmlDoc, "LanguageCode", LanguageCode );
			// bool.ToString() writes "True" or "False", so the element text is capitalised.
			XmlHelper.AddNewElement( ref xmlDoc, "VerifyDaysToDL", VerifyLicenseExpirationDate.ToString( ) );
			XmlHelper.AddNewElement( ref xmlDoc, "Version", CurrentVersion );

			// OuterXml is the serialized document, with text already escaped by the XML writer, so
			// no extra escaping is needed before sending.
			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// Processes the web services response: perform all formatting and necessary calculations, based on the type of the request,
		/// and update all of the response properties with the web server response data from the XML 
		/// this method receives in UpdateCheckResponse string.  Check <see cref="WebServiceCall.LastError"/> property for error code if method returned false.
		/// </summary>
		/// <param name="response">A reference to the response XML node containing the web server response data, expected to be in "UpdateCheckResponse" sub-element.</param>
		/// <returns>Returns true if the response was successfully processed, false otherwise.</returns>
		/// <remarks>
		/// If this method fails, the object's <see cref="WebServiceCall.LastError"/> property indicates the cause.
		/// </remarks>
		public override bool ProcessResponse(ref XmlNode response)
		{
			string actionToTake = "";
			string status = "";
			string downloadUrl = "";
			int resultCode = 0;
			XmlDocument xmlDoc;


			// A response that fails the format check returns false before any property is touched,
			// so the result properties keep their earlier values.
			if (!ValidateWebServiceResponseFormat(response))
			{ return false; }

			xmlDoc = new XmlDocument();
			// With no resolver, external entities and DTDs referenced from the server reply are
			// not fetched while the copy is loaded.
			xmlDoc.XmlResolver = null;
			// The node is reloaded into its own document, so WebServiceResponse does not keep a
			// reference to the caller's document.
			xmlDoc.LoadXml(response.OuterXml);
			WebServiceResponse = xmlDoc.DocumentElement;

			// If the ResultCode element is absent, resultCode stays 0 and the reply is treated as
			// a success.
			resultCode = 0;
			XmlHelper.GetNodeValue( WebServiceResponse,"ResultCode",ref resultCode);
			ResultCode = resultCode;
			//Web Server Error
			if ( 0 != resultCode )
			{
				LastError = new LicenseError( 9102, resultCode, new Exception("Web Service Error Number : " + resultCode.ToString()));
				return false;
			}

			// get response values
			status = "";
			// Each local value is reset to "" before its read, so a missing element is parsed as
			// empty rather than as a value left over from an earlier step.
			XmlHelper.GetNodeValue( WebServiceResponse,"Status", ref status );
			mLicenseStatus = ParseSOLOServerStatus( status );

			actionToTake = "";
			XmlHelper.GetNodeValue( WebServiceResponse, "ActionToTake", ref actionToTake );
			mUpdateAction = ConvertUpdateAction( actionToTake );

			downloadUrl = "";
			XmlHelper.GetNodeValue( WebServiceResponse, "URLFile", ref downloadUrl );
			// The download URL object is rebuilt on every successful response, even when URLFile
			// is empty. In that case the server name is "" and the port is 0.
			mDownloadUrl = new UpdateCheckDownloadUrl( downloadUrl ); 

			// These fields are read straight into the backing members. If an element is missing,
			// the member keeps whatever value it held before, either its constructor default or
			// the value from an earlier response.
			XmlHelper.GetNodeValue( WebServiceResponse, "ReplacedBy", ref mReplacedByProductID );
			XmlHelper.GetNodeValue( WebServiceResponse, "LicenseUpdate", ref mLicenseUpdateMessage );
			XmlHelper.GetNodeValue( WebServiceResponse, "URLInfo", ref mInformationUrl );
			XmlHelper.GetNodeValue( WebServiceResponse, "LatestFreeVersion", ref mLatestVersion );
			XmlHelper.GetNodeValue( WebServiceResponse, "ReleaseDate", ref mLatestVersionDate );
			XmlHelper.GetNodeValue( WebServiceResponse, "ShortMessage", ref mShortMessage );

			return true;
		}

		/// <summary>
		/// Returns a UpdateCheck.UpdateAction based on the input string value.
		/// </summary>
		/// <param name="value">A token indicating the system activity to take.</param>
		/// <returns>None, DownloadFtp, DownloadHttp, Secure, GoToUrl, or DisplayMessage.</returns>
		private static UpdateAction ConvertUpdateAction(string value)
		{
			// Matching is case-insensitive and ignores surrounding spaces, so " dnhtp " maps to
			// DownloadHttp. A null value throws here, because Trim is called on it.
			switch (value.Trim().ToUpperInvariant())
			{
				case "DNHTP": return UpdateAction.DownloadHttp;
				case "NONE": return UpdateAction.None;
				case "SECURE": return UpdateAction.Secure;
				case "DNFTP": return UpdateAction.DownloadFtp;
				case "MSG": return UpdateAction.DisplayMessage;
				case "GOURL": return UpdateAction.GoToUrl;
			}
			// Any unrecognised token, including an empty one, is treated as None, so a new server
			// action never raises an error.
			return UpdateAction.None;
		}

		/// <summary>
		/// Always returns false.
		/// </summary>
		/// <remarks><para>
		/// This class does not support encryption - all web service call must be 
		/// unsecured - see <see cref="WebServiceCall.UseEncryption"/> for details.
		/// </para><para>
		/// This property is enabled to allow it to be shown in the DataBindings collection
		/// controls.
		/// </para></remarks>
		public override bool UseEncryption
		{
			// The getter always reports false whatever the base class holds, and the setter always
			// writes false, so assigning true has no effect.
			get { return false; }
			set { base.UseEncryption = false; }
		}

		/// <summary>
		/// Always returns false.
		/// </summary>
		/// <remarks><para>
		/// This class does not support digital signature use - 
		/// all server communication is performed via unsecured HTTP or HTTPS
		/// requests - see <see cref="WebServiceCall.UseDigitalSignature"/> for details.
		/// </para><para>
		/// This property is enabled to allow it to be shown in the DataBindings collection
		/// controls.
		/// </para></remarks>
		public override bool UseDigitalSignature
		{
			// The same rule as UseEncryption: signatures stay off whatever value is assigned.
			get { return false; }
			set { base.UseDigitalSignature = false; }
		}

		/// <summary>
		/// Gets or sets the LicenseID property, identifies currently installed license.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The LicenseID property indicates the currently license for this system.  
		/// This must correspond to  sample host lock point. Because the current license is being updated, it makes sense to
		/// assume that you know the current license.
		/// </para><para>
		/// Either this property or the <see cref="ProductID"/> property must be set.
		/// </para><para>Value range: From 0 to 2147483647 .</para>
		/// </remarks>
		///<summary>
		/// Local license ID 
		///</summary>
		public int LicenseID
		{
			get { return mLicenseID; }
			set { mLicenseID = value; }
		}

		/// <summary>
		/// Gets or sets the Password property, identifies this installation's user license.
		/// </summary>
		/// <remarks><para>
		/// The password (or email registered in the license Password field), which is used to validate the license that is being 
		/// updated (a client ID is validated in the same manner).  This property is optional and is
		/// only sent when it is set.
		/// </para></remarks>
		/// <seealso cref="LicenseID"/>
		///<summary>
		/// The license password/email.
		///</summary>
		public string Password
		{
			get { return mUserPassword; }
			set { mUserPassword = value; }
		}

		/// <summary>
		/// Gets or sets the ProductID property, unique product identifier
		/// of the product that is being updated.
		/// </summary>
		/// <remarks><para>
		/// The ProductID specifies the product(at the product level, not as separate plans) 
		/// for which you need to obtain the latest update information,
		/// such as latest version, free upgrade from last version, etc.  This property or <see cref="LicenseID"/> property must 
		/// be filled.
		/// </para></remarks>
		///<summary>
		/// Product ID
		///</summary>
		public int ProductID
		{
			get { return mProductID; }
			set { mProductID = value; }
		}

		/// <summary>
		/// Gets or sets the ProductUpdateName- a custom internal product identifier.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The ProductUpdateName property provides a way to link a license update
		/// request to a specific software product.  It can be thought of as a custom
		/// internal product identifier, which is specified as an optional
		/// parameter for a product at Key Generation time.  For example, a company
		/// might create a software application called "Framus" and register the 
		/// product with a different name for each different localization,
		/// with names like "Framus UK", "Framus DE", "Framus FR", etc.
		/// Although the ProductName would be unique, "Framus" could be used as
		/// the ProductUpdateName.  
		/// </para><para>
		/// This property must be filled.
		/// </para>
		/// </remarks>
		///<summary>
		/// Product name.
		///</summary>
		public string ProductUpdateName
		{
			get { return mProductName; }
			set { mProductName = value; }
		}

		/// <summary>
		/// Gets or sets the LanguageCode property. 
		/// </summary>
		/// <remarks>
		///	<para>
		/// The LanguageCode property is used to specify the language in which the product information
		/// should be returned.  Since this two-letter language code is included in the request
		/// parameters, it an be used in conjunction with the Response property to localize 
		/// software licensing where the messages may differ from product to
		/// product or country to country.  The value used for this parameter may
		/// be thought of as part, or even the semantic equivalent, of an HTTP
		/// Accept-Language header.
		/// </para><para>
		/// Value range: 
		/// </para><list type="bullet"><item>
		/// "en" = US English
		/// </item><item>
		/// "uk" = UK English (Optional)
		/// </item><item>
		/// "de" = German (Optional)
		/// </item><item>
		/// "fr" = French (Optional)
		/// </item><item>
		/// "es" = Spanish (Optional)
		/// </item><item>
		/// "pt" = Portugese (Optional)
		/// </item><item>
		/// "ja" = Japanese (Optional)
		/// </item><item>
		/// "zh" = Chinese (Optional)
		/// </item></list>
		/// This property must not be empty.
		/// </remarks>
		///<summary>
		/// Preferred language code (euscorekey.LanguageCode).
		///</summary>
		public string LanguageCode
		{
			get { return mLanguageCode; }
			set { mLanguageCode = value; }
		}

		/// <summary>
		/// Gets or sets the VerifyLicenseExpirationDate property.
		/// </summary>
		/// <remarks><para>
		/// Set this property to true to verify whether a user has a valid license for the 
		/// version for which they are requesting a license update.  This feature should be used if
		/// update expirations are being used in the product software.
		/// Otherwise, users will be able to attain update passwords which will allow
		/// them to access versions of the software for which they do not have a
		/// valid license - this is of course true no matter what the value of this property is - 
		/// this feature improves overall web server performance, but should not be used if
		/// there is no such time limitation on software updates.
		/// </para></remarks>
		///<summary>
		/// Verify whether the user has a license for the requested version.
		///</summary>
		public bool VerifyLicenseExpirationDate
		{
			get { return mVerifyLicenseExpirationDate; }
			set { mVerifyLicenseExpirationDate = value; }
		}

		/// <summary>
		/// Gets or sets the CurrentVersion property, current full version of the installed product.
		/// </summary>
		/// <remarks><para>
		/// The CurrentVersion property must be set to specify the
		/// client's version for which a license update is being requested.  The requirements of this property are similar to 
		/// those of <see cref="Register.Version"/>.  Please see the details at that location.
		/// </para></remarks>
		/// <seealso cref="Register.Version"/>
		///<summary>
		/// Current license version for registration.
		///</summary>
		public string CurrentVersion
		{
			get { return mCurrentVersion; }
			set { mCurrentVersion = value; }
		}

		/// <summary>
		/// Returns SOLOServerLicenseStatus.
		/// </summary>
		/// <remarks><para>
		/// The LicenseStatus property indicates the status of the client's license.
		/// See <see cref="WebServiceCall.SOLOServerLicenseStatus"/> for details.
		/// </para></remarks>
		///<summary>
		/// Status of the license.
		///</summary>
		public SOLOServerLicenseStatus LicenseStatus
		{  get { return mLicenseStatus; } }

		/// <summary>
		/// Gets the ReplacedBy property, new product ID of a product that has replaced the one you are checking.
		/// </summary>
		/// <remarks><para>
		/// The ReplacedByProductID property has a valid value when a product has been 
		/// replaced by another version or release.  When this happens, the ReplacedBy
		/// property is set to the product ID of the new version, and the new product ID
		/// can be used in conjunction with the UserPassword and ProductUpdateName
		/// properties to upgrade the user to the new product.  A typical use of this
		/// property might be to automatically display a window indicating that a new
		/// version of a product is available, and that they can upgrade their
		/// copy of the software by clicking on a button or link. Then, the ProductID
		/// and UserPassword properties would be used to upgrade them to the latest
		/// version of the software.
		/// </para></remarks>
		///<summary>
		/// Product ID of a product that has replaced the one you are checking.
		///</summary>
		public int ReplacedBy
		{
			get { return mReplacedByProductID; }
		}

		/// <summary>
		/// Gets the LicenseUpdate property, information about free upgrade price/expiry.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The message in the LicenseUpdate property indicates information about the free upgrades,
		/// for example, how long they can download for free, if any.  The message returned in the LicenserUpdate property may be generated dynamically, or
		/// returned in the LUpdate field of the product's record in the euproduct table, 
		/// depending on the product's settings.  The text may be returned in multiple
		/// languages, since the LanguageCode property (if set) will be taken into account,
		/// though this is not required and depends on the contents of the LUpdate field.  </para>
		/// <para>
		/// The LicenseUpdate message may indicate, for example, the price of an
		/// 'ala carte' upgrade, if available.  
		/// </para>
		/// </remarks>
		///<summary>
		/// Information about free upgrade price/expiry.
		///</summary>
		public string LicenseUpdate
		{ get { return mLicenseUpdateMessage; } }

		/// <summary>
		/// Returns ActionToTake value.
		/// </summary>
		/// <remarks><para>
		/// <para>
		/// The ActionToTake property indicates what the client should do to get the
		/// latest upgrade or check for updates.  The action to take may be Secure, GoToUrl, DisplayMessage,
		/// DownloadFtp, None, or DownloadHttp.  The client should use the value (along with
		/// the DownloadUrl property) to determine what code to call to perform the action. 
		/// </para>
		/// See <see cref="UpdateCheck.UpdateAction"/> for details.
		/// </para></remarks>
		///<summary>
		/// The action for the licensed system to perform.
		///</summary>
		public UpdateAction ActionToTake
		{ get { return mUpdateAction; } }

		/// <summary>
		/// Returns InformationUrl property.
		/// </summary>
		/// <remarks><para>
		/// The InformationUrl property indicates the URL of a page on the publishers website where 
		/// a user can find out about the products latest version. 
		/// </para></remarks>
		///<summary>
		/// A Url to find out about software latest version.
		///</summary>
		public string InformationUrl
		{ get { return mInformationUrl; } }

		/// <summary>
		/// Returns UpdateCheckDownloadUrl object.
		/// </summary>
		/// <remarks><para>
		/// The DownloadUrl property temporarily stores the DownloadUrl property
		/// returned within the UpdateCheck response.  This is a special class that
		/// is able to break down the DownloadUrl into its portions - Server, Port,
		/// FileName, UserName, and Password.  These properties can then be used with the UpdateCheckDownload object
		/// to download the latest version.
		/// </para></remarks>
		///<summary>
		/// URL to download latest version.
		///</summary>
		public UpdateCheckDownloadUrl DownloadUrl
		{ get { return mDownloadUrl; } }

		/// <summary>
		/// Returns Lates version property.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The LatestVersion indicates the latest version for which no additional
		/// cost is required.  More expensive upgrades may be offered to the user, but
		/// if they need only the latest free version, this property indicates what that
		/// is.  
		/// </para>
		/// <see cref="UpdateCheck.ReplacedBy"/> property applies!
		/// </remarks>
		///<summary>
		/// The licensed system next major version (of next product). Check 'ReplacedBy'!
		///</summary>
		public string LatestVersion
		{ get { return mLatestVersion; } }

		/// <summary>
		/// Returns ReleaseDate property.
		/// </summary>
		/// <remarks><para>
		/// The ReleaseDate property indicates the date on which the LatestVersion was released
		/// and is available to users.
		/// </para></remarks>
		///<summary>
		/// Date of the newest version of software.
		///</summary>
		public DateTime ReleaseDate
		{ get { return mLatestVersionDate; } }

		///<summary>
		/// Message about anything from the License.
		///</summary>
		public string ShortMessage
		{ get { return mShortMessage; } }

		/// <summary>
		/// Actions the licensed system should perform in response to an update check
		/// </summary>
		public enum UpdateAction
		{
			/// <summary>
			/// No action is necessary.
			/// </summary>
			None = 0,
			/// <summary>
			/// The licensed system should download an update file from the specified FTP location.
			/// </summary>
			DownloadFtp = 1,
			/// <summary>
			/// The licensed system should download an update file from the specified HTTP location.
			/// </summary>
			DownloadHttp = 2,
			/// <summary>
			/// Update or upgrade the software must be secured provided values in the UpdateReturnSecure XML element.
			/// </summary>
			Secure=3,
			/// <summary>
			/// The licensed system should go to the specified Internet URL using the system's default browser.
			/// </summary>
			GoToUrl=4,
			/// <summary>
			/// Show the message indicated in the LUpdate and/or InoUrl fields (in UpdateReturn XML element).
			/// </summary>
			DisplayMessage=5,
		}
	}

	/// <summary>
	/// This class maintains the information about an Update Check download URL.
	/// It includes information about the file name, including folder path, the remote server name, the remote
	/// access port, and any username/password required for download access.
	/// </summary>
	public class UpdateCheckDownloadUrl
	{
		private string mServerName;
		private int mPort;
		private string mPathOrFileName;
		private string mUserName;
		private string mPassword;

		/// <summary>
		/// Constructor:  Initializes all of the properties, based on the downloadUrl parameter.
		/// </summary>
		/// <param name="downloadUrl">
		/// Download URL from the Web Service response.
		/// </param>
		public UpdateCheckDownloadUrl(string downloadUrl)
		{
			mServerName = "";
			mPathOrFileName = "";
			mUserName = "";
			mPassword = "";

            // Undo the XML escaping of ampersands that may remain in the server text, so a query
            // string such as "a=1&amp;b=2" becomes "a=1&b=2" before the fields are split.
            downloadUrl = downloadUrl.Replace("&amp;","&");
            // A value with no '|' separator is taken whole as the server name; the port stays 0
            // and the path, user name and password stay empty.
            if (!downloadUrl.Contains("|"))
			{
				mServerName = downloadUrl;
				return;
			}

			// Fields are ordered server|port|path|user|password. A value with a leading '|' gives
			// an empty server name, and extra fields past the fifth are ignored.
			string[] partialAnswer = downloadUrl.Split('|');
			mServerName = partialAnswer[0];
			// A port that is missing, empty or not numeric leaves mPort at 0, which the scheme
			// check below then tries to replace.
			int.TryParse(partialAnswer[1], out mPort);
			if (mPort == 0)
			{
				if (mServerName.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				{ mPort = 80; }
				else if (mServerName.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{ mPort = 443; }
				else if (mServerName.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
				{ mPort = 21; }
			}

			// Split always yields at least two parts here because a '|' is present, so index 1
			// above is in range. Only the path, user name and password need their own length
			// checks.
			if (partialAnswer.Length >= 3)
			{ mPathOrFileName = partialAnswer[2]; }
			if (partialAnswer.Length >= 4)
			{ mUserName = partialAnswer[3]; }
			if (partialAnswer.Length >= 5)
			{ mPassword = partialAnswer[4]; }
		}

		/// <summary>
		/// The name of the server where the file is located.
		/// </summary>
		public string ServerName
		{  get { return mServerName; }  }

		/// <summary>
		/// The remote access port where the file is located.
		/// </summary>
		public int Port
		{  get { return mPort; }  }

		/// <summary>
		/// The path and file name to download on the server.
		/// </summary>
		public string PathOrFileName
		{  get { return mPathOrFileName; }  }

		/// <summary>
		/// The account username for access to the server, blank means anonymous user.
		/// </summary>
		public string UserName
		{  get { return mUserName; }  }

		/// <summary>
		/// The account password for access to the server.
		/// </summary>
		public string Password
		{  get { return mPassword; }  }
	}
}
