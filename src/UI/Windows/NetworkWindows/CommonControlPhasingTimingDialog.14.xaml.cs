using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Graphics;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for CommonControlPhasingTimingDialog.xaml
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
    {
    }
}
