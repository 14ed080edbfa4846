/*
 * Ignores the given license and always returns siResult.Empty.
 */
using Tenduke.Client.EntApi.Authz;

internal static class av
{
	internal static siResult a(a0 license)
	{
		return siResult.Empty;
	}
}
