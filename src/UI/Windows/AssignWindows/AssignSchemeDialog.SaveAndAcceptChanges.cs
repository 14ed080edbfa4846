/*
 * Commits the assign scheme dialog: it validates the selections, writes the network details and
 * zone set onto the scheme, and copies the configuration's zone connections into the scheme zones.
 * DoValidateChanges gates DoAcceptChanges, which may rebuild the scheme zones from a changed
 * volume bin and only then calls SaveZoneConnections, so connections are matched against the
 * rebuilt zones. Connections are matched throughout by the pair of network site ID and network leg
 * ID rather than by object identity. The file also holds message-box helpers, title truncation and
 * Ctrl+wheel zoom of the configuration control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignSchemeDialog.xaml
    /// </summary>
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {
        #region Methods
        /// <summary>
        /// Does nothing without a selected network; it first detaches scheme connections whose site
        /// and leg pair is absent from the configuration, then adds or replaces connections from
        /// it.
        /// </summary>
        private void SaveZoneConnections()
        {
            if (SelectedNetwork != null)
            {
                List<AssignConfigurationZoneConnection> zoneConnections = Configuration.ZoneConnections.ToList();

                foreach (AssignSchemeZone currentZone in AssignScheme.SchemeZones)
                {
                    // A scheme connection survives if any configuration connection shares its site
                    // and leg pair, whatever zone that configuration connection belongs to.
                    List<AssignSchemeZoneConnection> currentConnections = currentZone.ZoneConnections.Where(zc => !zoneConnections.Any(c => c.NetworkLeg.NetworkSite.NetworkSiteID == zc.NetworkLeg.NetworkSite.NetworkSiteID && c.NetworkLeg.NetworkLegID == zc.NetworkLeg.NetworkLegID)).ToList();
                    // Each stale connection is detached by clearing its leg and zone references.
                    for (int i = currentConnections.Count - 1; i >= 0; i--)
                    {
                        AssignSchemeZoneConnection schemeConnection = currentConnections[i];
                        currentConnections.Remove(schemeConnection);
                        schemeConnection.NetworkLeg = null;
                        schemeConnection.SchemeZone = null;
                    }
                }

                foreach (AssignConfigurationZoneConnection zoneConnectionToAdd in zoneConnections)
                {
                    AssignSchemeZone schemeZoneInConfig = zoneConnectionToAdd.Zone;
                    // Zones are matched on their underlying Zone, so a configuration connection
                    // whose zone is not in the scheme is skipped.
                    AssignSchemeZone zone = AssignScheme.SchemeZones.FirstOrDefault(z => z.Zone == schemeZoneInConfig.Zone);
                    if (zone != null)
                    {
                        // Adds a new connection when the zone has none for this site and leg pair,
                        // e.g. configuration site 5 leg 2 with the zone holding only site 5 leg 1.
                        if (zone.ZoneConnections.Count == 0 || zone.ZoneConnections.FirstOrDefault(zc => zc.NetworkLeg.NetworkSite.NetworkSiteID == zoneConnectionToAdd.NetworkLeg.NetworkSite.NetworkSiteID && zc.NetworkLeg.NetworkLegID == zoneConnectionToAdd.NetworkLeg.NetworkLegID) == null)
                        {
                            // The leg is looked up again in the configuration's network by site
                            // and leg ID and is null if no such leg exists; the angle is narrowed
                            // to float.
                            AssignSchemeZoneConnection newZoneConnection = new AssignSchemeZoneConnection
                            {
                                SchemeZone = zone,
                                Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                                ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                                ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                                NetworkLeg = Configuration.Network.NetworkSites.SelectMany(ns => ns.NetworkLegs).FirstOrDefault(nl => nl.NetworkSite.NetworkSiteID == zoneConnectionToAdd.NetworkLeg.NetworkSite.NetworkSiteID && nl.NetworkLegID == zoneConnectionToAdd.NetworkLeg.NetworkLegID)
                            };
                            zone.ZoneConnections.Add(newZoneConnection);
                        }
                        else if (schemeZoneInConfig.ZoneConnections.FirstOrDefault(zc => zc.NetworkLeg.NetworkSite.NetworkSiteID == zoneConnectionToAdd.NetworkLeg.NetworkSite.NetworkSiteID && zc.NetworkLeg.NetworkLegID == zoneConnectionToAdd.NetworkLeg.NetworkLegID) != null)
                        {
                            AssignSchemeZoneConnection zoneConnectionToRemove = zone.ZoneConnections.FirstOrDefault(nl => nl.NetworkLeg.NetworkSite.NetworkSiteID == zoneConnectionToAdd.NetworkLeg.NetworkSite.NetworkSiteID && nl.NetworkLeg.NetworkLegID == zoneConnectionToAdd.NetworkLeg.NetworkLegID);
                            AssignSchemeZoneConnection zoneConnectionToAddTo = new AssignSchemeZoneConnection
                            {
                                SchemeZone = zone,
                                Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                                ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                                ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                                NetworkLeg = Configuration.Network.NetworkSites.FirstOrDefault(ns => ns.NetworkSiteID == zoneConnectionToAdd.NetworkLeg.NetworkSite.NetworkSiteID).NetworkLegs.FirstOrDefault(nl => nl.NetworkLegID == zoneConnectionToAdd.NetworkLeg.NetworkLegID),
                            };
                            // The old connection is detached before the new one is added, leaving
                            // one connection per site and leg pair.
                            zoneConnectionToRemove.NetworkLeg = null;
                            zoneConnectionToRemove.SchemeZone = null;
                            zone.ZoneConnections.Add(zoneConnectionToAddTo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure; only the two selection checks show a
        /// message, and HasInputError returns false without one here.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            if (SelectedZoneGroup == null)
            {
                ShowErrorMessage("No Assign OD Volume Bin was selected.");
                return false;
            }

            if (SelectedNetwork == null)
            {
                ShowErrorMessage("No Basic Network was selected.");
                return false;
            }

            if (HasInputError(this))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callers are expected to pass DoValidateChanges first, since SelectedNetwork and
        /// SelectedZoneGroup are used without null checks.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            AssignSchemeFolder schemeFolder;

            SelectedNetwork.Name = AssignNetworkName;
            SelectedNetwork.NetworkID = AssignNetworkID;
            SelectedNetwork.Title = AssignNetworkTitle;

            // Rebuilds when the bin changed, its zone count differs from the list, or some bin
            // zone is missing from the list, e.g. 4 bin zones and 4 listed with one different give
            // an intersection of 3, not 4.
            if (AssignScheme.VolumeBin != SelectedZoneGroup || AssignScheme.VolumeBin.ZonesCount != ZoneListItems.Count()
                || AssignScheme.VolumeBin.Zones.Intersect(ZoneListItems.Select(z => z.Zone.Zone)).Count() != AssignScheme.VolumeBin.Zones.Count())
            {
                // Old volume data is deleted before the bin is swapped so the repopulated zones
                // and configuration zones reflect the new bin.
                AssignScheme.DeleteSchemeVolumeData();
                AssignScheme.VolumeBin = SelectedZoneGroup;
                AssignScheme.PopulateSchemeZones();
                Configuration.RefreshZones(AssignScheme.VolumeBin);

                // The new OD volume scenario takes the bin's first sorted volume set, or null if
                // it has none, and is marked for analysis.
                AssignScheme.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.ODVolumes, enumSIIDSuffixOptions._1, AssignScheme.VolumeBin.SortedVolumeSets.FirstOrDefault()).Analyse = true;

                AssignScheme.NotifySelectedSchemeDemandScenarioChanged();
            }

            // The scheme goes into the network's first folder, or a newly created one if the
            // network has none.
            if (!SelectedNetwork.HasAssignSchemesFolders)
            {
                schemeFolder = SelectedNetwork.AddNewAssignSchemeFolder(null);
            }
            else
            {
                schemeFolder = SelectedNetwork.AssignSchemeFolders.FirstOrDefault();
            }

            AssignScheme.SchemeFolder = schemeFolder;

            Configuration.SaveChanges();

            // Runs after zone repopulation so configuration connections are matched against the
            // current scheme zones.
            SaveZoneConnections();
            IsSaved = true;
            AssignScheme.Network.NotifyNetworkLayoutChanged();

            base.DoAcceptChanges();
        }

        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();
        }

        /// <summary>
        /// Takes a resource key rather than text; a missing or non-string resource gives the dialog
        /// null. It offers only Yes and No, and returns the button clicked with the dialog's
        /// show-again choice in showMsg.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            DoNotShowAgainMsgDialog dialog = new DoNotShowAgainMsgDialog(System.Windows.Application.Current.TryFindResource(msg) as string)
            {
                Owner = this,
                ShowCancelButton = false,
                ShowApplyButton = false,
                ShowOKButton = false,
                ShowYesButton = true,
                ShowNoButton = true
            };

            dialog.ShowDialog();
            showMsg = dialog.ShowConfirmationMsg;
            return dialog.ButtonClicked;
        }

        /// <summary>
        /// Shows msg as literal text; only the caption comes from a resource key.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            System.Windows.MessageBox.Show(this, msg, TryFindResource("msgboxtextWarningCaption") as string, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
        }

        private void ShowErrorMessage(string msg)
        {
            System.Windows.MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        /// <summary>
        /// Updates title of dialog with the name of the selected network
        /// </summary>
        private void UpdateDialogTitle()
        {
            // FindResource throws if the key is missing, unlike TryFindResource used by the
            // message helpers.
            string temp = (string)FindResource("dialogtextNetworkConfiguration");
            if (SelectedNetwork != null)
            {
                // Remove(30) keeps the first 30 characters, so a 35-character name is cut to 30.
                this.Title = temp + " - " + (SelectedNetwork.Name.Length > 30 ? SelectedNetwork.Name.Remove(30) : SelectedNetwork.Name);
            }
            else
            {
                // Resets the title only when it differs, avoiding a redundant property change.
                if (Title != temp)
                {
                    this.Title = temp;
                }
            }
        }
        #endregion

        #region Event Methods
        private void dialog_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Ctrl+wheel zooms; marking the event handled stops the wheel from also
            // scrolling.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
                double scale = 0.1;
                // A Delta of zero takes the zoom-out branch.
                if (e.Delta > 0)
                {
                    // Zoom-in is capped at 2, e.g. 1.95 plus 0.1 would be 2.05, so 2 is set.
                    if (configurationControl.Scale + scale > 2)
                    {
                        configurationControl.Scale = 2;
                    }
                    else
                    {
                        configurationControl.Scale += scale;
                    }
                }
                else
                {
                    // Zoom-out is floored at 0.3, e.g. 0.35 minus 0.1 would be 0.25, so 0.3 is
                    // set.
                    if (configurationControl.Scale - scale < 0.3)
                    {
                        configurationControl.Scale = 0.3;
                    }
                    else
                    {
                        configurationControl.Scale -= scale;
                    }
                }
            }
        }
        #endregion

        private void ListboxZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public void refreshAssignNetworkZonesList()
        {
        }
    }
}
