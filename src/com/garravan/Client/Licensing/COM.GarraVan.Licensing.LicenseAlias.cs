/*
 * Checks a stored license alias string. It must parse as XML and then pass decryption and
 * verification through XmlRsaDecryption with the key given at construction. Its LastUpdated stamp
 * must then be present and not in the future. Failures are recorded in m_lastError and reported as
 * false rather than thrown. The constructor can leave an error from the key, and three error
 * numbers already held stop CheckAlias(string) before any parsing. Subclasses supply the
 * location-specific CheckAlias, DeleteAlias and WriteAlias, and GetMostCurrentAlias picks the
 * entry with the newest LastUpdated.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
	public abstract class LicenseAlias
	{
		public enum LocationType
		{
			Unknown,
			FileSystem,
			WindowsRegistry
		}

		private string location = "";

		private LocationType type;

		private AuthorEncryptionKey encryptionKey;

		private bool useEncryption = true;

		private DateTime lastUpdated = DateTime.MinValue;

		private string contents;

		protected LicenseError m_lastError;

		public string Location => location;

		public LocationType Type => type;

		public LicenseError LastError => m_lastError;

		public DateTime LastUpdated => lastUpdated;

		public string Contents => contents;

		/// <summary>
		/// Contents is set before any check, so it holds the last input even when validation fails;
		/// success does not reset m_lastError.
		/// </summary>
		protected virtual bool CheckAlias(string @alias)
		{
			XmlDocument xmlDocument = null;
			XmlRsaDecryption decryption;
			contents = @alias;
			if (9003 == m_lastError.ErrorNumber)
			{
				return false;
			}
			if (9002 == m_lastError.ErrorNumber)
			{
				return false;
			}
			if (9020 == m_lastError.ErrorNumber)
			{
				return false;
			}
			try
			{
				xmlDocument = new XmlDocument();
				// With no resolver, loading does not fetch external resources; this parse only
				// proves well-formedness, and its result is replaced by the decryption output.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(@alias);
			}
			catch (Exception ex)
			{
				m_lastError = new LicenseError(9001, ex);
				return false;
			}
			try
			{
				decryption = new XmlRsaDecryption(encryptionKey, @alias);
				if (!useEncryption)
				{
					decryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;
				}
				decryption.VerifyWithBothKeys = true;
				if (!decryption.Process())
				{
					// A failure gets error 9226 instead of the decryptor's own error only when all
					// three hold: the key envelope is not Version2, older envelopes are not
					// allowed, and the input contains the PrivateSection1 id.
					if (decryption.EncryptionKey.Envelope.GetKeyVersion() != AuthorEncryptionKeyVersion.Version2
						&& decryption.EnvelopeUpgradeBehavior != EnvelopeUpgradeBehaviorOptions.AllowOlder
						&& decryption.InputDocument.OuterXml.Contains("Id=\"PrivateSection1\""))
					{
						m_lastError = new LicenseError(9226);
					}
					else
					{
						m_lastError = decryption.LastError;
					}
					return false;
				}
				xmlDocument = decryption.OutputDocument;
			}
			catch (Exception ex)
			{
				m_lastError = new LicenseError(9004, ex);
				return false;
			}
			// A missing or unparsable node leaves MinValue, which the next check rejects; the
			// helper strips "Z", and the comparison with UtcNow uses raw ticks, so the stamp is
			// read as UTC.
			XmlHelper.GetNodeValue(xmlDocument, "descendant::GarraVan/PrivateData/License/LastUpdated", ref lastUpdated);
			if (lastUpdated == DateTime.MinValue)
			{
				m_lastError = new LicenseError(9204, new Exception("Alias validation could not be completed."));
				return false;
			}
			if (lastUpdated > DateTime.UtcNow)
			{
				m_lastError = new LicenseError(9205, new Exception("Alias validation failed."));
				return false;
			}
			return true;
		}

		/// <summary>
		/// An empty list throws on index 0; the strict comparison keeps the earlier entry on ties,
		/// so the first of several equal stamps wins.
		/// </summary>
		public static LicenseAlias GetMostCurrentAlias(List<LicenseAlias> aliases)
		{
			LicenseAlias licenseAlias = aliases[0];
			foreach (LicenseAlias current in aliases)
			{
				if (current.LastUpdated > licenseAlias.LastUpdated)
				{
					licenseAlias = current;
				}
			}
			return licenseAlias;
		}

		public LicenseAlias(string location, LocationType type, AuthorEncryptionKey encryptionKey, bool useEncryption)
		{
			this.location = "";
			this.useEncryption = true;
			lastUpdated = DateTime.MinValue;
			m_lastError = new LicenseError(0);
			this.location = location;
			this.type = type;
			this.useEncryption = useEncryption;
			// For any key error other than 0 or 9019, the error is copied and the key is not
			// stored, so encryptionKey stays null.
			if (encryptionKey.LastError.ErrorNumber != 0 && encryptionKey.LastError.ErrorNumber != 9019)
			{
				m_lastError = encryptionKey.LastError;
				return;
			}
			this.encryptionKey = encryptionKey;
		}

		public abstract bool CheckAlias();

		public abstract bool DeleteAlias();

		public abstract bool WriteAlias(string license);
	}
}
