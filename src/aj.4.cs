using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Tenduke.Client.DefaultBrowser.Config;
using Tenduke.Client.EntApi;
using Tenduke.Client.EntApi.Authz;
using Tenduke.Client.WinBase;

internal abstract partial class aj : IDisposable {
private partial struct py : IAsyncStateMachine
{
void IAsyncStateMachine.MoveNext()
{
int state = this.a;
aj owner = this.c;
try
{
TaskAwaiter<IList<AuthorizationDecision>> awaiter;
// Any state other than 0 is a first run, so the request is built and sent here. State 0 means the
// code is resuming after the await.
if (state != 0)
{
ResponseType responseType = ResponseType.JWT;
bool consume = true;
List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
parameters.Add(new KeyValuePair<string, string>("version", aj.faw));
parameters.Add(new KeyValuePair<string, string>("process", owner.av() == ad.b ? aj.a2() : aj.a3()));
if (owner.av() == ad.b)
{
// Converts the day count in bf to milliseconds; for example, 7 days gives 604800000.
long duration = owner.bf * 24 * 60 * 60 * 1000L;
parameters.Add(new KeyValuePair<string, string>("consumeDuration", duration.ToString()));
}
if (!string.IsNullOrWhiteSpace(owner.fbz))
{
parameters.Add(new KeyValuePair<string, string>("entitlementId", owner.fbz));
}
if (!string.IsNullOrWhiteSpace(owner.fca))
{
parameters.Add(new KeyValuePair<string, string>("licenseId", owner.fca));
}
ConsumptionMode mode = owner.av() == ad.b ? ConsumptionMode.Cache : ConsumptionMode.Checkout;
awaiter = ((BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>)owner.a1()).AuthzApi.CheckOrConsumeAsync(owner.fbw, consume, responseType, mode, parameters).GetAwaiter();
if (!awaiter.IsCompleted)
{
state = 0;
this.a = 0;
this.fel = awaiter;
this.b.AwaitUnsafeOnCompleted(ref awaiter, ref this);
return;
}
}
else
{
awaiter = this.fel;
this.fel = default(TaskAwaiter<IList<AuthorizationDecision>>);
state = -1;
this.a = -1;
}
IList<AuthorizationDecision> decisions = awaiter.GetResult();
// This assumes the decisions come back in the same order and count as fbw. If fewer come back,
// indexing throws and the returned task faults.
for (int index = 0; index < owner.fbw.Count; index++)
{
ax entry = new ax(owner.fbw[index], decisions[index]);
owner.az().Add(entry);
owner.a(decisions[index].ResponseObject as JObject);
}
// If trimming fails, the swallowed error leaves the recorded decisions in place and the call still
// completes.
try
{
// Once 10 or more records build up, only the newest 5 are kept. For example, 12 records means the
// first 7 are removed.
if (owner.az().Count >= 10)
{
owner.az().RemoveRange(0, owner.az().Count - 5);
}
}
catch
{
}
}
catch (Exception exception)
{
this.a = -2;
this.b.SetException(exception);
return;
}
this.a = -2;
this.b.SetResult();
}
[DebuggerHidden]
void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
{
this.b.SetStateMachine(stateMachine);
}
}
}
