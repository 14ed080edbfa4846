using AlroVex.SI.Resources;
using System.Diagnostics;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using AlroVex.SI.Licensing;
using System.Windows;
using AlroVex.SI.UI.Windows;

/// <summary>
/// Floating licence that signs in through the default browser, showing the sign-in dialog on the
/// WPF user-interface thread.
/// </summary>
class DefaultBrowserFloatingLicense : aj
{
    internal DefaultBrowserFloatingLicense(enumFloatingConsumptionMethod licenseContext, enumSILicenseType licenseType, bool option, string argument1 = null, string argument2 = null, string argument3 = null, string argument4 = null, string argument5 = null)
    : base(true, licenseContext, licenseType, option, argument1, argument2, argument3, argument4, argument5)
    {
       
    }

    protected override void a()
    {
        LicFloatingDefaultBrowserDialog LFDBD = new LicFloatingDefaultBrowserDialog();
        LFDBD.DefaultBrowserEntClient = this.LicenseState;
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
        return global::ai.GetStoredFloatingAuthorization();
    }

    protected override void d()
    {
        global::ai.SaveStoredFloatingAuthorization(this.LicenseState.SaveAuthorization());
    }

    private void ShowDialogOnDispatcher()
    {
        this.a();
    }
}
