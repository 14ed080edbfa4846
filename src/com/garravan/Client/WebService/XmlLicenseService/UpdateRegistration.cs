using com.garravan.Client.Utils;
namespace com.garravan.Client.WebService.XmlLicenseService
{
    /// <summary>
    /// This class is intended to be used as a reference and a guide in creating a custom
    /// web service to be used with the XlmLicenseService web service client object.
    /// Please refer to Sample Project
    /// </summary>
    public class UpdateRegistration : Register
	{
		/// <summary>
		/// Constructor:  Creates a new object that uses the specified LicenseService client for accessing the web server.
		/// </summary>
		/// <param name="client">The web service client object that is being used to access the web server - see XmlLicenseService.</param>
		/// <remarks>
		/// Check this class sources for more details.
		/// </remarks>
		public UpdateRegistration(XmlLicenseService client)
			: base("XmlLicenseService","UpdateRegistrationS", client, (AuthorEncryptionKey)null)
		{
		}
	}
}
