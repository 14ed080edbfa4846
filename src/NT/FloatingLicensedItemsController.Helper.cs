/*
 * Drives floating and network licensing: online and offline deactivation, one-off sign-in or
 * activation checks, reading and picking licensed item options, and setting up the long-lived
 * handler kept in st_oLicenseFileHandler. One-off checks build a temporary
 * DefaultBrowserFloatingLicense, hook the notice and alert handlers, then unhook and dispose it in
 * a finally block. Handler events reach the UI only through Application.Current.Dispatcher.Invoke.
 * Deactivation paths always end with RefreshLicensingStatus, even when they throw.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;

	internal partial class ai
	{
		/// <summary>
		/// Returns quietly when online deactivation succeeds. Error 9102 is turned into a message
		/// looked up by its extended error number. Any other error rethrows the stored exception,
		/// or wraps ErrorString when there is none.
		/// </summary>
		internal static void a(System.Net.WebProxy proxy = null)
		{
			string cs;
			try
			{
				if (ProductLicenceClient().DeactivateOnline(proxy))
				{
					return;
				}

				if (st_oSubscriptionClient.LastError.ErrorNumber != 9102)
				{
					throw st_oSubscriptionClient.LastError.ErrorException ?? new Exception(st_oSubscriptionClient.LastError.ErrorString);
				}

				// The extended number is appended to the resource key, so an extended number of 5
				// reads stringLicensingSOLOWebServiceError_5.
				cs = Application.Current.TryFindResource("stringLicensingSOLOWebServiceError_" + st_oSubscriptionClient.LastError.ExtendedErrorNumber) as string;
				if (string.IsNullOrEmpty(cs))
				{
					throw st_oSubscriptionClient.LastError.ErrorException;
				}

				throw new Exception(string.Format(Application.Current.TryFindResource("stringLicensingSOLOWebServiceErrorStrFormat") as string, st_oSubscriptionClient.LastError.ExtendedErrorNumber, cs));
			}
			finally
			{
				RefreshLicensingStatus();
			}
		}

		/// <summary>
		/// Offline deactivation: builds the request text before ResetLicense clears the licence, so
		/// the request still reflects the installation being released. The caller must carry the
		/// returned text elsewhere.
		/// </summary>
		internal static string k()
		{
			string cs;
			try
			{
				ProductLicenceClient().ResetSessionCode();
				string ct = st_oSubscriptionClient.GetDeactivateInstallationRequest();
				st_oSubscriptionClient.ResetLicense();
				cs = ct;
			}
			finally
			{
				RefreshLicensingStatus();
			}

			return cs;
		}

		/// <summary>
		/// Dispatcher.Invoke is synchronous, so the raising thread waits until the UI thread has
		/// run qb.b.
		/// </summary>
		private static void b(object sender, ay e)
		{
			Application.Current.Dispatcher.Invoke(() =>
				{
					new qb { a = e }.b();
				}, DispatcherPriority.Normal);
		}

		/// <summary>
		/// When there is no application or dispatcher, the alert is dropped rather than raised.
		/// </summary>
		private static void a(object sender, ay e)
		{
			if (Application.Current != null && Application.Current.Dispatcher != null)
			{
				Application.Current.Dispatcher.Invoke(() =>
					{
						new qc { a = e }.b();
					}, DispatcherPriority.Normal);
			}
		}

		private static void a(object sender, EventArgs e)
		{
			if (Application.Current != null && Application.Current.Dispatcher != null)
			{
				Application.Current.Dispatcher.Invoke(() =>
					{
						qa.ffb.a();
					}, DispatcherPriority.Normal);
			}
		}

		internal static async Task j()
		{
			await st_oLicenseFileHandler.RefreshLicenseStateAsync();
		}

		internal static void i()
		{
			a();
		}

		/// <summary>
		/// Signs in with seat consumption and copies the controller's StatusText and DetailText
		/// into the two ref arguments only on success. On failure they keep the caller's values and
		/// false is returned.
		/// </summary>
		internal static bool b(ref string tableName, ref string floatingServerLocation)
		{
			bool cs = false;
			DefaultBrowserFloatingLicense controller = null;

			try
			{
				controller = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.SeatsInConsumption, enumSILicenseType.NETWORK, true, null, null, null, null, null);

				controller.LicenseNotice += new EventHandler<ay>(b);
				controller.LicenseAlert += new EventHandler<ay>(a);
				if (controller.CheckAuthentication())
				{
					tableName = controller.StatusText;
					floatingServerLocation = controller.DetailText;
					cs = true;
				}
			}
			finally
			{
				// The notice handler is removed before Dispose, but the alert handler is removed
				// only after it, so alerts raised while disposing still reach a. Dispose errors
				// are swallowed so that cleanup finishes.
				if (controller != null)
				{
					controller.LicenseNotice -= new EventHandler<ay>(b);
					try
					{
						controller.Dispose();
					}
					catch
					{
					}
					controller.LicenseAlert -= new EventHandler<ay>(a);
				}
			}

			return cs;
		}

		/// <summary>
		/// Clears the stored floating authorization by saving an empty byte array after Reset.
		/// </summary>
		internal static void h()
		{
			Reset();
			SaveStoredFloatingAuthorization(new byte[0]);
		}

		/// <summary>
		/// Same pattern as b(ref, ref), but it activates with offline consumption and a false flag
		/// instead of checking authentication.
		/// </summary>
		internal static bool a(ref string tableName, ref string floatingServerLocation)
		{
			bool ct;
			DefaultBrowserFloatingLicense cs = null;
			try
			{
				cs = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.Offline, enumSILicenseType.NETWORK, false, null, null, null, null, null);

				cs.LicenseNotice += new EventHandler<ay>(b);
				cs.LicenseAlert += new EventHandler<ay>(a);
				if (cs.Activate())
				{
					tableName = cs.StatusText;
					floatingServerLocation = cs.DetailText;
					ct = true;
					return ct;
				}
			}
			finally
			{
				if (cs != null)
				{
					cs.LicenseNotice -= new EventHandler<ay>(b);
					try
					{
						cs.Dispose();
					}
					catch
					{
					}
					cs.LicenseAlert -= new EventHandler<ay>(a);
				}
			}

			return false;
		}

		/// <summary>
		/// Prefers the long-lived handler. Without one, the temporary session is disposed by the
		/// using block once the awaited read completes.
		/// </summary>
		internal static async Task<List<FloatingLicensedItemOption>> g()
		{
			if (st_oLicenseFileHandler != null)
			{
				return await st_oLicenseFileHandler.GetFloatingLicensedItemOptionsAsync();
			}

			// With no session held (the seat dialog, or a seat just released) the list is read
			// through a session made for it, signed in as b() signs in.
			using (DefaultBrowserFloatingLicense session = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.SeatsInConsumption, enumSILicenseType.NETWORK, true, null, null, null, null, null))
			{
				return await session.GetFloatingLicensedItemOptionsAsync();
			}
		}

		internal static async Task<FloatingLicensedItemOption> a(string itemName, string option1 = null, string option2 = null, string option3 = null, string option4 = null)
		{
			return await FloatingLicensedItemOptionsSelectionAsync(itemName, option1, option2, option3, option4);
		}

		internal static async Task f()
		{
			await st_oLicenseFileHandler.SelectLastEntryAsync();
		}

		/// <summary>
		/// When the licence is not valid, this brings the Licensing ribbon tab forward on the given
		/// window or the application's main window. Any failure is ignored, so it is safe to call
		/// before the window is built.
		/// </summary>
		internal static void a(MainWindow mainWindow = null)
		{
			try
			{
				if (!(bool)Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
				{
					if (mainWindow == null)
					{
						mainWindow = Application.Current.MainWindow as MainWindow;
					}

					if (mainWindow != null && mainWindow.ribbonTabLicensing != null && !mainWindow.ribbonTabLicensing.IsSelected)
					{
						mainWindow.ribbonTabLicensing.IsSelected = true;
					}
				}
			}
			catch
			{
			}
		}

		internal static async Task c(enumSILicenseType licenseType, string option1, string option2, string option3, string option4, string option5)
		{
			await acquireFloatingLicense(licenseType, 1, option1, option2, option3, option4, option5);
		}

		/// <summary>
		/// May return null before b(enumSILicenseType, ...) has run, as g checks.
		/// </summary>
		internal static DefaultBrowserFloatingLicense e()
		{
			return st_oLicenseFileHandler;
		}

		internal static async Task a(enumSILicenseType licenseType, int count = 1, string option1 = null, string option2 = null, string option3 = null, string option4 = null, string option5 = null)
		{
			await acquireFloatingLicense(licenseType, count, option1, option2, option3, option4, option5);
		}

		/// <summary>
		/// Failures are reported through ReportError and not rethrown. A SecurityException gets the
		/// general floating error line, a newline, and the save-offline-failed text that includes
		/// its message.
		/// </summary>
		internal static void a(DefaultBrowserFloatingLicense controller)
		{
			try
			{
				controller.CreateLicense();
			}
			catch (SecurityException ex)
			{
				string saveOfflineLicenseError = string.Format("{0}{1}{2}",
					SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"),
					Environment.NewLine,
					string.Format(SIResourceManager.GetStringResource("stringLicensingFloatingSaveOfflineLicenseFailedStrFormat"), ex.Message));

				ReportError(saveOfflineLicenseError);
			}
			catch (Exception ex)
			{
				ReportError(ex.Message);
			}
		}

		/// <summary>
		/// Replaces the shared handler and subscribes all three events on it. Login starts only
		/// when the licence validated and ai() returns true. When ai() is false, an expired-offline
		/// notice is raised through b and login is skipped.
		/// </summary>
		internal static void b(enumSILicenseType licenseType, string option1 = null, string option2 = null, string option3 = null, string option4 = null, string option5 = null)
		{
			st_oLicenseFileHandler = a(licenseType, option1, option2, option3, option4, option5);

			st_oLicenseFileHandler.LicenseNotice += new EventHandler<ay>(b);

			st_oLicenseFileHandler.LicenseAlert += new EventHandler<ay>(a);
			st_oLicenseFileHandler.LicenseRefreshed += new EventHandler(a);

			if (!st_oLicenseFileHandler.IsLicenseValidated)
			{
				return;
			}

			if (!st_oLicenseFileHandler.ai())
			{
				ay message = new ay();
				message.a(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicExpired"));
				b(st_oLicenseFileHandler, message);

				return;
			}

			st_oLicenseFileHandler.StartLogIn();
		}

		/// <summary>
		/// Parses and then creates the licence. Because a(controller) swallows creation errors, the
		/// instance is returned even when CreateLicense failed.
		/// </summary>
		internal static DefaultBrowserFloatingLicense a(enumSILicenseType licenseType, string option1 = null, string option2 = null, string option3 = null, string option4 = null, string option5 = null)
		{
			DefaultBrowserFloatingLicense cs = new DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod.Offline, licenseType, false, option1, option2, option3, option4, option5);

			cs.ParseLicense();

			a(cs);

			return cs;
		}
	}
