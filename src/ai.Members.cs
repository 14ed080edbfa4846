using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlroVex.SI.Licensing;
using com.garravan.Client.Licensing;
using Tenduke.Client.LocalAgent;

/// <summary>
/// The members of the licence manager that its callers use and no piece holds.
/// </summary>
internal partial class ai
{
    /// <summary>
    /// The installation name held before an activation changed it, put back when the activation
    /// fails.
    /// </summary>
    private static string ffa = string.Empty;

    /// <summary>
    /// The local agent that holds a fixed licence, while one is started.
    /// </summary>
    private static LocalLicensingAgent localAgent;

    private static readonly LocalAgentOptions fixedAgentOptions = new LocalAgentOptions();

    /// <summary>
    /// Stops and lets go of the local agent, when one was started.
    /// </summary>
    private static void StopLocalAgent()
    {
        if (localAgent != null)
        {
            localAgent.LicenseStateChanged -= new EventHandler(LocalAgentLicenseStateChanged);
            localAgent.Stop();
            localAgent.Dispose();
            localAgent = null;
        }
    }

    /// <summary>
    /// A change of the agent's licence state refreshes the licence state of the program.
    /// </summary>
    private static void RegisterAgentEvents()
    {
        localAgent.LicenseStateChanged += new EventHandler(LocalAgentLicenseStateChanged);
    }

    private static void LocalAgentLicenseStateChanged(object sender, EventArgs e)
    {
        RefreshLicensingStatus();
    }

    private static Task ConnectLocalAgentAsync()
    {
        return localAgent.ConnectAsync();
    }

    /// <summary>
    /// The licensing part of the main window's start: reads the licensing settings, takes the
    /// product licence the start read and checked (EVMEVIK.App.ProductLicence) and fills the
    /// licence state from it. Unless the web licence check is skipped, a stored floating licence
    /// is restored as well. Unlicensed, the main window's licensing tab is selected. The start
    /// ends when the licensing method's own work has ended.
    /// </summary>
    internal static async Task StartupAsync(bool skipWebLicenseCheck)
    {
        LoadLicensingSettings();
        st_oSubscriptionClient = EVMEVIK.App.ProductLicence;
        if (st_oSubscriptionClient != null)
        {
            RefreshLicensingStatus();
        }
        if (!skipWebLicenseCheck && st_oLicenseFileHandler != null)
        {
            await st_oLicenseFileHandler.RefreshLicenseStateAsync();
        }
        a(System.Windows.Application.Current.MainWindow as AlroVex.SI.UI.Windows.MainWindow);
        // The licensing method set above takes its licence (floating seat, licence file) after
        // a pause; the start ends when it has.
        await LicenseManagerSingleton.LicensingMethodWork;
    }

    /// <summary>
    /// The product licence that activation, deactivation and the licence file work on. Without
    /// one the start could read no licence, and that is the error.
    /// </summary>
    private static a0 ProductLicenceClient()
    {
        return st_oSubscriptionClient ?? throw new Exception(new LicenseError(9200).ErrorString);
    }

    /// <summary>
    /// Gives back the seats the floating session holds (the session releases them when it is
    /// disposed), off the user-interface thread.
    /// </summary>
    internal static Task CheckInAllLeasesAsync()
    {
        return Task.Run(new Action(a));
    }

    /// <summary>
    /// Reads the product licence again, from the custom licence file when one is set, and
    /// refreshes the licence state from it. A custom licence file that cannot be read is refused
    /// with the reason, as the licence manager's custom-file licenser did.
    /// </summary>
    internal static Task ReadLicenseAsync()
    {
        string customLicenseFile = Instance.GetValue(LicenseManagerSingleton.CustomLicenseFileProperty) as string;
        try
        {
            if (!string.IsNullOrEmpty(customLicenseFile))
            {
                ProductLicenceClient().SetLicenseFilePath(customLicenseFile);
            }
            if (st_oSubscriptionClient != null && !st_oSubscriptionClient.Reload() && !string.IsNullOrEmpty(customLicenseFile))
            {
                throw new Exception(st_oSubscriptionClient.LastError.ErrorString);
            }
        }
        catch (Exception ex)
        {
            CleanUp(string.Format("{0}{1}{2}", AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringLicensingCustomLicError"), Environment.NewLine, ex.Message));
            return Task.CompletedTask;
        }
        RefreshLicensingStatus();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The hardware key (HASP) licence. No hardware key support is part of this program's source,
    /// so no key licence is read: the licence state is reset and stays unlicensed.
    /// </summary>
    internal static Task ReadHaspLicenseAsync()
    {
        Reset();
        RefreshLicensingStatus();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes a seat of the licensed item chosen in the seat dialog (acquireFloatingLicense, one
    /// seat) and refreshes the licence state; a seat the licensing service refuses resets the
    /// licence and shows why.
    /// </summary>
    internal static async Task RegisterSessionLicense()
    {
        try
        {
            await c(
                (enumSILicenseType)Instance.GetValue(LicenseManagerSingleton.FloatingLicenseTypeProperty),
                (string)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedItemNameProperty),
                (string)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerNameProperty),
                (string)Instance.GetValue(LicenseManagerSingleton.FloatingLicensedOwnerTypeProperty),
                (string)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedEntitlementIdProperty),
                (string)Instance.GetValue(LicenseManagerSingleton.FloatingSelectedLicenseIdProperty));
        }
        catch (Exception ex)
        {
            CleanUp(string.Format("{0}{1}{2}", AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringLicensingFloatingLicenseError"), Environment.NewLine, ex.Message));
        }
        RefreshLicensingStatus();
    }

    /// <summary>
    /// A floating licence could not be had: the licence state is reset and, when there is one,
    /// the reason is shown.
    /// </summary>
    internal static void HandleLicensingFailure(ay message)
    {
        Reset();
        if (message != null)
        {
            new qb { a = message }.b();
        }
    }

    /// <summary>
    /// A licence could not be had: the licence state is reset and the error shown.
    /// </summary>
    private static void CleanUp(string errorMessage)
    {
        Reset();
        ReportError(errorMessage);
    }

    /// <summary>
    /// Takes a floating licence for the item: the current session is released, an offline
    /// session for the item is made with the lease length (count, in days), the seat is checked
    /// out and the session's licence is kept offline.
    /// </summary>
    private static async Task acquireFloatingLicense(enumSILicenseType licenseType, int count, string option1, string option2, string option3, string option4, string option5)
    {
        a();
        DefaultBrowserFloatingLicense session = a(licenseType, option1, option2, option3, option4, option5);
        session.a(count);
        session.LicenseNotice += new EventHandler<ay>(b);
        session.LicenseAlert += new EventHandler<ay>(a);
        session.LicenseRefreshed += new EventHandler(a);
        st_oLicenseFileHandler = session;
        await session.RefreshLicenseStateAsync();
        a(session);
    }

    /// <summary>
    /// Picks the licensed item option that best matches the choice: the exact licence first, then
    /// ever looser matches of owner, entitlement and item name (see qd).
    /// </summary>
    private static async Task<FloatingLicensedItemOption> FloatingLicensedItemOptionsSelectionAsync(string itemName, string ownerName, string ownerType, string entitlementId, string licenseId)
    {
        List<FloatingLicensedItemOption> options = await g();
        qd match = new qd { a = licenseId, b = entitlementId, c = itemName, d = ownerName, e = ownerType };
        return options.FirstOrDefault(match.k) ?? options.FirstOrDefault(match.j) ?? options.FirstOrDefault(match.i)
            ?? options.FirstOrDefault(match.h) ?? options.FirstOrDefault(match.g) ?? options.FirstOrDefault(match.f);
    }
}
