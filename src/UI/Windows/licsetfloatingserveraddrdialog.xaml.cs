/*
 * A modal dialog that collects a floating license server address in the FloatingLicenseServerAddr
 * dependency property, which defaults to empty. The OK and Cancel command handlers only set
 * DialogResult, so the caller decides whether to use the entered address.
 */
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
namespace AlroVex.SI.UI.Windows;

public partial class LicSetFloatingServerAddrDialog : GeneralPurposeModelDialog
{
    public static readonly DependencyProperty FloatingLicenseServerAddrProperty;

    static LicSetFloatingServerAddrDialog()
    {
        // The default is string.Empty, so an untouched dialog reports an empty address rather than
        // null.
        FloatingLicenseServerAddrProperty = DependencyProperty.Register("FloatingLicenseServerAddr", typeof(string), typeof(LicSetFloatingServerAddrDialog), new UIPropertyMetadata(string.Empty));
    }
    public LicSetFloatingServerAddrDialog()
    {
        this.InitializeComponent();
    }
    public string FloatingLicenseServerAddr
    {
        get
        {
            return base.GetValue(LicSetFloatingServerAddrDialog.FloatingLicenseServerAddrProperty) as string;
        }
        set
        {
            this.SetValue(LicSetFloatingServerAddrDialog.FloatingLicenseServerAddrProperty, value);
        }
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // True closes the dialog and signals acceptance. The address is not checked here.
        base.DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        base.DialogResult = false;
    }
}
