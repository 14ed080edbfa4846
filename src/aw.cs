/*
 * Ignores the given license and always returns siResult.Empty.
 */
using Tenduke.Client.EntApi.Authz;

internal static class aw
{
	internal static siResult a(a1 license)
	{
		return siResult.Empty;
	}
}
