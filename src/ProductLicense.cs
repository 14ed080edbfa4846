/*
 * Manages a product licence file: it loads the licence from a path, builds a fresh expired or
 * time-limited licence when loading fails, and writes the result to the licence file and to any
 * registered alias copies. The getter and setter pairs hold the settings that the rest of the
 * class reads, and licenseFilePath is the single path used for every file read and write. After
 * each successful load or import, OnLicenseLoaded runs before the aliases and the file are
 * written. Validation checks the aliases first, then the hardware identifiers for licences at or
 * below b, then the product, and finally the clock and effective dates when the licence is time
 * limited.
 */
using com.garravan.Client.Licensing;
using AlroVex.Licensing;
using com.garravan.Client.Utils;

internal partial class ProductLicense : WritableLicense
{
	/// <summary>
	/// Error code given to LicenseError when ValidateSystemIdentifiers finds too few matching
	/// hardware groups.
	/// </summary>
	private const int IdentifierMismatchError = 9400;

	private ab expirationMode;

	private enumSSLicenseWatermarkOption watermarkOption;

	private enumSSLicenseCategory licenseCategory;

	private ac releaseType;

	private string licenseFilePath;

	private static LicenseServerSettings settings;

	internal ab GetExpirationMode()
	{
		return expirationMode;
	}

	internal void SetExpirationMode(ab value)
	{
		expirationMode = value;
	}

	internal enumSSLicenseWatermarkOption GetWatermarkOption()
	{
		return watermarkOption;
	}

	internal void SetWatermarkOption(enumSSLicenseWatermarkOption value)
	{
		watermarkOption = value;
	}

	internal enumSSLicenseCategory GetLicenseCategory()
	{
		return licenseCategory;
	}

	internal void SetLicenseCategory(enumSSLicenseCategory value)
	{
		licenseCategory = value;
	}

	internal ac GetReleaseType()
	{
		return releaseType;
	}

	internal void SetReleaseType(ac value)
	{
		releaseType = value;
	}

	internal string GetLicenseFilePath()
	{
		return licenseFilePath;
	}

	internal void SetLicenseFilePath(string value)
	{
		licenseFilePath = value;
	}

	internal bool IsPreRelease()
	{
		// Depends on the declaration order of ac, so that every value up to b (a licence bound
		// to one PC) counts as pre-release.
		if (GetReleaseType() <= global::ac.b)
		{
			return true;
		}
		return false;
	}

	internal bool IsTimeLimited()
	{
		// A licence has an end date only when its expiration mode equals ab.a; every other mode
		// skips the date checks in ValidateLicense.
		return GetExpirationMode() == global::ab.a;
	}

	internal System.DateTime GetExpirationDateUtc()
	{
		// Gives the end date's calendar day in UTC, or default(DateTime) when the licence is not
		// time limited.
		if (IsTimeLimited())
		{
			switch (EffectiveEndDate.Kind)
			{
			case System.DateTimeKind.Utc:
				return EffectiveEndDate.Date;
			case System.DateTimeKind.Local:
				return EffectiveEndDate.ToUniversalTime().Date;
			case System.DateTimeKind.Unspecified:
				// An unspecified Kind is taken to already be UTC, so the ticks are kept and not
				// shifted.
				return new System.DateTime(EffectiveEndDate.Ticks, System.DateTimeKind.Utc).Date;
			}
		}
		return default(System.DateTime);
	}

	internal bool IsTrial()
	{
		return GetLicenseCategory() == enumSSLicenseCategory.Trial;
	}

	internal virtual System.DateTime CalculateEndDate(int days, bool addRemainingDays)
	{
		// Unused days carry over only when days are being granted. Example: days 30 and an end
		// date 10 days ahead give today + 40. Casting TotalDays to int truncates, so 9.5 days left
		// count as 9.
		if (addRemainingDays && days > 0)
		{
			int remainingDays = (int)(EffectiveEndDate - System.DateTime.UtcNow.Date).TotalDays;
			if (remainingDays > 0)
			{
				days += remainingDays;
			}
		}
		return System.DateTime.UtcNow.Date.AddDays(days);
	}

	/// <summary>
	/// Wipes the installation identity so that a freshly built licence is not tied to an earlier
	/// activation.
	/// </summary>
	internal virtual void ClearInstallationData()
	{
		LicenseID = 0;
		TriggerCodeFixedValue = 0;
		InstallationID = "";
		InstallationName = "";
		ProductOption.CustomData = "";
	}

	internal virtual bool WriteExpiredLicense()
	{
		// Passing -1 days gives start and end dates of yesterday, so the new licence is already
		// expired.
		return WriteNewLicense(-1, false, false);
	}

	internal virtual bool WriteNewLicense(int days, bool restoreFromAlias, bool addRemainingDays)
	{
		if (restoreFromAlias)
		{
			CheckAliases(out var _, out var _);
			LicenseAlias mostCurrentAlias = LicenseAlias.GetMostCurrentAlias(base.Aliases);
			// A LastUpdated of MinValue means no alias was usable, so a fresh licence is built
			// instead.
			if (mostCurrentAlias.LastUpdated != System.DateTime.MinValue)
			{
				WriteAliasToLicenseFile(mostCurrentAlias, GetLicenseFilePath());
				Load(mostCurrentAlias.Contents);
				OnLicenseLoaded();
				// Writes the restored contents back so that every alias agrees with the restored
				// licence file.
				WriteAliases(out var _, out var _);
				return true;
			}
		}
		Product.ProductID = ThisProductID;
		ClearInstallationData();
		OnLicenseLoaded();
		// For zero or negative days, the start date moves back by that many days, to match the end
		// date from CalculateEndDate.
		if (days > 0)
		{
			EffectiveStartDate = System.DateTime.UtcNow.Date;
		}
		else
		{
			EffectiveStartDate = System.DateTime.UtcNow.Date.AddDays(days);
		}
		EffectiveEndDate = CalculateEndDate(days, addRemainingDays);
		if (base.Aliases.Count > 0)
		{
			WriteAliases(out var _, out var writtenCount);
			// If aliases exist but none was written, this returns before the licence file is
			// touched.
			if (writtenCount < 1)
			{
				return false;
			}
		}
		return WriteLicenseFile(GetLicenseFilePath());
	}

	internal virtual bool LoadFromPath(string path)
	{
		SetLicenseFilePath(path);
		return LoadOrCreate();
	}

	internal virtual bool LoadOrCreate()
	{
		if (LoadFile(GetLicenseFilePath()))
		{
			OnLicenseLoaded();
			return true;
		}
		// When the file cannot be loaded, an expired licence is written and then read back, so the
		// caller always gets a licence that went through LoadFile.
		if (!WriteExpiredLicense())
		{
			return false;
		}
		if (!LoadFile(GetLicenseFilePath()))
		{
			return false;
		}
		OnLicenseLoaded();
		return true;
	}

	internal virtual void OnLicenseLoaded()
	{
	}

	internal virtual bool ResetLicense()
	{
		return WriteExpiredLicense();
	}

	internal virtual bool SaveLicense()
	{
		// A licence at or below b whose hardware no longer matches is refused before anything is
		// written.
		if (IsPreRelease() && !ValidateSystemIdentifiers())
		{
			return false;
		}
		// Unlike WriteNewLicense, the number of aliases written is ignored here.
		if (base.Aliases.Count > 0)
		{
			WriteAliases(out var _, out var _);
		}
		return WriteLicenseFile(GetLicenseFilePath());
	}

	internal virtual bool ImportLicense(string licenseContent, bool writeAllAliases)
	{
		if (!Load(licenseContent))
		{
			return false;
		}
		OnLicenseLoaded();
		WriteAliases(out var aliasCount, out var writtenCount, writeAllAliases);
		// The import fails unless every alias that was attempted was written, but the licence is
		// already loaded in memory by then.
		if (writtenCount != aliasCount)
		{
			return false;
		}
		return WriteLicenseFile(GetLicenseFilePath());
	}

	internal virtual bool ValidateLicense()
	{
		if (base.Aliases.Count > 0)
		{
			LicenseAliasValidation licenseAliasValidation = new LicenseAliasValidation(this);
			if (!licenseAliasValidation.Validate())
			{
				LastError = licenseAliasValidation.LastError;
				return false;
			}
		}
		// Hardware identifiers are checked only for licences at or below b (bound to one PC).
		if (IsPreRelease() && !ValidateSystemIdentifiers())
		{
			return false;
		}
		// The checks run in list order and stop at the first failure, whose LastError is kept.
		System.Collections.Generic.List<SystemValidation> list = new System.Collections.Generic.List<SystemValidation>();
		list.Add(new LicenseProductValidation(this, ThisProductID));
		if (IsTimeLimited())
		{
			list.Add(new SystemClockValidation());
			list.Add(new LicenseEffectiveDateValidation(this));
		}
		foreach (SystemValidation item in list)
		{
			if (!item.Validate())
			{
				LastError = item.LastError;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Counts authorized identifiers and their matches per type, folds them into up to four groups
	/// (NIC, disk, BIOS, processor), and allows a few groups to mismatch. Types not listed in the
	/// switch are ignored.
	/// </summary>
	private bool ValidateSystemIdentifiers()
	{
		int nicCount = 0;
		int nicMatches = 0;
		int diskCount = 0;
		int diskMatches = 0;
		int biosCount = 0;
		int biosMatches = 0;
		int processorNameCount = 0;
		int processorNameMatches = 0;
		int processorVendorCount = 0;
		int processorVendorMatches = 0;
		int processorVersionCount = 0;
		int processorVersionMatches = 0;
		foreach (SystemIdentifier authorized in base.AuthorizedIdentifiers)
		{
			SystemIdentifier match = null;
			foreach (SystemIdentifier current in base.CurrentIdentifiers)
			{
				if (current == authorized)
				{
					match = current;
					break;
				}
			}
			switch (authorized.Type)
			{
			case "NicIdentifier":
				nicCount++;
				if (match != null)
				{
					nicMatches++;
				}
				break;
			case "HardDiskVolumeSerialIdentifier":
				diskCount++;
				if (match != null)
				{
					diskMatches++;
				}
				break;
			case "BiosUuidIdentifier":
				biosCount++;
				if (match != null)
				{
					biosMatches++;
				}
				break;
			case "ProcessorNameIdentifier":
				processorNameCount++;
				if (match != null)
				{
					processorNameMatches++;
				}
				break;
			case "ProcessorVendorIdentifier":
				processorVendorCount++;
				if (match != null)
				{
					processorVendorMatches++;
				}
				break;
			case "ProcessorVersionIdentifier":
				processorVersionCount++;
				if (match != null)
				{
					processorVersionMatches++;
				}
				break;
			}
		}
		int identifierCount = 0;
		bool processorAuthorized = false;
		if (nicCount > 0)
		{
			identifierCount++;
		}
		if (diskCount > 0)
		{
			identifierCount++;
		}
		if (biosCount > 0)
		{
			identifierCount++;
		}
		// The three processor types form one group, which matches only if every authorized
		// processor type has at least one match.
		if (processorNameCount > 0 || processorVendorCount > 0 || processorVersionCount > 0)
		{
			identifierCount++;
			processorAuthorized = true;
		}
		int matchCount = 0;
		if (nicMatches > 0)
		{
			matchCount++;
		}
		if (diskMatches > 0)
		{
			matchCount++;
		}
		if (biosMatches > 0)
		{
			matchCount++;
		}
		bool processorMatched = processorAuthorized;
		if (processorMatched && processorNameCount > 0 && processorNameMatches < 1)
		{
			processorMatched = false;
		}
		if (processorMatched && processorVendorCount > 0 && processorVendorMatches < 1)
		{
			processorMatched = false;
		}
		if (processorMatched && processorVersionCount > 0 && processorVersionMatches < 1)
		{
			processorMatched = false;
		}
		if (processorMatched)
		{
			matchCount++;
		}
		bool valid;
		// With four groups, two may mismatch; with two or three groups, one may mismatch. Example:
		// NIC, disk and BIOS authorized but only BIOS matching gives 3 - 1 = 2 and fails.
		if (identifierCount > 3)
		{
			valid = identifierCount - matchCount <= 2;
		}
		else if (identifierCount > 1)
		{
			valid = identifierCount - matchCount <= 1;
		}
		else
		{
			// With a single group it must match, and with no authorized identifiers the check
			// fails.
			valid = identifierCount > 0 && identifierCount == matchCount;
		}
		if (!valid)
		{
			LastError = new LicenseError(IdentifierMismatchError);
			return false;
		}
		return true;
	}

	internal virtual void SaveChanges()
	{
		SaveLicense();
	}

	internal bool ActivateOnline(int licenseId, string password, System.Net.WebProxy proxy = null)
	{
		// Filled by ActivateInstallationLicenseFile with the licence text returned by the service.
		string licenseContent = "";
		com.garravan.Client.WebService.XmlActivationService.XmlActivationService service = new com.garravan.Client.WebService.XmlActivationService.XmlActivationService();
		service.Url = LicenseServerSettings.ActivationServiceUrl;
		if (proxy != null)
		{
			service.Proxy = proxy;
		}
		// Failures return false and leave the error in LastError, whereas ActivateManually throws.
		if (!ActivateInstallationLicenseFile(licenseId, password, service, ref licenseContent))
		{
			return false;
		}
		if (!Load(licenseContent))
		{
			return false;
		}
		OnLicenseLoaded();
		WriteAliases(out var _, out var _);
		return WriteLicenseFile(GetLicenseFilePath());
	}

	internal bool DeactivateOnline(System.Net.WebProxy proxy = null)
	{
		com.garravan.Client.WebService.XmlActivationService.XmlActivationService service = new com.garravan.Client.WebService.XmlActivationService.XmlActivationService();
		service.Url = LicenseServerSettings.ActivationServiceUrl;
		if (proxy != null)
		{
			service.Proxy = proxy;
		}
		if (!DeactivateInstallation(service))
		{
			return false;
		}
		// After the server deactivates the installation, the local licence is rewritten as
		// expired.
		return ResetLicense();
	}

	internal bool ActivateManually(string activationResponse)
	{
		string licenseContent = "";
		if (!ProcessActivateInstallationLicenseFileResponse(activationResponse, ref licenseContent))
		{
			// Throws the stored exception when there is one, and otherwise wraps the error string.
			throw LastError.ErrorException ?? new System.Exception(LastError.ErrorString);
		}
		if (!Load(licenseContent))
		{
			throw LastError.ErrorException ?? new System.Exception(LastError.ErrorString);
		}
		OnLicenseLoaded();
		WriteAliases(out var _, out var _);
		if (!WriteLicenseFile(GetLicenseFilePath()))
		{
			throw LastError.ErrorException ?? new System.Exception(LastError.ErrorString);
		}
		// Runs only after the licence file has been written, so a failed write leaves the session
		// code as it was.
		ResetSessionCode();
		return true;
	}

	internal ProductLicense(AuthorEncryptionKey encryptionKey, int productId, string licensePath, System.Collections.Generic.List<SystemIdentifierAlgorithm> algorithms)
		: base(encryptionKey, true, true, productId, string.Empty, algorithms)
	{
		SetLicenseFilePath(licensePath);
	}

	/// <summary>
	/// Keeps a copy of the licence at this path, a file-system alias that is written with the
	/// licence and checked against it.
	/// </summary>
	internal void SetAliasPath(string path)
	{
		LicenseAliasesFile = path;
		AddAlias(new LicenseFileSystemAlias(path, GetEncryptionKey(), true));
	}

	/// <summary>
	/// The file-system alias copy of the licence set by SetAliasPath, or null when there is none.
	/// </summary>
	internal string LicenseAliasesFile { get; private set; }

	static ProductLicense()
	{
		settings = new LicenseServerSettings();
	}
}
