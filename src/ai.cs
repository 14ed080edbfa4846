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
	/// Copies the current licence from feq into the shared licence state and returns feq.ai(). Must
	/// run while feq is non-null, since every line reads from it.
	/// </summary>
	private static bool d()
	{
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SILicenseTypeProperty, (object)feq.ap());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseCategoryProperty, (object)feq.aq());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseExpiryTypeProperty, (object)feq.@as());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.ExpirationTimeProperty, (object)feq.ao());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseWatermarkOptionProperty, (object)feq.ar());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseLevelProperty, (object)feq.at());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.LicenseIDProperty, (object)feq.an());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.CustomerIDProperty, (object)feq.am());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SoloLicenseIDProperty, (object)0);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.SoloCustomerIDProperty, (object)0);
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.CompanyNameProperty, (object)feq.al());
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTrialProperty, (object)(feq.aq() == global::AlroVex.Licensing.enumSSLicenseCategory.Trial));
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsRegisteredProperty, (object)(feq.at() != 0));
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTimeLimitedProperty, (object)(feq.@as() == ab.a));
		SIResourceManager.LicenseAuthorID = feq.ak();
		SIResourceManager.LicenseProductName = feq.fcq();
		// few is cached here as well as published, so later code can read the site count without
		// going back to feq.
		few = feq.ah();
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.MaxNetworkSitesProperty, (object)few);
		ar principal = feq.ag();
		bool isAssignFeatureEnabled;
		if (principal == null)
		{
			isAssignFeatureEnabled = false;
		}
		else
		{
			// The assign feature is on only when every bit of al.c is set in the principal's
			// flags; a missing principal counts as off.
			isAssignFeatureEnabled = (principal.d() & al.c) == al.c;
		}
		((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsAssignFeatureEnabledProperty, (object)isAssignFeatureEnabled);
		return feq.ai();
	}

	internal static Task<List<OrganizationGroupInvitation>> c()
	{
		qn stateMachine = default(qn);
		stateMachine.b = AsyncTaskMethodBuilder<List<OrganizationGroupInvitation>>.Create();
		stateMachine.a = -1;
		stateMachine.b.Start(ref stateMachine);
		return stateMachine.b.Task;
	}

	internal static Task<List<OrganizationGroupInvitation>> b()
	{
		qk stateMachine = default(qk);
		stateMachine.b = AsyncTaskMethodBuilder<List<OrganizationGroupInvitation>>.Create();
		stateMachine.a = -1;
		stateMachine.b.Start(ref stateMachine);
		return stateMachine.b.Task;
	}

	internal static Task<InvitationTokenResponse> c(string A_0)
	{
		qh stateMachine = default(qh);
		stateMachine.b = AsyncTaskMethodBuilder<InvitationTokenResponse>.Create();
		stateMachine.c = A_0;
		stateMachine.a = -1;
		stateMachine.b.Start(ref stateMachine);
		return stateMachine.b.Task;
	}

	/// <summary>
	/// Checks an invitation token against a fresh network licence. Any exception, or v() returning
	/// false, gives false rather than an error.
	/// </summary>
	internal static async Task<bool> b(string A_0)
	{
		ah licensing = null;
		try
		{
			licensing = new ah(ad.a, AlroVex.SI.Licensing.enumSILicenseType.NETWORK, true, null, null, null, null, null);
			licensing.d(new EventHandler<ay>(b));
			licensing.b(new EventHandler<ay>(a));
			if (licensing.v())
			{
				return await licensing.d(A_0);
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			// Teardown detaches one handler, disposes, then detaches the other. Dispose errors are
			// swallowed so the second handler is still removed and the method still returns.
			if (licensing != null)
			{
				licensing.c(new EventHandler<ay>(b));
				try
				{
					licensing.Dispose();
				}
				catch
				{
				}
				licensing.a(new EventHandler<ay>(a));
			}
		}
		return false;
	}

	internal static Task<bool> a(string A_0)
	{
		qi stateMachine = default(qi);
		stateMachine.b = AsyncTaskMethodBuilder<bool>.Create();
		stateMachine.c = A_0;
		stateMachine.a = -1;
		stateMachine.b.Start(ref stateMachine);
		return stateMachine.b.Task;
	}

	/// <summary>
	/// Releases feq once: handlers are detached around Dispose and the field is cleared, so a
	/// second call does nothing.
	/// </summary>
	private static void a()
	{
		if (feq != null)
		{
			feq.c(new EventHandler<ay>(b));
			feq.a(new EventHandler(a));
			feq.Dispose();
			feq.a(new EventHandler<ay>(a));
			feq = null;
		}
	}

	public ai()
		: base()
	{
	}

	[StructLayout(LayoutKind.Auto)]
	private partial struct qf : IAsyncStateMachine
	{
		public int a;

		public AsyncTaskMethodBuilder b;

		public enumSILicenseType c;

		public string d;

		public string e;

		public string f;

		public string g;

		public string h;

		private TaskAwaiter fff;
	}

	[Serializable]
	private sealed class qa
	{
		public static readonly qa ffb = new qa();

		public static Action ffc;

		public static Func<Exception, bool> ffd;

		internal void a()
		{
			// Only time-limited licences trigger Instance.a(); others are left alone.
			if ((bool)((DependencyObject)Instance).GetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsTimeLimitedProperty))
			{
				Instance.a();
			}
		}

		internal bool a(Exception A_0)
		{
			// Used as an exception filter, so only HttpRequestException is caught by it.
			return A_0 is HttpRequestException;
		}
	}

	private sealed class qb
	{
		public ay a;

		/// <summary>
		/// Marks the app unlicensed before showing the warning, so state is already false while the
		/// box is open.
		/// </summary>
		internal void b()
		{
			((DependencyObject)Instance).SetValue(AlroVex.SI.Licensing.LicenseManagerSingleton.IsLicensedProperty, (object)false);
			string text = null;
			// A "licenseQuotaExceeded" reason, in any case, gets the no-seat title. Any other
			// reason, or a missing resource, falls back to the general floating-licence title.
			if (!string.IsNullOrEmpty(a.b()) && a.b().Equals("licenseQuotaExceeded", StringComparison.OrdinalIgnoreCase))
			{
				text = global::System.Windows.Application.Current.TryFindResource((object)"stringLicensingFloatingNoLicSeat_Title") as string;
			}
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
			// The message puts the resource text and the event detail on separate lines, for
			// example "title" + NewLine + "detail".
			ai.k(string.Format("{0}{1}{2}", SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"), Environment.NewLine, a.a()));
		}
	}

	/// <summary>
	/// Predicates for picking a floating licence option. They run from the exact LicenseId (k) down
	/// to looser matches (j, i, h, g, f). All comparisons ignore case.
	/// </summary>
	private sealed class qd
	{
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
			// Owner name and type treat null as empty, so a null owner matches an empty one.
			// Entitlement and item name must match as given.
			if (string.Equals((A_0.OwnerName ?? string.Empty), d ?? string.Empty, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.EntitlementId, b, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase))
			{
				return string.Equals((A_0.OwnerType ?? string.Empty), e ?? string.Empty, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		internal bool i(FloatingLicensedItemOption A_0)
		{
			if (string.Equals((A_0.OwnerName ?? string.Empty), d ?? string.Empty, StringComparison.OrdinalIgnoreCase) && string.Equals(A_0.LicensedItemName, c, StringComparison.OrdinalIgnoreCase))
			{
				return string.Equals((A_0.OwnerType ?? string.Empty), e ?? string.Empty, StringComparison.OrdinalIgnoreCase);
			}
			return false;
		}

		internal bool h(FloatingLicensedItemOption A_0)
		{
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
