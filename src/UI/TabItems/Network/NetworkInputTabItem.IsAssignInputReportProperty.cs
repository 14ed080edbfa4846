/*
 * Registers a bool dependency property on the network input tab item that defaults to false and
 * passes each change to the instance's IsAssignInputReportPropertyChanged handler.
 */
namespace AlroVex.SI.UI.TabItems.Network;

using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

/// <summary>
/// Interaction logic for NetworkInputTabItem.xaml
/// </summary>
public partial class NetworkInputTabItem : NetworkBasedTabItem
{
    /// <summary>
    /// WPF runs the change callback only when the value really differs, so setting false on a fresh
    /// instance never reaches the handler.
    /// </summary>
    public static readonly DependencyProperty IsAssignInputReportProperty =
             DependencyProperty.Register ("IsAssignInputReport",
             typeof ( bool ),
             typeof ( NetworkInputTabItem ),
             new UIPropertyMetadata ( false , ( s , e ) => ( ( NetworkInputTabItem ) s ).IsAssignInputReportPropertyChanged (
              e ) ) );
}
