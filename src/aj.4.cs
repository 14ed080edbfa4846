/*
 * Requests authorization decisions for the owner's item codes and records the results, resuming
 * across one awaited API call. Field a holds progress: any value other than 0 builds and sends the
 * request, 0 resumes with the awaiter stored in fel, and -2 marks the task finished. Builder b
 * then completes or faults the returned task.
 */
using AlroVex.SI.Resources;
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
if (state != 0)
{
ResponseType responseType = ResponseType.JWT;
bool consume = true;
List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
parameters.Add(new KeyValuePair<string, string>("version", aj.ServiceUrl1));
// Offline consumption identifies the process by the instance GUID; any other method uses the
// session GUID.
parameters.Add(new KeyValuePair<string, string>("process", owner.LicenseRecord == enumFloatingConsumptionMethod.Offline ? aj.InstanceGuid : aj.SessionGuid));
if (owner.LicenseRecord == enumFloatingConsumptionMethod.Offline)
{
// Converts attemptCount days to milliseconds, for example 3 gives 3*24*60*60*1000 = 259200000.
long duration = owner.attemptCount * 24 * 60 * 60 * 1000L;
parameters.Add(new KeyValuePair<string, string>("consumeDuration", duration.ToString()));
}
if (!string.IsNullOrWhiteSpace(owner.textValue3))
{
parameters.Add(new KeyValuePair<string, string>("entitlementId", owner.textValue3));
}
if (!string.IsNullOrWhiteSpace(owner.textValue4))
{
parameters.Add(new KeyValuePair<string, string>("licenseId", owner.textValue4));
}
// Offline consumption caches the license; any other method checks it out.
ConsumptionMode mode = owner.LicenseRecord == enumFloatingConsumptionMethod.Offline ? ConsumptionMode.Cache : ConsumptionMode.Checkout;
awaiter = ((BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>)owner.LicenseState).AuthzApi.CheckOrConsumeAsync(owner.itemCodes, consume, responseType, mode, parameters).GetAwaiter();
if (!awaiter.IsCompleted)
{
// Saves the awaiter and registers this method as the continuation, so the next call resumes in the
// else branch below.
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
// This assumes the decisions come back in the same order and count as itemCodes. If fewer come back,
// indexing throws and the returned task faults.
for (int index = 0; index < owner.itemCodes.Count; index++)
{
ax entry = new ax(owner.itemCodes[index], decisions[index]);
owner.LicenseItems.Add(entry);
// A response that is not a JObject is passed on as null, because of the as cast.
owner.UpdateRefreshSchedule(decisions[index].ResponseObject as JObject);
}
try
{
// Once 10 or more entries exist, only the last 5 are kept; for example, 12 entries drops 7.
if (owner.LicenseItems.Count >= 10)
{
owner.LicenseItems.RemoveRange(0, owner.LicenseItems.Count - 5);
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
