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

    /// <summary>
    /// The server UseServer points the services at; null while they keep the shipped URLs.
    /// </summary>
    private static System.Uri server;

    /// <summary>
    /// The application setting "LicenseServer" (for example http://127.0.0.1:5080) sends every
    /// service request to that server instead of the one above; without it the URLs stay as they
    /// are.
    /// </summary>
    static LicenseServerSettings()
    {
        string server = System.Configuration.ConfigurationManager.AppSettings["LicenseServer"];
        if (!string.IsNullOrEmpty(server))
        {
            UseServer(server);
        }
    }

    /// <summary>
    /// Points every service URL at another server: the scheme, host and port are replaced and the
    /// paths kept.
    /// </summary>
    internal static void UseServer(string serverUrl)
    {
        server = new System.Uri(serverUrl);
        ManualRequestUrl = OnServer(server, ManualRequestUrl);
        ActivationServiceUrl = OnServer(server, ActivationServiceUrl);
        LicenseFileServiceUrl = OnServer(server, LicenseFileServiceUrl);
        LicenseServiceUrl = OnServer(server, LicenseServiceUrl);
        NetworkFloatingServiceUrl = OnServer(server, NetworkFloatingServiceUrl);
        TrialSignupUrl = OnServer(server, TrialSignupUrl);
        LicenseStatusUrl = OnServer(server, LicenseStatusUrl);
        RegDataUrl = OnServer(server, RegDataUrl);
        UnlockCodeUrl = OnServer(server, UnlockCodeUrl);
        PostRegDataUrl = OnServer(server, PostRegDataUrl);
    }

    private static string OnServer(System.Uri server, string url)
    {
        System.Uri original = new System.Uri(url);
        return new System.Uri(server, original.PathAndQuery).ToString();
    }

    /// <summary>
    /// Another licensing service's URL (the sign-in and floating licence service's) on the server
    /// UseServer set; unchanged when none is set.
    /// </summary>
    internal static string OnServer(string url)
    {
        return server == null ? url : OnServer(server, url);
    }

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
