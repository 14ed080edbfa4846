/*
 * Handles the route, movement-class, tips, delay-formula, unique-ID, import and category-box
 * events of the network data window. Most handlers mark the dialog as edited through DialogEdited.
 * The route checkboxes keep a select-all box and each route's IsIncludedInMultiRoutesSummary flag
 * in step, in both directions. The ID button first regenerates every ID. It then lets the user
 * review the IDs in a second dialog and applies them only if that dialog returns YES.
 */
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static AlroVex.SI.Data.Network;
using static System.Windows.Input.Mouse;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkDataWindow.xaml
    /// </summary>
    public partial class NetworkDataWindow : MasterNetworkBasedDialog
    {

        private void ComboBoxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no previously selected item is not counted as an edit; only replacing
            // an existing choice sets DialogEdited.
            if (e.RemovedItems.Count == 0) return;
            if (DialogEdited) return;
            DialogEdited = true;
        }

        private void checkboxSelectAllRoutes_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state falls to the else
            // branch and excludes every route.
            if (checkboxSelectAllRoutes.IsChecked == true)
            {
                foreach (Route r in Network.Routes) r.IsIncludedInMultiRoutesSummary = true;
            }
            else
            {
                foreach (Route r in Network.Routes) r.IsIncludedInMultiRoutesSummary = false;
            }

            if (!DialogEdited)
            {
                DialogEdited = true;
            }
        }
        private void RefreshRouteSelection()
        {
            // With no routes at all, All returns true, so the select-all box shows as checked.
            if (Network.Routes.All(r => r.IsIncludedInMultiRoutesSummary))
            {
                checkboxSelectAllRoutes.IsChecked = true;
            }
            else
            {
                checkboxSelectAllRoutes.IsChecked = false;
            }
        }

        private void checkboxRoute_Click(object sender, RoutedEventArgs e)
        {
            // Only the select-all box is resynchronised here; a single route click does not set
            // DialogEdited.
            RefreshRouteSelection();
        }

        private void togglebuttontips4_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips4_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips4_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips4_bd.Visibility = Visibility.Hidden;
        }

        private void Hcm_Delay_Formula_Click(object sender, RoutedEventArgs e)
        {
            // Geometric delay exclusion mirrors the HCM formula flag: applying the formula
            // excludes geometric delay, and clearing it includes it again.
            if (Network.Is_hcm_delay_formula_applied)
            {
                Network.Is_geometric_delay_excluded = true;
            }

            else
            {
                Network.Is_geometric_delay_excluded = false;
            }
        }

        // This method checks the Desired Speed for the Bicycles Movement Class
        private void checkQuickInputDesiredSpeedBicycleMC(IEnumerable<Network> networks)
        {
            bool warning = false;

            // The break leaves only the inner loop, so later networks are still scanned, but
            // warning stays true and the message is shown at most once.
            foreach (Network network in networks)
                foreach (Network_mc network_mc in network.IncludedNetworkMCs)
                    if (network_mc.MC_class == 4)
                    {
                        warning = true;
                        break;
                    }

            if (warning)
            {
                ShowWarningMessage("The user-specified Desired Speed will also apply to the Bicycles Movement Class.");
            }
        }

        private void UniqueIDButton_Click(object sender, RoutedEventArgs e)
        {
            // IDs are overwritten before the dialog opens, so the dialog presents the freshly
            // generated set; choosing YES then applies whatever AllIDs the user ended with.
            Network.Project.GenerateUniqueIDs(overwriteExistingIDs: true);

            ChangeDuplicateIDsDialog ChangeIDDialog = new ChangeDuplicateIDsDialog(Network.Project);
            ChangeIDDialog.Owner = this;
            ChangeIDDialog.Title = "Unique IDs";
            ChangeIDDialog.IconVisibility = Visibility.Collapsed;
            ChangeIDDialog.ShowDialog();

            if (ChangeIDDialog.ButtonClicked == GeneralPurposeModelDialog.DlgResults.YES)
            {
                Network.Project.ChangeUniqueIDs(ChangeIDDialog.AllIDs);
            }
            // Re-reads the ID note's visibility binding whichever button closed the dialog.
            textBlockNetworkIDNote.GetBindingExpression(UIElement.VisibilityProperty).UpdateTarget();
        }

        private void ImportInitialNetworkDataButton_Click(object sender, RoutedEventArgs e)
        {
            ImportInitialDemandNetworkDialog ImportInitialNetworkWindow = new ImportInitialDemandNetworkDialog()
            {
                Owner = this,
                Network = Network
            };

            ImportInitialNetworkWindow.ShowDialog();

            // A null DialogResult, which a window has when it closes without setting one, counts
            // as false, so only a confirmed import marks the dialog edited.
            if (ImportInitialNetworkWindow.DialogResult ?? false)
            {
                SetValue(DialogEditedProperty, true);
            }

        }

        private void txtBoxCategory_LostFocus(object sender, RoutedEventArgs e)
        {
            // The suggestion popup is closed before the shared quick-input lost-focus handling
            // runs.
            popupSuggestion.IsOpen = false;
            QuickInputTarget_LostFocus(sender, e);
        }
    }
}
