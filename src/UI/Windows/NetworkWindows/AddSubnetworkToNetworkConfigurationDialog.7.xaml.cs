using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for AddSubnetworkToNetworkConfigurationDialog.xaml
/// </summary>
public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
{
}
