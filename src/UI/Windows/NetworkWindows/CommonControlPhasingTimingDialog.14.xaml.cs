using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.General;
using AlroVex.SI.Graphics;
using AlroVex.SI.Language;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.ControlPhasingTimingWindows;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for CommonControlPhasingTimingDialog.xaml
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
    {
    }
}
