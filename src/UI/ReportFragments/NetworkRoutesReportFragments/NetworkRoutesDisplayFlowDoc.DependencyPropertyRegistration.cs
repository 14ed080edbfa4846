/*
 * Registers four dependency properties for the display document in its static constructor:
 * movement display settings, an integer class value and two boolean switches.
 */
using Newtonsoft.Json;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkRoutesDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
        static NetworkRoutesDisplayFlowDoc()
        {
            MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(NetworkRoutesDisplayFlowDoc));

            // Registered without metadata, so MCClass defaults to 0 and the two boolean switches
            // below default to false, with no change callbacks.
            MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(NetworkRoutesDisplayFlowDoc));

            ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool), typeof(NetworkRoutesDisplayFlowDoc));

            ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool), typeof(NetworkRoutesDisplayFlowDoc));
        }
    }
}
