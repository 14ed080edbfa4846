using System;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using Tenduke.Client.EntApi.Authz;

internal static class au
{
	internal static at a(ar source)
	{
		// Every early return hands back this default object, so null or rejected sources still
		// yield usable settings.
		at result = new at();
		if (source == null)
		{
			return result;
		}
		if (!source.g())
		{
			return result;
		}
		// Only positive limits are applied, capped at 50: 80 becomes 50, and 0 or negative leaves
		// the default.
		int? limit = source.b()?.a();
		if (limit.HasValue && limit.Value > 0)
		{
			result.a(Math.Min(limit.Value, 50));
		}
		// The ao checks come before the an checks, so when both match, ao wins.
		if (source.e() == ao.c)
		{
			result.a(enumSSLicenseCategory.Trial);
		}
		else if (source.e() == ao.d)
		{
			result.a(enumSSLicenseCategory.Beta);
		}
		else if (source.e() == ao.e)
		{
			result.a(enumSSLicenseCategory.Preview);
		}
		else if (source.f() == an.c)
		{
			result.a(enumSSLicenseCategory.Educational);
		}
		else if (source.f() == an.b)
		{
			result.a(enumSSLicenseCategory.Professional);
		}
		// The flag present gives option value 0; absent gives 1.
		bool watermarkFlag = (source.c() & am.b) == am.b;
		result.a((enumSSLicenseWatermarkOption)(watermarkFlag ? 0 : 1));
		return result;
	}
}
