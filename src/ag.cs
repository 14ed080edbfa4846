using System.Diagnostics;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using AlroVex.SI.Licensing;
using System.Windows;
using AlroVex.SI.UI.Windows;

/// <summary>
/// Holds the licence server endpoints and hands out request objects already bound to the matching
/// endpoint, so callers never pick a URL themselves.
/// </summary>
class LicenseServerSettings
{
    private InternetConnectionInformation connectionInformation;
    private LicenseError licenseError;
    internal static string ManualRequestUrl = "https://secure.licensing.example/solo/customers/ManualRequest.aspx?AuthorID=YOUR_AUTHOR_ID";
    internal static string ActivationServiceUrl = "https://secure.licensing.example/solo/webservices/XmlActivationService.asmx";
    internal static string LicenseFileServiceUrl = "https://secure.licensing.example/solo/webservices/XmlLicenseFileService.asmx";
    internal static string LicenseServiceUrl = "https://secure.licensing.example/solo/webservices/XmlLicenseService.asmx";
    internal static string NetworkFloatingServiceUrl = "https://secure.licensing.example/solo/webservices/XmlNetworkFloatingService.asmx";
    internal static string TrialSignupUrl = "https://secure.licensing.example/solo/products/trialsignup.asp";
    internal static string LicenseStatusUrl = "https://secure.licensing.example/solo/customers/getlicensestatus.asp";
    internal static string RegDataUrl = "https://secure.licensing.example/solo/customers/getregdata.asp";
    internal static string UnlockCodeUrl = "https://secure.licensing.example/solo/unlock/getcode.asp";
    internal static string PostRegDataUrl = "https://secure.licensing.example/solo/postings/postregdata.asp";

    internal LicenseServerSettings()
    {
        this.licenseError = new LicenseError(0);
        this.InitializeConnectionInformation();
    }

    private void InitializeConnectionInformation()
    {
        // Connection details are tied to the activation service URL only; the other service URLs
        // are not passed here.
        this.connectionInformation = new InternetConnectionInformation(ActivationServiceUrl);
    }

    internal InternetConnectionInformation GetConnectionInformation()
    {
        return this.connectionInformation;
    }

    internal LicenseError GetLicenseError()
    {
        return this.licenseError;
    }

    internal static void OpenManualRequestPage()
    {
        using (Process process = new Process())
        {
            // UseShellExecute must be true for a URL to open in the default browser; with false,
            // .NET would try to run the URL as an executable and fail.
            process.StartInfo.FileName = ManualRequestUrl;
            process.StartInfo.UseShellExecute = true;
            // Disposing the Process object afterwards only releases the handle; the browser keeps
            // running.
            process.Start();
        }
    }

    internal GetLicenseStatus CreateGetLicenseStatus()
    {
        return new GetLicenseStatus(LicenseStatusUrl);
    }

    internal GetRegData CreateGetRegData()
    {
        return new GetRegData(RegDataUrl);
    }

    internal GetTcData CreateGetTcData()
    {
        return new GetTcData(UnlockCodeUrl);
    }

    internal PostEvalData CreatePostEvalData()
    {
        return new PostEvalData(TrialSignupUrl);
    }

    internal PostRegData CreatePostRegData()
    {
        return new PostRegData(PostRegDataUrl);
    }
}
    
/// <summary>
/// Floating licence that signs in through the default browser, showing the sign-in dialog on the
/// WPF user-interface thread.
/// </summary>
class DefaultBrowserFloatingLicense : aj
{
    internal DefaultBrowserFloatingLicense(ad licenseContext, enumSILicenseType licenseType, bool option, string argument1 = null, string argument2 = null, string argument3 = null, string argument4 = null, string argument5 = null)
    : base(true, licenseContext, licenseType, option, argument1, argument2, argument3, argument4, argument5)
    {
       
    }

    protected override void a()
    {
        LicFloatingDefaultBrowserDialog LFDBD = new LicFloatingDefaultBrowserDialog();
        LFDBD.DefaultBrowserEntClient = this.a1();
        // The owner is set only when the main window is a MainWindow, so the dialog stays unowned
        // during startup or in other hosts.
        if (Application.Current != null && Application.Current.MainWindow is MainWindow)
        {
            LFDBD.Owner = Application.Current.MainWindow;
        }
        // ShowDialog blocks until the user closes the sign-in dialog.
        LFDBD.ShowDialog();
    }

    protected override void b()
    {
        // WPF windows must be created on the dispatcher thread; Invoke runs the dialog there
        // synchronously, so this returns only after the dialog closes.
        if (Application.Current != null && Application.Current.Dispatcher != null)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(this.ShowDialogOnDispatcher), System.Windows.Threading.DispatcherPriority.Normal);
            return;
        }

        // Without a WPF application the dialog is shown on the calling thread.
        this.a();
    }

    protected override byte[] c()
    {
        return ai.v();
    }

    protected override void d()
    {
        ai.a(this.a1().a());
    }

    private void ShowDialogOnDispatcher()
    {
        this.a();
    }
}
