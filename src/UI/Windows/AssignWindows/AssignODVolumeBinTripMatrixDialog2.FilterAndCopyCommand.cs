/*
 * Filters movement-class items for a collection view and enables and dispatches the clipboard copy
 * and quick-input commands. The copy handler chooses which table to export from the button that
 * raised the command.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows.AssignWindows;

///<summary>
/// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
/// </summary>
public partial class AssignODVolumeBinTripMatrixDialog2: MasterVolumeStoreBasedDialog
{
  private void cvsMC_Filter(object sender, FilterEventArgs e)
  {
    // Only AssignVolumeMC items with IsIncluded set are shown; any other item type is hidden.
    if (e.Item is not AssignVolumeMC mc || mc is null || !mc.IsIncluded)
      {e.Accepted = false;}
    else
      {e.Accepted = true;}
  }

  /// <summary>
  /// Copying needs a bin, an OD volume and a movement class, and the bin must hold at least one
  /// zone.
  /// </summary>
  private void commandCopyToClipboard_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = AssignVolumeBin != null && SelectedODVolume != null && SelectedMovementClass != null && AssignVolumeBin.ZonesCount >= 1;
  private void commandCopyToClipboard_Executed(object sender, ExecutedRoutedEventArgs e)
  {
    // Any source other than the two named buttons falls through to the growth-rate export.
    if (e.OriginalSource == buttonCopyToClipboard) CopyAndPasteTripMatrixToClipboard("TripMatrix");
    else if (e.OriginalSource == buttonCopyRouteToClipboard) CopyAndPasteTripMatrixToClipboard("RouteVolume");
    else CopyAndPasteTripMatrixToClipboard("RouteVolumeGrowthRate");
  }

  /// <summary>
  /// A null previously focused control makes the comparison false, so the command stays disabled.
  /// </summary>
  private void commandQuickInputGrowthRates_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = IsQuickInputEnabled && PreviousFocusedControl?.IsEnabled == true;
}
