using Tenduke.Client.EntApi.Authz;

internal static class aw
{
	internal static ar a(a1 license)
	{
		// The same value is returned whatever the license, including null.
		return ar.fga;
	}
}
