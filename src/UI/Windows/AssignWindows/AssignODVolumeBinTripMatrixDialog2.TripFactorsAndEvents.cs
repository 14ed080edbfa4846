/*
 * Handles the trip-factor list, the movement-class and matrix-type selectors, the
 * stopping-condition boxes and accept/reject for the assign OD volume bin dialog. Choosing a
 * movement class refreshes the trip matrix, then the trip factors, then the route and growth-rate
 * tables. The trip-factor list is bound to the selected OD volume's zone entries for that class.
 * Each time the list's item containers change, the growth-rate boxes inside them are enabled or
 * disabled by the matrix's flow-scale growth option. Rejecting changes restores the volume sets
 * held in _initialAssignVolumeSets.
 */
using GongSolutions.Wpf.DragDrop;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        #region Trip Factors

        /// <summary>
        /// Updates the growth fields once on load, then listens for container generation. Removing
        /// the handler before adding it keeps a single subscription if Loaded fires more than once.
        /// </summary>
        private void listbox_TripFactors_Loaded_1(object sender, RoutedEventArgs e)
        {
            UpdateGrowthFields();

            listbox_TripFactors.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            listbox_TripFactors.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object? sender, EventArgs e)
        {
            // The update is queued at Loaded priority so that newly generated item containers have
            // applied their templates before FindChildren searches them. A direct call could find
            // none of the boxes.
            Dispatcher.BeginInvoke(() =>
            {
                UpdateGrowthFields();
            }
            , System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Leaves the list as it is when there is no bin, the bin has no zones, or no movement
        /// class or OD volume is selected. The sender argument is not read.
        /// </summary>
        private void UpdateTripFactors(object sender = null)
        {
            if (AssignVolumeBin is null || AssignVolumeBin.ZonesCount < 1) return;

            if (SelectedMovementClass is null)
            {
                return;
            }

            if (SelectedODVolume is null)
            {
                return;
            }

            InitialiseGridTripFactors();
        }

        private void InitialiseGridTripFactors()
        {
            var mc = SelectedMovementClass.MCClass;

            // Flattens every zone's sorted class entries and keeps only the selected class. For
            // example, 3 zones that each hold entries for classes A and B give 3 items when A is
            // selected. The query is lazy, so it runs when the list enumerates it.
            listbox_TripFactors.ItemsSource = SelectedODVolume.TripMatrix.SortedMatrixZones.SelectMany(m => m.SortedMatrixZoneMCs).Where(s => s.MCClass == mc);
        }

        /// <summary>
        /// Matches the boxes by name across all item containers. ApplyToGeneration enables the
        /// generation box and disables the attraction box. ApplyToAttraction does the reverse, and
        /// both flags together enable both. None, and any other value, leaves IsEnabled unchanged.
        /// </summary>
        private void UpdateGrowthFields()
        {
            if (SelectedODVolume == null) return;

            // Walks the visual tree once and copies the result before any box is changed.
            var allchildren = listbox_TripFactors.FindChildren<ValidatedNumericBox>().ToList();

            switch (SelectedODVolume.TripMatrix.FlowScaleGrowthRateApplyOption)
            {
                case enumSITripMatrixFlowScaleGrowthRateApplyOption.None:
                default:
                    break;

                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToGeneration:
                    foreach (var child in allchildren)
                    {
                        switch (child.Name)
                        {
                            case "AttractionGrowthRateTxtBox":
                                child.IsEnabled = false;
                                break;

                            case "GenerationGrowthRateTxtBox":
                                child.IsEnabled = true;
                                break;

                            default:
                                break;
                        }
                    }

                    break;

                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToAttraction:
                    foreach (var child in allchildren)
                    {
                        if (child.Name == "AttractionGrowthRateTxtBox")
                        {
                            child.IsEnabled = true;
                            continue;
                        }

                        if (child.Name == "GenerationGrowthRateTxtBox")
                        {
                            child.IsEnabled = false;
                        }
                    }

                    break;

                // This case is reached only when the value is exactly both flags combined, with no
                // other bits set.
                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToGeneration | enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToAttraction:
                    foreach (var child in allchildren)
                    {
                        if (child.Name == "AttractionGrowthRateTxtBox" || child.Name == "GenerationGrowthRateTxtBox")
                        {
                            child.IsEnabled = true;
                        }
                    }

                    break;
            }
        }

        private void txtbox_PeakFlowFactor_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion Trip Factors

        #region Dialog events

        private void comboboxMovementClasses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTripMatrix();

            UpdateTripFactors();
            UpdateAssignRouteTable();
            UpdateAssignGrowthRateTable();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Each ID collection is cleared if it exists, or created empty if it is null. Every
            // load therefore starts from empty lists before they are refilled.
            ValidatedIDBox.FixedPathsIDsCollection?.Clear();
            ValidatedIDBox.FixedPathsIDsCollection ??= [];

            ValidatedIDBox.AssignODVolumesCollection?.Clear();
            ValidatedIDBox.AssignODVolumesCollection ??= [];

            ValidatedIDBox.ClearPreviousText();

            if (AssignVolumeBin is null) return;

            // IDs are added only when the count is positive. A count of zero and the default case
            // add nothing.
            switch (AssignVolumeBin.SortedVolumeSetsCollection.Count())
            {
                default:
                    break;

                case > 0:
                    // Copies each volume set's ID in the bin's sorted order.
                    foreach (var v in AssignVolumeBin.SortedVolumeSetsCollection)
                    {
                        ValidatedIDBox.AssignODVolumesCollection.Add(v.ID);
                    }

                    break;

                case 0:
                    break;
            }
        }

        #endregion Dialog events

        #region Trip Matrix

        private void comboboxMatrixType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTripMatrix();
        }

        #endregion Trip Matrix

        #region Iterations to Stop

        private void numericBoxMaxStopIterations_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The refresh is skipped unless both named boxes are already assigned.
            if (numericBoxMaxStopIterations != null && numericBoxPercentageStoppingCondition != null)
            {
                numericBoxMaxStopIterations.RefreshValueText();
                numericBoxPercentageStoppingCondition.RefreshValueText();
            }
        }

        private void validNumericBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ValidatedNumericBox validNumericBox)
            {
                // Expects the box to sit inside a DataGrid cell. Both the cell and its row are
                // located from it.
                var loadedCell = validNumericBox.FindAncestor<DataGridCell>();

                var row = DataGridRow.GetRowContainingElement(loadedCell);
                var rindex = row.GetIndex();

                var column = loadedCell.Column;
                var cindex = column.DisplayIndex;

                switch (validNumericBox.IsEnabled)
                {
                    // A disabled box also takes away its cell's border and disables the cell. An
                    // enabled box leaves the cell as it is.
                    case false:
                        loadedCell.BorderBrush = null;
                        loadedCell.BorderThickness = new Thickness(0);
                        loadedCell.IsEnabled = false;
                        break;

                    default:
                        break;
                }
            }
        }

        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();

            // When the dialog stays open after accepting (DialogResult is not true), the initial
            // lists are set up again after the base accept has run.
            if (AssignVolumeBin is not null && DialogResult != true)
            {
                InitialiseInitialLists();
            }
        }

        protected override void DoRejectChanges()
        {
            if (AssignVolumeBin is not null)
            {
                // Deletes from the bin every volume set that was not in the initial snapshot.
                AssignVolumeBin.DeleteVolumeSets(AssignVolumeBin.VolumeSets.Except(_initialAssignVolumeSets).ToList());

                // Clears each remaining set's link back to the bin before the list is emptied and
                // the initial sets are added again.
                foreach (var item in AssignVolumeBin.VolumeSets)
                {
                    item.VolumeBin = null;
                }

                // move original old back
                AssignVolumeBin.VolumeSets.Clear();
                AssignVolumeBin.VolumeSets.TrimExcess();
                AssignVolumeBin.AddVolumeSets(_initialAssignVolumeSets);
            }

            // The base reject runs only after the bin's sets have been restored.
            base.DoRejectChanges();
        }

        #endregion
    }
}
