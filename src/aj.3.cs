/*
 * Holds three helper classes nested in aj for licence handling. oz runs a loop over its aj
 * instance fdo: it waits, compares af() with the current UTC time, attempts an authorization with
 * retry unless in offline mode, and raises LicenseNotice or LicenseRefreshed. Its c(Task) overload
 * reports a faulted loop task through LicenseNotice. pa tests a JSON token's "__objType" against a
 * stored string. pb releases the licence named by fdr through the authorization API of fdo's
 * LicenseState.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Resources;
using Tenduke.Client;
using Tenduke.Client.EntApi;
using Tenduke.Client.EntApi.Authz;
using Tenduke.Client.UserInfo;
using Tenduke.Client.WinBase;
using Tenduke.Client.DefaultBrowser.Config;

internal abstract partial class aj : IDisposable
{
	/// <summary>
	/// Runs the renewal loop. The offline mode (ad.b) uses the fixed check count aj.ConnectionParameter6 instead of
	/// fdo.counter1 and never renews online.
	/// </summary>
	private sealed class oz
	{
		public aj fdo;

		public CancellationToken b;

		internal async Task c()
		{
			int maxChecks = fdo.LicenseRecord == enumFloatingConsumptionMethod.Offline ? aj.ConnectionParameter6 : fdo.counter1;
			bool expired = false;
			while (!b.IsCancellationRequested && !expired)
			{
				int checks = 0;
				// Each inner pass waits aj.ConnectionParameter1 per check, so a renewal is attempted only after
				// maxChecks delays with no expiry.
				while (checks < maxChecks && !(b.IsCancellationRequested | expired))
				{
					// Cancellation during the delay throws, which ends the task as canceled rather
					// than faulted, so c(Task) ignores it.
					await Task.Delay(aj.ConnectionParameter1, b);
					expired = fdo.AppIsClosing;
					if (fdo.af() < DateTime.UtcNow)
					{
						// When af() is already past, b(false) is called and the inner loop ends
						// early, but the renewal step below still runs unless cancelled or
						// closing.
						fdo.b(false);
						break;
					}
					checks++;
				}
				if (b.IsCancellationRequested || expired)
				{
					break;
				}
				if (fdo.LicenseRecord != enumFloatingConsumptionMethod.Offline)
				{
					bool renewed = await fdo.AuthorizeWithRetryAsync(b);
					fdo.b(renewed);
				}
				// A failed renewal or an expired offline licence raises LicenseNotice once and stops the
				// loop.
				if (!fdo.ai())
				{
					// The handler is copied to a local first, so a concurrent unsubscribe cannot
					// null it between the check and the call.
					EventHandler<ay> eventHandler = fdo.LicenseNotice;
					if (eventHandler != null)
					{
						aj sender = fdo;
						ay ay = new ay();
						ay.a(SIResourceManager.GetStringResource(fdo.LicenseRecord == enumFloatingConsumptionMethod.Offline ? "stringLicensingFloatingOfflineLicExpired" : "stringLicensingFloatingSessionExpired"));
						eventHandler(sender, ay);
					}
					break;
				}
				EventHandler eventHandler2 = fdo.LicenseRefreshed;
				if (eventHandler2 != null)
				{
					eventHandler2(fdo, new EventArgs());
				}
			}
		}

		internal void c(Task task)
		{
			if (!task.IsFaulted)
			{
				return;
			}
			AggregateException exception = task.Exception;
			Exception innerException = exception != null ? exception.InnerException : null;
			if (innerException == null)
			{
				return;
			}
			// No notice is raised while the application is closing, even for a faulted task.
			if (fdo.AppIsClosing)
			{
				return;
			}
			fdo.b(false);
			EventHandler<ay> eventHandler = fdo.LicenseNotice;
			if (eventHandler != null)
			{
				aj sender = fdo;
				ay ay = new ay();
				ay.a(task.Exception.InnerException.Message);
				eventHandler(sender, ay);
			}
		}
	}

	private sealed class pa
	{
		public string a;

		internal bool b(JToken token)
		{
			// A token without "__objType" returns false instead of comparing a null value.
			if (token["__objType"] == null)
			{
				return false;
			}
			return (string)token["__objType"] == this.a;
		}
	}

	private sealed class pb
	{
		public string fdr;

		public aj b;

		internal async Task<AuthorizationDecision> c()
		{
			// The release decision is requested as a JWT response.
			return await ((BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>)b.LicenseState).AuthzApi.ReleaseLicenseAsync(fdr, ResponseType.JWT);
		}
	}
}
