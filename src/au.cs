/*
 * Maps an authorization result onto an evaluated license type, returning a new, untouched object
 * when the result is null or not entitled.
 */
using System;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using Tenduke.Client.EntApi.Authz;

internal static class au
{
	internal static siEvaluatedLicenseType a(siResult source)
	{
		siEvaluatedLicenseType result = new siEvaluatedLicenseType();
		if (source == null)
		{
			return result;
		}
		if (!source.IsEntitled)
		{
			return result;
		}
		int? limit = source.NetworkSiteLimit?.MaxNetworkSites;
		// Only positive site limits apply, and they are capped at 50: 80 gives 50, 12 gives 12,
		// and 0 or null leaves MaxNetworkSites unset.
		if (limit.HasValue && limit.Value > 0)
		{
			result.MaxNetworkSites = Math.Min(limit.Value, 50);
		}
		// Program is checked before Edition, so a Trial program yields Trial even for an
		// Educational edition.
		if (source.Program == siProgram.Trial)
		{
			result.LicenseCategory = enumSSLicenseCategory.Trial;
		}
		else if (source.Program == siProgram.Beta)
		{
			result.LicenseCategory = enumSSLicenseCategory.Beta;
		}
		else if (source.Program == siProgram.Preview)
		{
			result.LicenseCategory = enumSSLicenseCategory.Preview;
		}
		else if (source.Edition == siEdition.Educational)
		{
			result.LicenseCategory = enumSSLicenseCategory.Educational;
		}
		else if (source.Edition == siEdition.Professional)
		{
			result.LicenseCategory = enumSSLicenseCategory.Professional;
		}
		bool watermarkFlag = (source.WatermarkPolicy & siWatermarkPolicy.Watermark) == siWatermarkPolicy.Watermark;
		// The Watermark flag maps to option value 0; its absence maps to 1.
		result.WatermarkOption = (enumSSLicenseWatermarkOption)(watermarkFlag ? 0 : 1);
		return result;
	}
}
