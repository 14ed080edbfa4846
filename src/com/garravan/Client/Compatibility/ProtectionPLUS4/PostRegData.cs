/*
 * Sends a license's registration details to a web form by HTTP POST and reports whether the server
 * accepted them. Callers set the properties first, then call CallWebForm. It checks the required
 * license ID and password and copies them and each non-empty contact field into the inherited
 * PostValues. It also encodes the three option flags as a 32-character bit string, then hands off
 * to the base class to send the request. The response is then parsed for a registration result
 * number, and any failure is reported through LastException or AutomationClientErrorCode with a
 * false return.
 */
using System;
using System.Xml;


namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
	public class PostRegData : AutomationClientWebFormCall
	{
		private int licenseID;
		private string password;
		private string companyName;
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
		
		private bool overwrite;
		private bool notifyProduct;
		private bool notifyPartners;

		/// <summary>
		/// Empty-string defaults make unset contact fields fail the IsNullOrEmpty checks, so they
		/// are not posted; licenseID starts at 0, which fails the ID check until it is set.
		/// </summary>
		public PostRegData( string url )
		: base( url, com.garravan.Client.WebService.WebFormCallHttpMethod.Post )
		{
			companyName = "";
			firstName = "";
			lastName = "";
			address1 = "";
			address2 = "";
			city = "";
			stateProvince = "";
			postalCode = "";
			country = "";
			phone = "";
			fax = "";
			email = "";
		}

		/// <summary>
		/// Returns false without sending when LicenseID is below 1 or Password is null or empty,
		/// recording the reason as an ArgumentException in LastException; returns true only when
		/// the server's result is 0.
		/// </summary>
		public override bool CallWebForm()
		{
			if( LicenseID < 1 )
			{
				LastException = new System.ArgumentException( "A valid License ID is required." );
				return false;
			}
			PostValues.Add( "LicenseID", XmlConvert.ToString( LicenseID ) );

			if( string.IsNullOrEmpty( Password ) )
			{
				LastException = new System.ArgumentException( "A valid password is required." );
				return false;
			}
			PostValues.Add( "Password", Password );

			// Optional fields are posted only when non-empty, so blank values never appear as keys
			// in the request.
			if( !string.IsNullOrEmpty( CompanyName ) )
				PostValues.Add( "CompanyName", CompanyName );
			if( !string.IsNullOrEmpty( FirstName ) )
				PostValues.Add( "FirstName", FirstName );
			if( !string.IsNullOrEmpty( LastName ) )
				PostValues.Add( "LastName", LastName );
			if( !string.IsNullOrEmpty( Address1 ) )
				PostValues.Add( "Address1", Address1 );
			if( !string.IsNullOrEmpty( Address2 ) )
				PostValues.Add( "Address2", Address2 );
			if( !string.IsNullOrEmpty( City ) )
				PostValues.Add( "City", City );
			if( !string.IsNullOrEmpty( StateProvince ) )
				PostValues.Add( "State", StateProvince );
			if( !string.IsNullOrEmpty( PostalCode ) )
				PostValues.Add( "PostalCode", PostalCode );
			if( !string.IsNullOrEmpty( Country ) )
				PostValues.Add( "Country", Country );
			if( !string.IsNullOrEmpty( Phone ) )
				PostValues.Add( "Phone", Phone );
			if( !string.IsNullOrEmpty( Fax ) )
				PostValues.Add( "Fax", Fax );
			if( !string.IsNullOrEmpty( Email ) )
				PostValues.Add( "Email", Email );

			// Builds the flags most significant bit first: the loop runs from bit 32 down to 1, so
			// bit 1 (Overwrite) is the last character, e.g. Overwrite and NotifyProduct true with
			// NotifyPartners false gives 29 zeros followed by "011".
			System.Text.StringBuilder flags = new System.Text.StringBuilder();
			for( int bit = 32; bit > 0; bit-- )
			{
				bool isSet;
				switch( bit )
				{
					case 3:
						isSet = NotifyPartners;
						break;
					case 2:
						isSet = NotifyProduct;
						break;
					case 1:
						isSet = Overwrite;
						break;
					default:
						isSet = false;
						break;
				}
				flags.Append( isSet ? "1" : "0" );
			}
			PostValues.Add( "flags", flags.ToString() );

			// A false from the base send is returned as is; the response is only parsed after a
			// successful send.
			if( !base.CallWebForm() )
				return false;

			int result;
			// A response without a parsable "Registration Result = " value sets error code 8,
			// while a parsed non-zero result becomes the error code itself.
			if( !TryParseValueFromResponse( "Registration Result = ", out result ) )
			{
				AutomationClientErrorCode = 8;
				return false;
			}

			if( result != 0 )
			{
				AutomationClientErrorCode = result;
				return false;
			}

			return true;
		}

		public int LicenseID
		{
			get { return licenseID; }
			set { licenseID = value; }
		}

		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		public string CompanyName
		{
			get { return companyName; }
			set { companyName = value; }
		}

		public string FirstName
		{
			get { return firstName; }
			set { firstName = value; }
		}

		public string LastName
		{
			get { return lastName; }
			set { lastName = value; }
		}

		public string Address1
		{
			get { return address1; }
			set { address1 = value; }
		}

		public string Address2
		{
			get { return address2; }
			set { address2 = value; }
		}

		public string City
		{
			get { return city; }
			set { city = value; }
		}

		/// <summary>
		/// Posted under the key "State" rather than its property name.
		/// </summary>
		public string StateProvince
		{
			get { return stateProvince; }
			set { stateProvince = value; }
		}

		public string PostalCode
		{
			get { return postalCode; }
			set { postalCode = value; }
		}

		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		public string Phone
		{
			get { return phone; }
			set { phone = value; }
		}

		public string Fax
		{
			get { return fax; }
			set { fax = value; }
		}

		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		/// <summary>
		/// Overwrite, NotifyProduct and NotifyPartners become flag bits 1, 2 and 3 in CallWebForm.
		/// </summary>
		public bool Overwrite
		{
			get { return overwrite; }
			set { overwrite = value; }
		}

		public bool NotifyProduct
		{
			get { return notifyProduct; }
			set { notifyProduct = value; }
		}

		public bool NotifyPartners
		{
			get { return notifyPartners; }
			set { notifyPartners = value; }
		}
	}
}
