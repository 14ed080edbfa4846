using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.TabItems;
using System.Collections;
using System.Timers;
using System.Collections.Generic;
using System.Windows.Threading;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Defines the contents and interface for the "Output" ribbon tab.
    /// </summary>
    public partial class AssignOutputRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// Executed when the "User Report" button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandAssignOpenUserReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only networks that have sites, compatible input data, stored output and an
            // assignment type take part in the user report; all other
            // selected networks are silently left out.
            IEnumerable<Network> selectedNetworks = MainWindow.NetworkProjectPane.SelectedNetworks.Where(n =>
                n.NetworkSites.Count > 0
                && n.IsInputDataCompatible
                && n.HasNetworkOutput
                && n.NetworkType.In(enumSINetworkTypes.Assign));

            IEnumerable<AssignScheme> selectedSchemes = selectedNetworks.Where(n => n.AssignScheme != null).Select(n => n.AssignScheme);
            int userReportOption = 1;

            // If every selected template writes its workbooks together, all networks must share
            // one output version. All is true on an empty template selection, so mismatched
            // versions are reported even before any template is chosen.
            if (UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection.Where(t => t.IsSelected).All(t => t.UserReportCreationOption == 0)
                && !selectedNetworks.All(n => n.NetworkOutput.GeneratedByVersion == selectedNetworks.Select(a => a.NetworkOutput.GeneratedByVersion).FirstOrDefault()))
            {
                showErrorMessage(TryFindResource("reportInconsistentOutputVersionsMessage") as string);
                return;
            }

            // With no template selected, the template drop-down is opened instead of generating
            // anything, so the user can pick one and click again.
            if (!UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection.Any(t => t.IsSelected))
            {
                On_AssignUserReportDropDownOpen(ribbonButtonOpenAssignUserReport, null);
                return;
            }

            // Stops here when no target folder is chosen or the user declines the confirmation.
            if (!CheckAndConfirmFolderSelection())
                return;

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // Report creation runs inside OpenReports; the creation option passed here is always
            // SeparateWorkbooks.
            TabItemsManager.OpenReports(() => createMultipleAssignReports(selectedSchemes, activeTabGroup, userReportOption: userReportOption));
        }

        /// <summary>
        /// Opens the assign scheme user reports (option 7) of the chosen network templates: one tab
        /// for all schemes when the template asks for one report (creation option 0), the option
        /// passed is 0 and more than one scheme is selected, else one tab per scheme.
        /// </summary>
        private void createMultipleAssignReports(IEnumerable<AssignScheme> schemes, TabGroup activeTabGroup, int userReportOption)
        {
            var selectedSchemes = schemes.ToList();
            foreach (var template in UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection.Where(t => t.IsSelected).ToList())
            {
                if (selectedSchemes.Count > 1 && userReportOption == 0 && template.UserReportCreationOption == 0)
                {
                    var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 7, Project, -3, true, activeTabGroup);
                    reportTabItem.AssignSchemes = selectedSchemes;
                    reportTabItem.UpdateHeader();
                    reportTabItem.CreateReport();
                }
                else
                {
                    foreach (var scheme in selectedSchemes)
                    {
                        var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 7, scheme.Network, Project, -3, activeTabGroup);
                        reportTabItem.AssignSchemes = new[] { scheme };
                        reportTabItem.UpdateHeader();
                        reportTabItem.CreateReport();
                    }
                }
            }
        }

        /// <summary>
        /// Executed when the "Summary" option of the ribbon button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandAssignSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Network selectedNetwork = null;
            // No network is passed, so the summary tab is opened for the project as a whole.
            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 415, selectedNetwork, Project, 0, 0, null);
        }

        /// <summary>
        /// Decides whether the "Summary" option is available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandAssignSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        /// <summary>
        /// Executed when the "Trip Report" / "OD" button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandAssignTripSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TabItemsManager.OpenReports(() =>
            {
                // Only networks whose assign scheme already holds output are used; the others are
                // skipped without a message.
                foreach (var network in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme))
                {
                    var selectedODs = network.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Where(ods => ods.IsSelected).ToList();

                    // Opens or reuses one trip report tab for each OD pair selected in the volume
                    // bin, so n selected pairs give n tabs per network.
                    foreach (var odSelection in selectedODs)
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 405, network.AssignScheme, odSelection, Project, 0, -3, null);
                    }
                }
            });
        }

        /// <summary>
        /// Decides whether the "Trip Report" button is available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandAssignTripSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The colour and IsEnabled are set on every CanExecute query so the split button
            // always looks the way the command state says.
            e.CanExecute = CheckSchemeOutputCanExecute(false);
            if (e.CanExecute)
            {
                ribbonSplitButtonODTripSummary.Foreground = Brushes.Black;
            }
            else
            {
                ribbonSplitButtonODTripSummary.Foreground = Brushes.Gray;
            }
            ribbonSplitButtonODTripSummary.IsEnabled = e.CanExecute;
        }
    }
}
