using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.RouteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="RouteInteractiveOffsetsDialog"/> dialog that inputs or outputs the data for each <see cref="RouteSignal"/> in
    /// <see cref="Route.RouteSignals"/>.
    /// </summary>
    internal class TreeItemInteractiveOffsets : TreeItemRouteBase, ITreeItemDialogBase
    {
        public TreeItemInteractiveOffsets()
        {
            Header = Application.Current.TryFindResource("dialogTitleInteractiveOffsets") as string;
            LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Input Dialogs/ROUTE INPUT_Interactive Offsets 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="RouteInteractiveOffsetsDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // The offset calculation code decides whether interactive offsets can be shown at all;
            // any value other than sicOK counts as an invalid route.
            var reasonCode = Route.GetSignalOffsetCalcCode();

            switch (reasonCode)
            {
                case enumSIRouteSignalOffsetCalcCode.sicOK:

                    // Even a valid route needs processed network output first, otherwise the user
                    // is told to run processing.
                    if (Route.Network.HasNetworkOutput)
                    {
                        return new RouteInteractiveOffsetsDialog();
                    }
                    else
                    {
                        // The message format expects the network name as {0} and the route name as
                        // {1}.
                        ShowWarningMessage(string.Format(Application.Current.TryFindResource("msgboxtextInteractiveOffsetsNeedsProcessing") as string, Route.Network.Name, Route.Name));
                        // Returning null tells the caller that no dialog should be shown.
                        return null;
                    }

                //Route is invalid
                default:
                    // Every non-OK code goes through here, so new enum values also land in the
                    // invalid-route warning.
                    OnInvalidRoute(reasonCode);
                    return null;
            }
        }

        /// <summary>
        /// Opens A message box that shows A warning message.
        /// </summary>
        /// <param name="reasonCode">
        /// <see cref="enumSIRouteSignalOffsetCalcCode"/> for the reason the route is invalid.
        /// </param>
        private void OnInvalidRoute(enumSIRouteSignalOffsetCalcCode reasonCode)
        {
            // The code is turned into readable text so the warning can state why the route is
            // rejected.
            var reason = Route.SignalOffsetCalcCodeToString(reasonCode);
            // Format arguments are the route name as {0} and the reason text as {1}.
            ShowWarningMessage(string.Format(Application.Current.TryFindResource("msgboxtextInteractiveOffsetsInvalidRoute") as string, Route.Name, reason));
        }

        /// <summary>
        /// Opens A message box that shows A warning message.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            // The dialog title resource doubles as the caption so the warning is tied to this
            // entry.
            MessageBox.Show(msg, Application.Current.TryFindResource("dialogTitleInteractiveOffsets") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
