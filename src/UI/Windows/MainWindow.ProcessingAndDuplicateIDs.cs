/*
 * Reports the progress and results of the processing engine on the main window, and warns the user
 * about duplicate IDs in the project. Progress events turn the engine's mode into a localized
 * status line and a percentage. The completion event resets the application status and then checks
 * the diagnostics of the processed sites or networks. When those diagnostics hold errors, it shows
 * one diagnostic popup. Both the duplicate-ID dialog and the diagnostic popup offer a "do not show
 * again" choice, which is written back into UserSettingsManager.UserOptions so that later calls
 * skip the dialog.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

using CommunityToolkit.Mvvm.ComponentModel;

using GongSolutions.Wpf.DragDrop;

using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

using Tenduke.Client;

using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid;

using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region External database connections

        /// <summary>
        /// Picks a localized format template for each processing mode. Single-item modes fill only
        /// {0} with the current item's name. "All" modes also fill {1} and {2} with the progress
        /// count and the total; for example, AllNetworks on item "N2" at 2 of 5 gives the template
        /// "N2", 2 and 5.
        /// </summary>
        private void _processingEngine_ProcessingProgress(object sender, ProcessingEngineProgressEventArgs e)
        {
            switch (e.processingMode)
            {
                case enumSIUIProcessingModes.Site:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingSiteProgressTemplate") as string, e.nameCurrentItem);
                    break;

                case enumSIUIProcessingModes.AllSites:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingAllSitesProgressTemplate") as string, e.nameCurrentItem, e.numProgress, e.numTotal);
                    break;

                case enumSIUIProcessingModes.Network:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingNetworkProgressTemplate") as string, e.nameCurrentItem);
                    break;

                case enumSIUIProcessingModes.AllNetworks:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingAllNetworksProgressTemplate") as string, e.nameCurrentItem, e.numProgress, e.numTotal);
                    break;

                case enumSIUIProcessingModes.Route:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingRouteProgressTemplate") as string, e.nameCurrentItem);
                    break;

                case enumSIUIProcessingModes.AllRoutes:
                    ApplicationStatusText = string.Format(TryFindResource("stringProcessingAllRoutesProgressTemplate") as string, e.nameCurrentItem, e.numProgress, e.numTotal);
                    break;

                // For an unknown mode the status text is left as it was, but the percentage below
                // is still updated.
                default:
                    break;
            }

            ApplicationOperationProgressPercentage = e.progressPercent;
        }

        private void _processingEngine_ProcessingError(object sender, AsyncCompletedEventArgs e)
        {
        }

        private void _processingEngine_ProcessingWarning(object sender, AsyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Runs once the engine finishes. The number of processed objects and the type of the first
        /// one decide which diagnostics are checked and which message is used. With zero objects,
        /// only the status reset and the focus call take effect.
        /// </summary>
        private void _processingEngine_ProcessingComplete(object sender, ProcessingEngineCompleteEventArgs e)
        {
            // The status is set back to Ready before any modal dialog opens, so the window does
            // not stay in its busy state while the user reads the messages.
            ApplicationStatus = (int)enumApplicationStatus.Ready;

            if (_processingEngine.ProcessObjects.Count == 1)
            {
                if (_processingEngine.ProcessObjects[0] is Site)
                {
                    Site site = _processingEngine.ProcessObjects[0] as Site;

                    bool processContainsErrors = false;
                    // The helper gets the site's sorted diagnostics and can set
                    // processContainsErrors through the ref argument. The popup below then names
                    // the single site.
                    TryShowProcessErrorMessage(site.SortedSIDiagnostics, ref processContainsErrors);
                    if (processContainsErrors)
                    {
                        ShowDiagnosticMessages(string.Format(TryFindResource("msgboxtextDiagnosticMsgSingleSiteStrFormat") as string, site.Name));
                    }
                }
                else if (_processingEngine.ProcessObjects[0] is Network)
                {
                    Network network = _processingEngine.ProcessObjects[0] as Network;

                    bool processContainsErrors = false;
                    TryShowProcessErrorMessage(network.SortedSIDiagnostics, ref processContainsErrors);
                    if (processContainsErrors)
                    {
                        ShowDiagnosticMessages(string.Format(TryFindResource("msgboxtextDiagnosticMsgSingleNetworkStrFormat") as string, network.Name));
                    }
                }
            }
            else if (_processingEngine.ProcessObjects.Count > 1)
            {
                // Only the first object's type selects the branch. OfType then keeps just the
                // objects of that type, so in a mixed list the objects of the other type are not
                // reported.
                if (_processingEngine.ProcessObjects[0] is Site)
                {
                    IEnumerable<Site> sites = _processingEngine.ProcessObjects.OfType<Site>();

                    // Both flags are shared by every call in the loop, so the results for all the
                    // sites add up into one summary popup instead of one popup per site.
                    bool allSitesContainErrors = false,
                         allSitesContainWarnings = false;
                    foreach (Site site in sites)
                    {
                        TryShowDismissableProcessErrorMessage(site.SortedSIDiagnostics, ref allSitesContainErrors, ref allSitesContainWarnings);
                    }
                    if (allSitesContainErrors)
                    {
                        ShowDiagnosticMessages(TryFindResource("msgboxtextDiagnosticMsgMultiSites") as string);
                    }
                }
                else if (_processingEngine.ProcessObjects[0] is Network)
                {
                    IEnumerable<Network> networks = _processingEngine.ProcessObjects.OfType<Network>();

                    bool allNetworksContainErrors = false,
                         allNetworksContainWarnings = false;
                    foreach (Network network in networks)
                    {
                        // The same shared-flag pattern as for sites: each network's diagnostics
                        // can set the shared flags, and at most one summary popup follows the
                        // loop.
                        TryShowDismissableProcessErrorMessage(network.SortedSIDiagnostics, ref allNetworksContainErrors, ref allNetworksContainWarnings);
                    }
                    if (allNetworksContainErrors)
                    {
                        ShowDiagnosticMessages(TryFindResource("msgboxtextDiagnosticMsgMultiNetworks") as string);
                    }
                }
            }

            // Gives keyboard focus back to the main window after any dialogs have closed.
            Focus();
        }

        /// <summary>
        /// Does nothing when the user has turned off the duplicate-ID message. Otherwise it asks
        /// the project for its duplicates and shows one informational dialog. The dialog's fixed
        /// text comes from resources and is followed by a bold heading for each kind of object that
        /// has duplicates.
        /// </summary>
        private void CheckProjectForDuplicateIDs()
        {
            if (UserSettingsManager.UserOptions.Show_duplicated_siteID_message)
            {
                // The returned dictionary is keyed by the objects involved. Only the runtime types
                // of its keys are used here, to decide which category headings to add.
                Dictionary<object, string> duplicates = Project.GenerateUniqueIDs(true);

                if (!duplicates.IsNullOrEmpty())
                {
                    List<Tuple<string, Typeface>> lines = new();
                    Typeface normal = new("Tahoma");
                    Typeface bold = new Typeface(new FontFamily("Tahoma"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_0") as string, normal));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_1") as string, normal));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_2") as string, bold));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_3") as string, normal));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_4") as string, bold));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_5") as string, normal));
                    lines.Add(new (TryFindResource("dialogtextDuplicateIDsFound_6") as string, normal));

                    // The dialog grows by extraLines times 12 units. It starts with 4 extra lines
                    // and adds one for each category heading. For example, if sites and routes
                    // both have duplicates, extraLines is 6 and the height grows by 72.
                    int lineHeight = 12;
                    int extraLines = 4;

                    if (duplicates.Keys.OfType<Site>().Any())
                    {
                        // The leading newline puts each category heading on its own line, below
                        // the text before it.
                        lines.Add(new("\nSites", bold));
                        ++extraLines;
                    }

                    if (duplicates.Keys.OfType<Network>().Any())
                    {
                        lines.Add(new("\nNetworks", bold));
                        ++extraLines;
                    }

                    if (duplicates.Keys.OfType<Route>().Any())
                    {
                        lines.Add(new("\nRoutes", bold));
                        ++extraLines;
                    }

                    if (duplicates.Keys.OfType<SiteVolumeBin>().Any())
                    {
                        lines.Add(new("\nSite Volume Bins", bold));
                        ++extraLines;
                    }

                    if (duplicates.Keys.OfType<AssignVolumeBin>().Any())
                    {
                        lines.Add(new("\nAssign Volume Bins", bold));
                        ++extraLines;
                    }

                    // The dialog only offers OK, so it gives no choice to act on; it only informs
                    // the user and records the "do not show again" setting.
                    DoNotShowAgainMsgDialog dialog = new DoNotShowAgainMsgDialog(lines);
                    dialog.Height += extraLines * lineHeight;
                    dialog.Title = TryFindResource("msgDuplicateIDsFoundTitle") as string;
                    dialog.Owner = this;
                    dialog.ShowCancelButton = false;
                    dialog.ShowApplyButton = false;
                    dialog.ShowOKButton = true;
                    dialog.ShowYesButton = false;
                    dialog.ShowNoButton = false;
                    dialog.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                    dialog.ShowDialog();
                    // Stores the dialog's checkbox result. If this is false, later calls return at
                    // the first check without opening the dialog.
                    UserSettingsManager.UserOptions.Show_duplicated_siteID_message = dialog.ShowConfirmationMsg;
                }
            }
        }

        /// <summary>
        /// Returns false at the first non-unique ID, checked in this order: each network site's
        /// site, then the network itself, then each route. It returns true only when all of them
        /// are unique; empty site and route lists pass, so the result then depends only on the
        /// network's own ID.
        /// </summary>
        private bool CheckAllIDsAreUnique(Network network)
        {
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                if (networkSite.Site.IsIDUnique)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }

            if (!network.IsIDUnique)
            {
                return false;
            }

            foreach (Route route in network.Routes)
            {
                if (!route.IsIDUnique)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion External database connections

        #region User messages
        /// <summary>
        /// Does nothing for null or empty text, or when the user has turned diagnostic popups off.
        /// The dialog shows only an OK button, with no icon. The checkbox result is written back
        /// into the user options, so choosing not to show it again stops later popups.
        /// </summary>
        private void ShowDiagnosticMessages(string str)
        {
            if (!string.IsNullOrEmpty(str) && UserSettingsManager.UserOptions.Show_diagnostic_popup_message)
            {
                DoNotShowAgainMsgDialog dialog = new DoNotShowAgainMsgDialog(str);
                dialog.ShowYesButton = false;
                dialog.ShowNoButton = false;
                dialog.ShowOKButton = true;
                dialog.IconVisibility = Visibility.Collapsed;
                dialog.Title = TryFindResource("msgboxtextDiagnosticMessages") as string;
                dialog.Owner = this;
                dialog.ShowDialog();
                UserSettingsManager.UserOptions.Show_diagnostic_popup_message = dialog.ShowConfirmationMsg;
            }
        }
        #endregion User messages
    }
}
