/*
 * Holds one named item's grant status, taken from an authorization decision, together with the
 * decision itself.
 */
using Tenduke.Client.EntApi.Authz;

internal class ax
{
	private string name;

	private bool granted;

	private AuthorizationDecision decision;

	[System.Runtime.CompilerServices.SpecialName]
	internal string c()
	{
		return this.name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void a(string value)
	{
		this.name = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool b()
	{
		return this.granted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void a(bool value)
	{
		this.granted = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AuthorizationDecision a()
	{
		return this.decision;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void a(AuthorizationDecision value)
	{
		this.decision = value;
	}

	internal ax(string itemName, AuthorizationDecision authorizationDecision)
	{
		xVw1vhDQmfl6ZTHElN.Vt2Q1bq14j2idewDJI.TmXi0qO2K();
		this.a(itemName);
		// The decision is indexed by item name. A null entry counts as not granted, and a non-null
		// entry is cast to bool, so true grants and false denies.
		object obj = authorizationDecision[itemName];
		this.a(obj != null && (bool)obj);
		this.a(authorizationDecision);
	}
}
