/*
 * Builds a product license on the base ProductLicense and then turns the XML in
 * ProductOption.CustomData into a license type, expiration mode, category, release type and
 * watermark option. The constructor fixes the order of steps. It sets the alias path and aliases
 * first, then calls LoadFile. Alias validation runs only when aliases exist, and OnLicenseLoaded
 * runs last. The parsed license type is kept in a private field that the paired a() accessors read
 * and write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

internal class a0 : ProductLicense
{
	/// <summary>
	/// Written only through a(value), which OnLicenseLoaded calls after every parse, including the
	/// fallback after a failed one.
	/// </summary>
	private enumSILicenseType licenseType;

	internal a0(AuthorEncryptionKey encryptionKey, int productId, string licensePath, List<SystemIdentifierAlgorithm> algorithms, bool addAliases, string aliasPath, bool load)
		: base(encryptionKey, productId, licensePath, algorithms)
	{
		xVw1vhDQmfl6ZTHElN.Vt2Q1bq14j2idewDJI.TmXi0qO2K();
		if (!string.IsNullOrEmpty(aliasPath))
		{
			SetAliasPath(aliasPath);
		}
		// The alias source is called once for the null check and again for the loop.
		if (addAliases && global::s.f() != null)
		{
			foreach (LicenseAlias item in global::s.f())
			{
				AddAlias(item);
			}
		}
		if (load)
		{
			// Aliases must already be added at this point, because the validation below runs only
			// when base.Aliases is non-empty.
			LoadFile(GetLicenseFilePath());
			if (base.Aliases.Count > 0)
			{
				new LicenseAliasValidation(this).Validate();
			}
			// Runs only when load is true, so a license built without loading keeps licenseType at
			// its enum default.
			OnLicenseLoaded();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal enumSILicenseType a()
	{
		return this.licenseType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void a(enumSILicenseType value)
	{
		this.licenseType = value;
	}

	internal override void OnLicenseLoaded()
	{
		az settings;
		// Any exception while reading, such as malformed XML, throws away the partly filled
		// settings and uses a fresh az instead, so the five setters below always run.
		try
		{
			settings = new az();
			using (TextReader textReader = new StringReader(ProductOption.CustomData))
			using (XmlReader reader = XmlReader.Create(textReader))
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						continue;
					}
					// Element names and values are compared case-insensitively. A value that
					// matches no listed text leaves that setting as az was constructed:
					// SILicenseType "network" sets NETWORK, while "local" changes nothing.
					if (reader.Name.Equals("SILicenseType", StringComparison.OrdinalIgnoreCase))
					{
						if (reader.ReadString().Equals("NETWORK", StringComparison.OrdinalIgnoreCase))
						{
							settings.a = enumSILicenseType.NETWORK;
						}
					}
					else if (reader.Name.Equals("LicenseExpiryType", StringComparison.OrdinalIgnoreCase))
					{
						if (reader.ReadString().Equals("NotTimeLimited", StringComparison.OrdinalIgnoreCase))
						{
							settings.b = global::ab.b;
						}
					}
					else if (reader.Name.Equals("LicenseCategory", StringComparison.OrdinalIgnoreCase))
					{
						string category = reader.ReadString();
						if (category.Equals("Professional", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Professional;
						}
						else if (category.Equals("Educational", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Educational;
						}
						else if (category.Equals("Preview", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Preview;
						}
						else if (category.Equals("Workshop", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Workshop;
						}
						else if (category.Equals("Internal", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Internal;
						}
						else if (category.Equals("Beta", StringComparison.OrdinalIgnoreCase))
						{
							settings.c = enumSSLicenseCategory.Beta;
						}
					}
					else if (reader.Name.Equals("LicenseLevel", StringComparison.OrdinalIgnoreCase))
					{
						string level = reader.ReadString();
						if (level.Equals("OnePC", StringComparison.OrdinalIgnoreCase))
						{
							settings.d = global::ac.b;
						}
						else if (level.Equals("Floating", StringComparison.OrdinalIgnoreCase))
						{
							settings.d = global::ac.c;
						}
						else if (level.Equals("Enterprise", StringComparison.OrdinalIgnoreCase))
						{
							settings.d = global::ac.d;
						}
						else if (level.Equals("OnePC_NoBinding", StringComparison.OrdinalIgnoreCase))
						{
							settings.d = global::ac.e;
						}
					}
					else if (reader.Name.Equals("LicenseWatermarkOption", StringComparison.OrdinalIgnoreCase))
					{
						if (reader.ReadString().Equals("NotShowing", StringComparison.OrdinalIgnoreCase))
						{
							settings.e = enumSSLicenseWatermarkOption.NotShowing;
						}
					}
				}
			}
		}
		catch
		{
			settings = new az();
		}
		this.a(settings.a);
		SetExpirationMode(settings.b);
		SetLicenseCategory(settings.c);
		SetReleaseType(settings.d);
		SetWatermarkOption(settings.e);
	}
}
