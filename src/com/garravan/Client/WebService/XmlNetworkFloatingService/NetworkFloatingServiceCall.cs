/*
 * Builds the XML request body shared by the network floating session calls and keeps a copy of the
 * server's reply for certificate use. A caller sets the public properties, then
 * GeneratePlainTextRequest checks the fields the call type needs and writes a GetNetworkSession
 * document whose PrivateData element carries the client time plus type-specific fields. On missing
 * input or any exception while building, it records LicenseError 9001 in LastError and returns an
 * empty string instead of throwing. CertificateDocument and Certificate depend on ProcessResponse
 * having run first.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	using System;
	using com.garravan.Client.Licensing;
	using com.garravan.Client.Licensing.Network;
	using com.garravan.Client.Utils;
	using System.Xml;
	
	public abstract partial class NetworkFloatingServiceCall : WebServiceCall
	{
		public enum NetworkFloatingServiceCallType
		{
			OpenSession = 0,
			PollSession = 1,
			CloseSession = 2,
			CheckinSession = 3,
			CheckoutSession = 4
		}
		
		/// <summary>
		/// Decides both the required-field check and which elements go into PrivateData.
		/// </summary>
		private NetworkFloatingServiceCall.NetworkFloatingServiceCallType methodType;
		
		private int licenseId;
		
		private string licensePassword;
		
		private string networkSessionId;
		
		private string computerName;
		
		/// <summary>
		/// Written to the request only for CheckoutSession calls.
		/// </summary>
		private decimal m_requestedCheckoutDuration;
		
		private string certificatePath;
		
		private XmlDocument m_activationData;
		
		private XmlDocument certificateDocument;
		
		/// <summary>
		/// Among the call types only CheckinSession reads this flag; poll and checkout always send
		/// the path, open and close never do.
		/// </summary>
		private bool m_alwaysIncludeCertificatePath;
		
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
				return this.licensePassword;
			}
			set
			{
				this.licensePassword = value;
			}
		}
		
		public string SessionID
		{
			get
			{
				return this.networkSessionId;
			}
			set
			{
				this.networkSessionId = value;
			}
		}
		
		public string ComputerName
		{
			get
			{
				return this.computerName;
			}
			set
			{
				this.computerName = value;
			}
		}
		
		public decimal RequestedCheckoutDuration
		{
			get
			{
				return this.m_requestedCheckoutDuration;
			}
			set
			{
				this.m_requestedCheckoutDuration = value;
			}
		}
		
		public string CertificatePath
		{
			get
			{
				return this.certificatePath;
			}
			set
			{
				this.certificatePath = value;
			}
		}
		
		public XmlDocument ActivationData
		{
			get
			{
				return this.m_activationData;
			}
			set
			{
				this.m_activationData = value;
			}
		}
		
		public bool AlwaysIncludeCertificatePath
		{
			get
			{
				return this.m_alwaysIncludeCertificatePath;
			}
			set
			{
				this.m_alwaysIncludeCertificatePath = value;
			}
		}
		
		public XmlDocument CertificateDocument
		{
			get
			{
				return this.certificateDocument;
			}
		}
		
		public NetworkSessionCertificate Certificate
		{
			get
			{
				// A new certificate object is built on every read from the current
				// CertificateDocument.
				return new NetworkSessionCertificate(base.EncryptionKey, this.CertificateDocument, base.UseEncryption, true);
			}
		}
		
		public override string GeneratePlainTextRequest()
		{
			// OpenSession authenticates with license credentials; every other call type needs a
			// SessionID instead.
			if (this.methodType == NetworkFloatingServiceCall.NetworkFloatingServiceCallType.OpenSession)
			{
				// A LicenseID of 0 counts as unset, so ID 0 with any password fails here with
				// error 9001.
				if (this.LicenseID == 0 || string.IsNullOrEmpty(this.Password))
				{
					this.LastError = new LicenseError(9001);
					return "";
				}
			}
			else if (string.IsNullOrEmpty(this.SessionID))
			{
				this.LastError = new LicenseError(9001);
				return "";
			}
			try
			{
				XmlDocument xmlDocument;
				
				XmlElement xmlElement;
				xmlDocument = XmlHelper.CreateDocument("GetNetworkSession");
				XmlHelper.AddNewElement(ref xmlDocument, "RequestMethod", base.MethodName);
				XmlHelper.AddNewElement(ref xmlDocument, "EncryptionKeyID", base.EncryptionKey.EncryptionKeyID);
				xmlElement = xmlDocument.CreateElement("PrivateData");
				xmlDocument.DocumentElement.AppendChild(xmlElement);
				// Local time is converted to UTC and formatted with the sortable "s" pattern,
				// which carries no offset, so the Z suffix is appended to mark it as UTC.
				XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");
				if (this.methodType == NetworkFloatingServiceCall.NetworkFloatingServiceCallType.OpenSession)
				{
					XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "LicenseID", this.LicenseID);
					XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "Password", this.Password);
					if (!string.IsNullOrEmpty(this.ComputerName))
					{
						XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "ComputerName", this.ComputerName);
					}
				}
				else
				{
					XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "SessionID", this.SessionID);
					if (this.methodType == NetworkFloatingServiceCall.NetworkFloatingServiceCallType.CheckoutSession)
					{
						XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "RequestedCheckoutDuration", this.RequestedCheckoutDuration);
					}
					if (this.methodType == NetworkFloatingServiceCall.NetworkFloatingServiceCallType.PollSession || this.methodType == NetworkFloatingServiceCall.NetworkFloatingServiceCallType.CheckoutSession)
					{
						// Poll and checkout send the path without checking it for empty.
						XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "CertificatePath", this.certificatePath);
					}
					else if (this.methodType != NetworkFloatingServiceCall.NetworkFloatingServiceCallType.CloseSession && !string.IsNullOrEmpty(this.certificatePath) && this.AlwaysIncludeCertificatePath)
					{
						XmlHelper.AddNewElement(ref xmlDocument, ref xmlElement, "CertificatePath", this.certificatePath);
					}
				}
				if (this.ActivationData != null)
				{
					// Activation data, when set, is imported using the PrivateData element
					// reference, for any call type.
					XmlHelper.ImportDocument(ref xmlDocument, ref xmlElement, this.ActivationData);
				}
				return xmlDocument.InnerXml;
			}
			catch (Exception ex)
			{
				// Any failure while building becomes error 9001 carrying the exception, and
				// control falls through to the empty-string return.
				LastError = new LicenseError(9001, ex);
			}
			return "";
		}
		
		public override bool ProcessResponse(ref XmlNode response)
		{
			certificateDocument = new XmlDocument();
			// Clearing the resolver stops loading from fetching external DTDs or entities
			// referenced by the reply.
			certificateDocument.XmlResolver = null;
			// The copy is taken before base processing, so CertificateDocument is filled even when
			// base.ProcessResponse returns false.
			certificateDocument.LoadXml(response.OuterXml);
			return base.ProcessResponse(ref response);
		}
	}
}
