/*
 * Publishes the state of a licence file handler into dependency properties on the shared Instance,
 * and tears that handler down again. d() copies each licence field across, caches the site count
 * and returns the handler's own ai() result. a() unhooks and disposes the handler and clears the
 * static field, so d() cannot run after it until a handler is set again. Nested classes hold
 * callback state for refreshing status text on time-limited licences, recognising HTTP failures,
 * showing licence notices, and matching floating licensed-item options on different field
 * combinations.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;

internal partial class ai
{
	/// <summary>
	/// Copies the current licence from st_oLicenseFileHandler into the shared licence state and returns st_oLicenseFileHandler.ai(). Must
	/// run while st_oLicenseFileHandler is non-null, since every line reads from it.
	/// </summary>
	private static bool d()
	{
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SILicenseTypeProperty, (object)st_oLicenseFileHandler.RequestedLicenseType);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseCategoryProperty, (object)st_oLicenseFileHandler.LicenseCategory);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseExpiryTypeProperty, (object)(enumLicenseExpiryType)st_oLicenseFileHandler.LicenseContext);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.ExpirationTimeProperty, (object)st_oLicenseFileHandler.ao());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseWatermarkOptionProperty, (object)st_oLicenseFileHandler.WatermarkOption);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseLevelProperty, (object)(enumLicenseLevel)st_oLicenseFileHandler.LicenseOptions);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseIDProperty, (object)st_oLicenseFileHandler.an());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.CustomerIDProperty, (object)st_oLicenseFileHandler.am());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SoloLicenseIDProperty, (object)0);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SoloCustomerIDProperty, (object)0);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.CompanyNameProperty, (object)st_oLicenseFileHandler.al());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTrialProperty, (object)(st_oLicenseFileHandler.LicenseCategory == global::AlroVex.Licensing.enumSSLicenseCategory.Trial));
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsRegisteredProperty, (object)(st_oLicenseFileHandler.LicenseOptions != 0));
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTimeLimitedProperty, (object)(st_oLicenseFileHandler.LicenseContext == ab.a));
		SIResourceManager.LicenseAuthorID = st_oLicenseFileHandler.ak();
		SIResourceManager.LicenseProductName = st_oLicenseFileHandler.fcq();
		// st_nNumOfPack is cached here as well as published, so later code can read the site count without
		// going back to st_oLicenseFileHandler.
		st_nNumOfPack = st_oLicenseFileHandler.ah();
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.MaxNetworkSitesProperty, (object)st_nNumOfPack);
		// ag() may return null; the branch below treats that as no assign capability instead of
		// dereferencing it.
		siResult principal = st_oLicenseFileHandler.ag();
		bool isAssignFeatureEnabled;
		if (principal == null)
		{
			isAssignFeatureEnabled = false;
		}
		else
		{
			// The assign feature is on only when every bit of siCapabilities.Assign is set in the principal's
			// flags; a missing principal counts as off.
			isAssignFeatureEnabled = (principal.Capabilities & siCapabilities.Assign) == siCapabilities.Assign;
		}
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsAssignFeatureEnabledProperty, (object)isAssignFeatureEnabled);
		// Every property above is already set before this result is read, whatever value it
		// returns.
		return st_oLicenseFileHandler.ai();
	}

	/// <summary>
	/// Releases st_oLicenseFileHandler once: handlers are detached around Dispose and the field is cleared, so a
	/// second call does nothing.
	/// </summary>
	private static void a()
	{
		if (st_oLicenseFileHandler != null)
		{
			st_oLicenseFileHandler.LicenseNotice -= new EventHandler<ay>(b);
			st_oLicenseFileHandler.LicenseRefreshed -= new EventHandler(a);
			st_oLicenseFileHandler.Dispose();
			// LicenseAlert is detached only after Dispose has run, while the other two handlers
			// are detached before it.
			st_oLicenseFileHandler.LicenseAlert -= new EventHandler<ay>(a);
			st_oLicenseFileHandler = null;
		}
	}

	public ai()
		: base()
	{
	}

	[Serializable]
	private sealed class qa
	{
		/// <summary>
		/// ffb is one static instance shared by every caller; ffc and ffd are static delegate
		/// fields whose types match the two a methods below.
		/// </summary>
		public static readonly qa ffb = new qa();

		public static Action ffc;

		public static Func<Exception, bool> ffd;

		internal void a()
		{
			// The status text is refreshed only when IsTimeLimited is true; for any other licence
			// this does nothing.
			if ((bool)((DependencyObject)Instance).GetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTimeLimitedProperty))
			{
				Instance.UpdateLicensingStatusText();
			}
		}

		internal bool a(Exception A_0)
		{
			// The is test is true for HttpRequestException and its subclasses; any other
			// exception, or null, gives false.
			return A_0 is HttpRequestException;
		}
	}

	private sealed class qb
	{
		public ay a;

		/// <summary>
		/// IsLicensed is cleared before the modal message box opens, so it is already false while
		/// the box waits for OK.
		/// </summary>
		internal void b()
		{
			((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsLicensedProperty, (object)false);
			string text = null;
			// The title depends on the string from a.b(): "LicenseQuotaExceeded" in any letter
			// case picks the no-seat title, while null, empty or any other value falls through.
			if (!string.IsNullOrEmpty(a.b()) && a.b().Equals("licenseQuotaExceeded", StringComparison.OrdinalIgnoreCase))
			{
				text = global::System.Windows.Application.Current.TryFindResource((object)"stringLicensingFloatingNoLicSeat_Title") as string;
			}
			// This also covers a missing or non-string resource, since as yields null, leaving the
			// generic floating-licence title as the fallback.
			if (string.IsNullOrEmpty(text))
			{
				text = global::System.Windows.Application.Current.TryFindResource((object)"stringLicensingFloatingLicence") as string;
			}
			System.Windows.MessageBox.Show(a.a(), text, MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}
	}

	private sealed class qc
	{
		public ay a;

		internal void b()
		{
			// The reported text is the error resource, a line break, then a.a(), for example
			// "Header" + "\r\n" + "Detail" on Windows.
			ai.ReportError(string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"), Environment.NewLine, a.a()));
		}
	}

	private sealed class qd
	{
		/// <summary>
		/// Match criteria: a is compared with LicenseId, b with EntitlementId, c with
		/// LicensedItemName, d with OwnerName and e with OwnerType, always ignoring case.
		/// </summary>
		public string a;

		public string b;

		public string c;

		public string d;

		public string e;

		internal bool k(FloatingLicensedItemOption A_0)
		{
			return string.Equals(A_0.LicenseId, a, StringComparison.OrdinalIgnoreCase);
		}

		internal bool j(FloatingLicensedItemOption A_0)
		{
			// Owner name and type are null-coalesced on both sides, so a null owner matches an
			// empty one; entitlement and item name are not, so there null matches only null.
			if (string.Equals((A_0.OwnerName ?? string.Empty), d ?? string.Empty, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.EntitlementId, b, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase))
			{
				return string.Equals((A_0.OwnerType ?? string.Empty), e ?? string.Empty, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		internal bool i(FloatingLicensedItemOption A_0)
		{
			// The same test as j, but EntitlementId is not checked.
			if (string.Equals((A_0.OwnerName ?? string.Empty), d ?? string.Empty, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase))
			{
				return string.Equals((A_0.OwnerType ?? string.Empty), e ?? string.Empty, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		internal bool h(FloatingLicensedItemOption A_0)
		{
			// h needs both entitlement and item name to match; g and f below each check only one
			// of them.
			if (!string.Equals(A_0.EntitlementId, b, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			return string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase);
		}

		internal bool g(FloatingLicensedItemOption A_0)
		{
			return string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase);
		}

		internal bool f(FloatingLicensedItemOption A_0)
		{
			return string.Equals(A_0.EntitlementId, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
