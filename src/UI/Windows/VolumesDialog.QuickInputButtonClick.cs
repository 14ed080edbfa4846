/*
 * Spreads the value under the quick-input button to other records. It finds the record and the
 * bound property behind the control that last had focus, opens a QuickInputDialog set up for that
 * property, and copies the record's value to the scope the user picks (leg, site, folder, project
 * or networks) through the record's ApplyTo interfaces. The record comes from the control's
 * DataContext and may be unwrapped three times: from a collection view, from a grid cell wrapper,
 * and from the OD record to its per-class record when a single movement class is shown. Pedestrian
 * main-crossing values are first copied between the crossing and its leg, and then both are
 * spread. Spreads beyond the current site are also recorded in list_AllSitesAllLegs or
 * list_AllSites under the property name, and two local functions share the handler's record and
 * property name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for VolumesDialog.xaml
/// </summary>
public partial class VolumesDialog : MasterSiteBasedDialog
{

    /// <summary>
    /// Click handler for the quick-input button. It acts on PreviousFocusedControl, and with none
    /// recorded the click does nothing. Every path ends in a return, so at most one dialog opens
    /// per click. A property name that matches no branch returns without opening a dialog.
    /// </summary>
    private void QuickInputButton_Click(object sender, RoutedEventArgs e)
    {
        // Binding path of the focused control's value property. It stays empty for any control
        // type not tested below, and an empty name falls through every branch to the default
        // return of the settings switch.
        string cellnode = "";
        // Record whose property is spread. Both local functions capture this variable and
        // cellnode, so each reassignment below changes what they act on when they are called
        // later.
        object currentsetting;

        if (PreviousFocusedControl == null) return;

        // current record of the focused control
        var datacontext = PreviousFocusedControl.DataContext;
        // A control bound to a list has the collection itself as its DataContext, so the record is
        // the current item of the collection's default view, which is the row the user is on. A
        // single-object DataContext is used as it is.
        currentsetting = datacontext is IEnumerable
            ? CollectionViewSource.GetDefaultView(datacontext).CurrentItem
            : datacontext;

        // bound property of the focused control
        if (PreviousFocusedControl is CheckBox)
        {
            // Checkboxes and radio buttons bind IsChecked, combo boxes bind SelectedValue, and
            // text-based boxes bind Text. Only the path string of that binding is kept, and it
            // serves as the property name for every ApplyTo call.
            cellnode = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
        }
        else if (PreviousFocusedControl is ValidatedNumericBox)
        {
            // ValidatedNumericBox is tested before the plain TextBox branch. Both branches read
            // the Text binding, so the path comes out the same either way.
            cellnode = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        }
        else if (PreviousFocusedControl is ComboBox)
        {
            // For a combo box the SelectedValue path is used, which names the property the chosen
            // value is written to.
            cellnode = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
        }
        else if (PreviousFocusedControl is TextBox)
        {
            cellnode = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        }
        else if (PreviousFocusedControl is RadioButton)
        {
            cellnode = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
        }

        // grid cell: use the record behind the cell
        if (currentsetting is Controls.LegDisplayGrids.CellDataItemSource cell)
        {
            // A legs-grid cell wraps its row record, so the real record is cell.Source. Paths
            // bound through the wrapper carry a "Source." prefix, and the 7 characters of that
            // prefix are cut off so the name matches a property of the record. For example,
            // "Source.Flow_scale" becomes "Flow_scale".
            currentsetting = cell.Source;

            if (cellnode.StartsWith("Source."))
            {
                cellnode = cellnode.Substring(7);
            }
        }

        // od: current mc only (a total cell keeps its movement)
        if (currentsetting is Movement_vehicle_od od && Site.CurrentMC != Movement_class.All && !cellnode.StartsWith("VolumeTotalFor"))
        {
            // When a single movement class is shown, the OD record is replaced by its per-class
            // record, so the value is copied from the class the user sees. If the OD has no record
            // for that class, the OD itself stays the source. The totals are the movement's own.
            var odmc = od.ExistingMovVehODMCs.FirstOrDefault(mc => mc.Movement_class == Site.CurrentMC);

            if (odmc != null)
            {
                // From here on, every later branch works on the per-class record instead of the
                // OD, and so do both local functions.
                currentsetting = odmc;
            }
        }

        // dialog: vehicle movement volumes
        if (cellnode == "VolumeForSeparate")
        {
            // Three vehicle-volume cells share the same TargetSetting value. They differ only in
            // label, note and whether the all-classes radio is shown. This separate-layout branch
            // is the only one of the three that keeps both class choices visible.
            var dialog_separate = new QuickInputDialog
            {
                Site = Site,
                TargetSetting = 16,
                ParaName_ForDisplay = "Vehicle Movement Volume (veh)",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                Note = "Total (veh) values will be calculated automatically.",
            };

            // Owner is set before ShowDialog so the modal dialog belongs to this window.
            // ShowDialog blocks until the dialog closes, so the options read afterwards are the
            // user's final choices. The same order is kept in every branch.
            dialog_separate.Owner = this;
            dialog_separate.ShowDialog();

            // Spreads the focused volume through _ApplyToTarget. If neither class option is
            // chosen, or the target is one it does not handle, nothing changes. Its result is not
            // needed because the handler returns right after.
            _ApplyToTarget(dialog_separate);
            return;
        }

        if (cellnode == "VolumeForPercentage")
        {
            var dialog_percentage = new QuickInputDialog
            {
                Site = Site,
                TargetSetting = 16,
                ParaName_ForDisplay = "Vehicle Movement Volume (%)",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                Note = "Light Vehicle values will be calculated automatically.",
            };

            dialog_percentage.Owner = this;
            // Hiding radioAllMCs removes the all-classes choice from the dialog for percentage
            // volumes, so the user can only target the current class.
            dialog_percentage.radioAllMCs.Visibility = Visibility.Collapsed;
            dialog_percentage.ShowDialog();

            _ApplyToTarget(dialog_percentage);
            return;
        }

        if (cellnode == "VolumeForTotalVeh")
        {
            var dialog_totalveh = new QuickInputDialog
            {
                Site = Site,
                TargetSetting = 16,
                ParaName_ForDisplay = "Vehicle Movement Volume (veh)",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                Note = "Light Vehicle values will be calculated automatically.",
            };

            dialog_totalveh.Owner = this;
            // Apart from its label, this branch matches the percentage branch: the same note,
            // hidden all-classes radio and generic spread.
            dialog_totalveh.radioAllMCs.Visibility = Visibility.Collapsed;
            dialog_totalveh.ShowDialog();

            _ApplyToTarget(dialog_totalveh);
            return;
        }

        // dialog: pedestrian main crossings
        var _pedcells = new[]
        {
            "Volume",
            "PedMainCrossingVolume",
            "Flow_scale",
            "PedMainCrossingFlowScale",
            "Peak_flow_factor",
            "PedMainCrossingPeakFlowFactor",
            "Growth_rate",
            "PedMainCrossingGrowthRate",
        };

        // Main-crossing values exist twice: on the crossing record (Volume, Flow_scale,
        // Peak_flow_factor, Growth_rate) and on the leg (the PedMainCrossing names). This branch
        // runs only while the pedestrian tab is selected. On other tabs, names such as Flow_scale
        // or Peak_flow_factor go on to the settings switch below.
        if (tabitemPedVolumes.IsSelected && _pedcells.Contains(cellnode))
        {
            // The record is either the crossing itself or, for a leg cell, the leg. _isleg records
            // which side the user edited, so the switch below knows which way to copy.
            var _pedcrossing = currentsetting as Movement_ped;
            Leg _pedoppositeleg;
            var _isleg = false;

            if (_pedcrossing == null)
            {
                // For a leg cell, the crossing to spread is the leg's full crossing, and the leg
                // itself is kept as the other side.
                _pedcrossing = (currentsetting as Leg).MovementPedFullCrossing;
                _pedoppositeleg = currentsetting as Leg;
                _isleg = true;
            }
            else
            {
                // For a crossing cell, the leg side is the crossing's origin leg.
                _pedoppositeleg = _pedcrossing.OriginLeg;
            }

            // A leg without a full crossing has nothing to spread, so the click ends here.
            if (_pedcrossing == null) return;

            string _oppolegname;
            string _displayname;

            // sync crossing and leg values
            switch (cellnode)
            {
                // Each case maps either name of a pair to the crossing's name (cellnode) and the
                // leg's name (_oppolegname), fetches the display text from resources, and copies
                // the edited side onto the other. For example, a leg cell bound to
                // PedMainCrossingGrowthRate gives cellnode "Growth_rate" and _oppolegname
                // "PedMainCrossingGrowthRate", and copies the leg's rate into the crossing.
                case "Peak_flow_factor":
                case "PedMainCrossingPeakFlowFactor":
                    cellnode = "Peak_flow_factor";
                    _oppolegname = "PedMainCrossingPeakFlowFactor";
                    _displayname = TryFindResource("dialogtextPedMovPeakFlowFactor") as string;

                    if (_isleg)
                        _pedcrossing.Peak_flow_factor = _pedoppositeleg.PedMainCrossingPeakFlowFactor;
                    else
                        _pedoppositeleg.PedMainCrossingPeakFlowFactor = _pedcrossing.Peak_flow_factor;
                    break;

                case "Growth_rate":
                case "PedMainCrossingGrowthRate":
                    cellnode = "Growth_rate";
                    _oppolegname = "PedMainCrossingGrowthRate";
                    _displayname = TryFindResource("dialogtextPedMovGrowthRate") as string;

                    if (_isleg)
                        _pedcrossing.Growth_rate = _pedoppositeleg.PedMainCrossingGrowthRate;
                    else
                        _pedoppositeleg.PedMainCrossingGrowthRate = _pedcrossing.Growth_rate;
                    break;

                case "Flow_scale":
                case "PedMainCrossingFlowScale":
                    cellnode = "Flow_scale";
                    _oppolegname = "PedMainCrossingFlowScale";
                    _displayname = TryFindResource("dialogtextPedMovFlowScale") as string;

                    if (_isleg)
                        _pedcrossing.Flow_scale = _pedoppositeleg.PedMainCrossingFlowScale;
                    else
                        _pedoppositeleg.PedMainCrossingFlowScale = _pedcrossing.Flow_scale;
                    break;

                // After the three named pairs, only "Volume" and "PedMainCrossingVolume" are left
                // in _pedcells, so the default case is the volume pair.
                default:
                    cellnode = "Volume";
                    _oppolegname = "PedMainCrossingVolume";
                    _displayname = TryFindResource("numericdataitem_volume_peds") as string;

                    if (_isleg)
                        _pedcrossing.Volume = _pedoppositeleg.PedMainCrossingVolume;
                    else
                        _pedoppositeleg.PedMainCrossingVolume = _pedcrossing.Volume;
                    break;
            }

            // Crossings of Type 4 get the dialog with TargetSetting 28, whose switch has no
            // current-leg case. Every other type gets TargetSetting 27, where the current leg is
            // handled.
            if (_pedcrossing.Type != 4)
            {
                var dialog_pedsetting = new QuickInputDialog
                {
                    Site = Site,
                    Record = _pedcrossing,
                    TargetSetting = 27,
                    ParaName_ForDisplay = _displayname,
                    Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                };

                dialog_pedsetting.Owner = this;
                dialog_pedsetting.ShowDialog();

                // Any movement-class option other than the default ends the click here, without
                // spreading.
                if (dialog_pedsetting.TargetMCOption != default) return;

                switch (dialog_pedsetting.TargetOption)
                {
                    case enumSIQuickInputTargetOptions.CurrentLeg:
                        ((IApplyToLeg)_pedcrossing).ApplyToLeg(cellnode);
                        break;

                    case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                        ((IApplyToIntersection)_pedcrossing).ApplyToIntersection(cellnode);
                        ((IApplyToIntersection)_pedoppositeleg).ApplyToIntersection(_oppolegname);
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                        ((IApplyToAllSitesAllLegsCurrentFolder)_pedcrossing).ApplyToAllSitesAllLegsCurrentFolder(cellnode);
                        ((IApplyToAllSitesAllLegsCurrentFolder)_pedoppositeleg).ApplyToAllSitesAllLegsCurrentFolder(_oppolegname);
                        // Scopes beyond the current site also store both source records in
                        // list_AllSitesAllLegs, each under its own property name.
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                        ((IApplyToAllSitesAllLegs)_pedcrossing).ApplyToAllSitesAllLegs(cellnode);
                        ((IApplyToAllSitesAllLegs)_pedoppositeleg).ApplyToAllSitesAllLegs(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    // In this dialog both network options call the same all-network-sites method.
                    case enumSIQuickInputTargetOptions.AllNetworkSitesAllLegs:
                    case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                        ((IApplyToAllNetworkSitesAllLegs)_pedcrossing).ApplyToAllNetworkSitesAllLegs(cellnode);
                        ((IApplyToAllNetworkSitesAllLegs)_pedoppositeleg).ApplyToAllNetworkSitesAllLegs(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                        ((IAllSitesAllLegsAllNetworks)_pedcrossing).ApplyToAllSitesAllLegsAllNetworks(cellnode);
                        ((IAllSitesAllLegsAllNetworks)_pedoppositeleg).ApplyToAllSitesAllLegsAllNetworks(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;
                }
            }
            else
            {
                var dialog_pedfullcrossing = new QuickInputDialog
                {
                    Site = Site,
                    Record = _pedcrossing,
                    TargetSetting = 28,
                    ParaName_ForDisplay = _displayname,
                    Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                };

                dialog_pedfullcrossing.Owner = this;
                dialog_pedfullcrossing.ShowDialog();

                // As in the other crossing dialog, a non-default class option leaves every value
                // unspread.
                if (dialog_pedfullcrossing.TargetMCOption != default) return;

                switch (dialog_pedfullcrossing.TargetOption)
                {
                    case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                        ((IApplyToIntersection)_pedcrossing).ApplyToIntersection(cellnode);
                        ((IApplyToIntersection)_pedoppositeleg).ApplyToIntersection(_oppolegname);
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                        ((IApplyToAllSitesAllLegsCurrentFolder)_pedcrossing).ApplyToAllSitesAllLegsCurrentFolder(cellnode);
                        ((IApplyToAllSitesAllLegsCurrentFolder)_pedoppositeleg).ApplyToAllSitesAllLegsCurrentFolder(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                        ((IApplyToAllSitesAllLegs)_pedcrossing).ApplyToAllSitesAllLegs(cellnode);
                        ((IApplyToAllSitesAllLegs)_pedoppositeleg).ApplyToAllSitesAllLegs(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    // In this dialog only the selected-networks option reaches the
                    // all-network-sites method. AllNetworkSitesAllLegs has no case here and leaves
                    // the values as they are.
                    case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                        ((IApplyToAllNetworkSitesAllLegs)_pedcrossing).ApplyToAllNetworkSitesAllLegs(cellnode);
                        ((IApplyToAllNetworkSitesAllLegs)_pedoppositeleg).ApplyToAllNetworkSitesAllLegs(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;

                    case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                        ((IAllSitesAllLegsAllNetworks)_pedcrossing).ApplyToAllSitesAllLegsAllNetworks(cellnode);
                        ((IAllSitesAllLegsAllNetworks)_pedoppositeleg).ApplyToAllSitesAllLegsAllNetworks(_oppolegname);
                        list_AllSitesAllLegs[cellnode] = _pedcrossing;
                        list_AllSitesAllLegs[_oppolegname] = _pedoppositeleg;
                        break;
                }
            }

            // The pedestrian branch always returns here, whatever option was chosen.
            return;
        }

        // dialog: site and leg settings
        switch (cellnode)
        {
            // Volume data settings are spread as one group. Whichever of the four cells was
            // focused, the three site properties and the model setting's Hours_per_year are spread
            // together.
            case "Unittimeforvolumes":
            case "Peakflowperiod":
            case "Volume_data_method":
            case "Site.ModelSetting.Hours_per_year":
                {
                    var _volumedatanames = new[]
                    {
                        "Unittimeforvolumes",
                        "Peakflowperiod",
                        "Volume_data_method",
                    };

                    var dialog_volumedata = new QuickInputDialog
                    {
                        Site = Site,
                        Record = currentsetting,
                        TargetSetting = 24,
                        ParaName_ForDisplay = "Volume Data Settings",
                        Message = "Apply current settings to",
                    };

                    dialog_volumedata.Owner = this;
                    dialog_volumedata.ShowDialog();

                    if (dialog_volumedata.TargetMCOption != default) return;

                    Site_modelsetting _modelsetting;

                    // Only the four site-wide targets are handled in this group. Any other choice,
                    // such as the current leg, changes nothing. Each case treats currentsetting as
                    // a Site.
                    switch (dialog_volumedata.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                            foreach (var name in _volumedatanames)
                            {
                                ((IAllSitesCurrentFolder)currentsetting).ApplyToAllSitesCurrentFolder(name);
                                list_AllSites[name] = currentsetting;
                            }

                            _modelsetting = (currentsetting as Site).ModelSetting;
                            // A site without a model setting stops after the three site
                            // properties, so Hours_per_year is neither spread nor recorded.
                            if (_modelsetting == null) return;

                            ((IAllSitesCurrentFolderModelParameter)_modelsetting).ApplyToAllSitesCurrentFolderModelParameter("Hours_per_year");
                            // Hours_per_year is recorded against the site record, not against the
                            // model setting that was spread.
                            list_AllSites["Hours_per_year"] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSites:
                            foreach (var name in _volumedatanames)
                            {
                                ((IAllSites)currentsetting).ApplyToAllSites(name);
                                list_AllSites[name] = currentsetting;
                            }

                            _modelsetting = (currentsetting as Site).ModelSetting;
                            if (_modelsetting == null) return;

                            ((IAllSitesModelParameter)_modelsetting).ApplyToAllSitesModelParameter("Hours_per_year");
                            list_AllSites["Hours_per_year"] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                            foreach (var name in _volumedatanames)
                            {
                                ((IAllSitesAllSelectedNetworks)currentsetting).ApplyToAllSitesAllSelectedNetworks(name);
                                list_AllSites[name] = currentsetting;
                            }

                            _modelsetting = (currentsetting as Site).ModelSetting;
                            if (_modelsetting == null) return;

                            ((IAllSitesAllSelectedNetworksModelParameter)_modelsetting).ApplyToAllSitesAllSelectedNetworksModelParameter("Hours_per_year");
                            list_AllSites["Hours_per_year"] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                            foreach (var name in _volumedatanames)
                            {
                                ((IAllSitesAllNetworks)currentsetting).ApplyToAllSitesAllNetworks(name);
                                list_AllSites[name] = currentsetting;
                            }

                            _modelsetting = (currentsetting as Site).ModelSetting;
                            if (_modelsetting == null) return;

                            ((IAllSitesAllNetworksModelParameter)_modelsetting).ApplyToAllSitesAllNetworksModelParameter("Hours_per_year");
                            list_AllSites["Hours_per_year"] = currentsetting;
                            break;
                    }

                    return;
                }

            case "MC1_ShownInSeparateVolumeSummary":
            case "MC2_ShownInSeparateVolumeSummary":
            case "MC_ShownInTotalVolumeSummary":
            case "Is_ped_in_volume_display":
                {
                    // The four volume-display switches are also spread as one group, whichever one
                    // was focused.
                    var _checkgroup = new[]
                    {
                        "MC1_ShownInSeparateVolumeSummary",
                        "MC2_ShownInSeparateVolumeSummary",
                        "MC_ShownInTotalVolumeSummary",
                        "Is_ped_in_volume_display",
                    };

                    // Unlike the volume-data dialog, no Record is passed here. The switch only
                    // handles the four site-wide targets.
                    var dialog_volumedisplay = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 24,
                        ParaName_ForDisplay = "Volume Display Settings",
                        Message = "Apply current settings to",
                        Note = "Settings for Movement Classes and Pedestrians in Volume Displays will be applied to all Sites.",
                    };

                    dialog_volumedisplay.Owner = this;
                    dialog_volumedisplay.ShowDialog();

                    if (dialog_volumedisplay.TargetMCOption != default) return;

                    switch (dialog_volumedisplay.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                            foreach (var name in _checkgroup)
                            {
                                ((IAllSitesCurrentFolder)currentsetting).ApplyToAllSitesCurrentFolder(name);
                                list_AllSites[name] = currentsetting;
                            }
                            break;

                        case enumSIQuickInputTargetOptions.AllSites:
                            foreach (var name in _checkgroup)
                            {
                                ((IAllSites)currentsetting).ApplyToAllSites(name);
                                list_AllSites[name] = currentsetting;
                            }
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                            foreach (var name in _checkgroup)
                            {
                                ((IAllSitesAllSelectedNetworks)currentsetting).ApplyToAllSitesAllSelectedNetworks(name);
                                list_AllSites[name] = currentsetting;
                            }
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                            foreach (var name in _checkgroup)
                            {
                                ((IAllSitesAllNetworks)currentsetting).ApplyToAllSitesAllNetworks(name);
                                list_AllSites[name] = currentsetting;
                            }
                            break;
                    }

                    return;
                }

            // Total cells kept the OD record earlier, because the per-class swap skips names that
            // start with VolumeTotalFor. So the total is spread from the movement itself, without
            // any class choice.
            case "VolumeTotalForSeparate":
            case "VolumeTotalForPercentage":
            case "VolumeTotalForTotalVeh":
                {
                    var dialog_total = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 27,
                        ParaName_ForDisplay = "Total Vehicle Volume (veh)",
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                    };

                    dialog_total.Owner = this;
                    dialog_total.ShowDialog();

                    if (dialog_total.TargetMCOption != default) return;

                    switch (dialog_total.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.CurrentLeg:
                            ((IApplyToLeg)currentsetting).ApplyToLeg(cellnode);
                            break;

                        case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                            ((IApplyToIntersection)currentsetting).ApplyToIntersection(cellnode);
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                            ((IApplyToAllSitesAllLegsCurrentFolder)currentsetting).ApplyToAllSitesAllLegsCurrentFolder(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                            ((IApplyToAllSitesAllLegs)currentsetting).ApplyToAllSitesAllLegs(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                            ((IApplyToAllNetworkSitesAllLegs)currentsetting).ApplyToAllNetworkSitesAllLegs(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                            ((IAllSitesAllLegsAllNetworks)currentsetting).ApplyToAllSitesAllLegsAllNetworks(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;
                    }

                    return;
                }

            // This path is bound through Site.CurrentLegForPed, and the whole path string, dots
            // included, is passed as the property name.
            case "Site.CurrentLegForPed.PedMainCrossingVolumeOption":
                {
                    var dialog_pedfullcrossingoption = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 28,
                        ParaName_ForDisplay = TryFindResource("dialogtextPedMovFullCrossingOption") as string,
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingToAllMainCrossings") as string,
                    };

                    dialog_pedfullcrossingoption.Owner = this;
                    dialog_pedfullcrossingoption.ShowDialog();

                    // Unlike the other branches, a non-default class option here only skips the
                    // spread. The handler still goes on to the refresh check below.
                    if (dialog_pedfullcrossingoption.TargetMCOption == default)
                    {
                        switch (dialog_pedfullcrossingoption.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                ((IApplyToIntersection)currentsetting).ApplyToIntersection(cellnode);
                                break;

                            case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                ((IApplyToAllSitesAllLegsCurrentFolder)currentsetting).ApplyToAllSitesAllLegsCurrentFolder(cellnode);
                                list_AllSitesAllLegs[cellnode] = currentsetting;
                                break;

                            case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                ((IApplyToAllSitesAllLegs)currentsetting).ApplyToAllSitesAllLegs(cellnode);
                                list_AllSitesAllLegs[cellnode] = currentsetting;
                                break;

                            case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                                ((IApplyToAllNetworkSitesAllLegs)currentsetting).ApplyToAllNetworkSitesAllLegs(cellnode);
                                list_AllSitesAllLegs[cellnode] = currentsetting;
                                break;

                            case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                                ((IAllSitesAllLegsAllNetworks)currentsetting).ApplyToAllSitesAllLegsAllNetworks(cellnode);
                                list_AllSitesAllLegs[cellnode] = currentsetting;
                                break;
                        }
                    }

                    // The slide panel is redrawn whenever a target option was picked, even if the
                    // spread was skipped. With the default target, nothing is redrawn.
                    if (dialog_pedfullcrossingoption.TargetOption == default) return;

                    volumesSlidePanel.Refresh();
                    volumesSlidePanel.RefreshVolumeDisplayTable();
                    return;
                }

            // This case is reached only off the pedestrian tab, because Peak_flow_factor is also
            // one of the pedestrian-cell names.
            case "Peak_flow_factor":
                {
                    var dialog_pff = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 29,
                        ParaName_ForDisplay = "Peak Flow Factor",
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                    };

                    dialog_pff.Owner = this;
                    // The pedestrian checkbox is shown only in this dialog. It decides whether the
                    // value is also copied to pedestrian movements.
                    dialog_pff.Checkbox_PFF_For_Peds.Visibility = Visibility.Visible;

                    // While all classes are displayed, the current-class radio is hidden and all
                    // classes are preselected. The same setup is used for occupancy, flow scale
                    // and growth rate.
                    if (Site.CurrentMC == Movement_class.All)
                    {
                        dialog_pff.radioCurrentMC.Visibility = Visibility.Collapsed;
                        dialog_pff.radioAllMCs.IsChecked = true;
                    }

                    dialog_pff.ShowDialog();

                    // Pedestrians are updated only after _ApplyToTarget reports that the vehicle
                    // spread ran.
                    if (!_ApplyToTarget(dialog_pff)) return;

                    // peak flow factor also for pedestrians
                    if (dialog_pff.Checkbox_PFF_For_Peds.IsChecked != true) return;

                    Movement_vehicle_od_mc _referenceodmc;

                    // The value to copy is read from the first OD record of the current leg: from
                    // the current-class list when the current class was targeted, and from the LV
                    // list otherwise. With no such record, nothing more happens.
                    if (dialog_pff.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                    {
                        _referenceodmc = Site.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists.FirstOrDefault();
                    }
                    else
                    {
                        _referenceodmc = Site.CurrentLeg.SortedExistingMovVehODs_LV.FirstOrDefault();
                    }

                    if (_referenceodmc == null) return;

                    // This one value is written into every pedestrian movement within the scope
                    // the user picked.
                    var _pff = _referenceodmc.Peak_flow_factor;

                    switch (dialog_pff.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.CurrentLeg:
                            // For the current leg, only its pedestrian movements that exist are
                            // updated. For the current site, the site's list of existing
                            // pedestrian movements is used.
                            foreach (var ped in Site.CurrentLeg.SortedPedMovs.Where(i => i.Exists))
                            {
                                ped.Peak_flow_factor = _pff;
                            }
                            break;

                        case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                            foreach (var ped in Site.SortedExistingMovementPeds)
                            {
                                ped.Peak_flow_factor = _pff;
                            }
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                            // Folder and project scopes pass only sites with compatible input data
                            // to _ApplyPffToPeds.
                            _ApplyPffToPeds(Site.SiteFolder.SortedSites.Where(s => s.IsInputDataCompatible), _pff);
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                            _ApplyPffToPeds(Site.Project.SortedSites.Where(s => s.IsInputDataCompatible), _pff);
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                            // Sites are collected across the selected networks and passed through
                            // Distinct, so a site that belongs to several networks is written
                            // once. ToList fixes the set before any writing starts.
                            _ApplyPffToPeds(Site.Project.CurrentSelectedNetworksExcludeFolders
                                .SelectMany(n => n.SortedNetworkSites)
                                .Select(ns => ns.Site)
                                .Distinct()
                                .Where(s => s.IsInputDataCompatible)
                                .ToList(), _pff);
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                            _ApplyPffToPeds(Site.Project.SortedNetworks
                                .SelectMany(n => n.SortedNetworkSites)
                                .Select(ns => ns.Site)
                                .Distinct()
                                .Where(s => s.IsInputDataCompatible)
                                .ToList(), _pff);
                            break;
                    }

                    return;
                }

            // Occupancy uses its own target switch instead of _ApplyToTarget, with the same class
            // check.
            case "Occupancy":
                {
                    var dialog_occupancy = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 29,
                        ParaName_ForDisplay = "Vehicle Occupancy",
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                    };

                    dialog_occupancy.Owner = this;

                    if (Site.CurrentMC == Movement_class.All)
                    {
                        dialog_occupancy.radioCurrentMC.Visibility = Visibility.Collapsed;
                        dialog_occupancy.radioAllMCs.IsChecked = true;
                    }

                    dialog_occupancy.ShowDialog();

                    var currentmc = dialog_occupancy.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC;
                    // Only CurrentMC and AllMCs continue. Any other class option leaves occupancy
                    // unchanged.
                    if (!currentmc && dialog_occupancy.TargetMCOption != enumSIQuickInputTargetMCOptions.AllMCs) return;

                    // Four targets are handled here. The folder and network-selection targets are
                    // not among them and leave the values as they are.
                    switch (dialog_occupancy.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.CurrentLeg:
                            if (currentmc)
                                ((IApplyToLegCurrentMC)currentsetting).ApplyToLegCurrentMC(cellnode);
                            else
                                ((IApplyToLegAllMCs)currentsetting).ApplyToLegAllMCs(cellnode);
                            break;

                        case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                            if (currentmc)
                                ((IApplyToIntersectionCurrentMC)currentsetting).ApplyToIntersectionCurrentMC(cellnode);
                            else
                                ((IApplyToIntersectionAllMCs)currentsetting).ApplyToIntersectionAllMCs(cellnode);
                            break;

                        case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                            if (currentmc)
                                ((IApplyToAllSitesAllLegsCurrentMC)currentsetting).ApplyToAllSitesAllLegsCurrentMC(cellnode);
                            else
                                ((IApplyToAllSitesAllLegsAllMCs)currentsetting).ApplyToAllSitesAllLegsAllMCs(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;

                        // AllNetworkSitesAllLegs is handled here, although _ApplyToTarget has no
                        // case for it.
                        case enumSIQuickInputTargetOptions.AllNetworkSitesAllLegs:
                            if (currentmc)
                                ((IApplyToAllNetworkSitesAllLegsCurrentMC)currentsetting).ApplyToAllNetworkSitesAllLegsCurrentMC(cellnode);
                            else
                                ((IApplyToAllNetworkSitesAllLegsAllMCs)currentsetting).ApplyToAllNetworkSitesAllLegsAllMCs(cellnode);
                            list_AllSitesAllLegs[cellnode] = currentsetting;
                            break;
                    }

                    return;
                }

            case "Flow_scale":
                {
                    var dialog_flowscale = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 29,
                        ParaName_ForDisplay = "Flow Scale (Constant)",
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                    };

                    dialog_flowscale.Owner = this;

                    if (Site.CurrentMC == Movement_class.All)
                    {
                        dialog_flowscale.radioCurrentMC.Visibility = Visibility.Collapsed;
                        dialog_flowscale.radioAllMCs.IsChecked = true;
                    }

                    dialog_flowscale.ShowDialog();

                    // Flow scale, and growth rate below, use the generic spread. Its result is
                    // ignored because nothing follows it.
                    _ApplyToTarget(dialog_flowscale);
                    return;
                }

            case "Growth_rate":
                {
                    var dialog_growthrate = new QuickInputDialog
                    {
                        Site = Site,
                        TargetSetting = 29,
                        ParaName_ForDisplay = "Growth Rate (per year)",
                        Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                    };

                    dialog_growthrate.Owner = this;

                    if (Site.CurrentMC == Movement_class.All)
                    {
                        dialog_growthrate.radioCurrentMC.Visibility = Visibility.Collapsed;
                        dialog_growthrate.radioAllMCs.IsChecked = true;
                    }

                    dialog_growthrate.ShowDialog();

                    _ApplyToTarget(dialog_growthrate);
                    return;
                }

            // Any other property name, including an empty one, opens no dialog.
            default:
                return;
        }

        // apply the current value to the chosen target and movement classes
        bool _ApplyToTarget(QuickInputDialog dialog)
        {
            // Local function. It reads the handler's currentsetting and cellnode as they stand at
            // the call. The class option must be CurrentMC or AllMCs, otherwise it returns false.
            // Each target casts currentsetting to one of an interface pair, one for the current
            // class and one for all classes, and passes the property name.
            var currentmc = dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC;
            if (!currentmc && dialog.TargetMCOption != enumSIQuickInputTargetMCOptions.AllMCs) return false;

            switch (dialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.CurrentLeg:
                    if (currentmc)
                        ((IApplyToLegCurrentMC)currentsetting).ApplyToLegCurrentMC(cellnode);
                    else
                        ((IApplyToLegAllMCs)currentsetting).ApplyToLegAllMCs(cellnode);
                    return true;

                case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                    if (currentmc)
                        ((IApplyToIntersectionCurrentMC)currentsetting).ApplyToIntersectionCurrentMC(cellnode);
                    else
                        ((IApplyToIntersectionAllMCs)currentsetting).ApplyToIntersectionAllMCs(cellnode);
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                    if (currentmc)
                        ((IApplyToAllSitesAllLegsCurrentFolderCurrentMC)currentsetting).ApplyToAllSitesAllLegsCurrentFolderCurrentMC(cellnode);
                    else
                        ((IApplyToAllSitesAllLegsCurrentFolderAllMCs)currentsetting).ApplyToAllSitesAllLegsCurrentFolderAllMCs(cellnode);
                    // Every scope beyond the current site also stores the source record under the
                    // property name in list_AllSitesAllLegs.
                    list_AllSitesAllLegs[cellnode] = currentsetting;
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                    if (currentmc)
                        ((IApplyToAllSitesAllLegsCurrentMC)currentsetting).ApplyToAllSitesAllLegsCurrentMC(cellnode);
                    else
                        ((IApplyToAllSitesAllLegsAllMCs)currentsetting).ApplyToAllSitesAllLegsAllMCs(cellnode);
                    list_AllSitesAllLegs[cellnode] = currentsetting;
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks:
                    if (currentmc)
                        ((IApplyToAllNetworkSitesAllLegsCurrentMC)currentsetting).ApplyToAllNetworkSitesAllLegsCurrentMC(cellnode);
                    else
                        ((IApplyToAllNetworkSitesAllLegsAllMCs)currentsetting).ApplyToAllNetworkSitesAllLegsAllMCs(cellnode);
                    list_AllSitesAllLegs[cellnode] = currentsetting;
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks:
                    if (currentmc)
                        ((IApplyToAllSitesAllLegsAllNetworksCurrentMC)currentsetting).ApplyToAllSitesAllLegsAllNetworksCurrentMC(cellnode);
                    else
                        ((IApplyToAllSitesAllLegsAllNetworksAllMCs)currentsetting).ApplyToAllSitesAllLegsAllNetworksAllMCs(cellnode);
                    list_AllSitesAllLegs[cellnode] = currentsetting;
                    return true;

                // AllNetworkSitesAllLegs and the site-only options land here and return false.
                // Nothing is spread, and the peak flow factor branch then skips the pedestrians.
                default:
                    return false;
            }
        }

        // peak flow factor to the pedestrian movements of the sites
        void _ApplyPffToPeds(IEnumerable<Site> sites, float pff)
        {
            // Local function. A site whose model Site.Model cannot fully apply to is skipped only
            // when the numeric data item for the property is found and is not universal. If the
            // item is not found, the site is still written.
            foreach (var site in sites)
            {
                if (!Site.Model.CanApplyAllTo(site.Model))
                {
                    // The lookup uses the captured cellnode, which is Peak_flow_factor on the only
                    // path that calls this function.
                    var dataitem = SIResourceManager.GetNumericDataItem(GetNumericDataItem(cellnode));

                    if (dataitem != null && !dataitem.Universalmodel) continue;
                }

                foreach (var ped in site.SortedExistingMovementPeds)
                {
                    // The value goes into every existing pedestrian movement of each site that was
                    // not skipped.
                    ped.Peak_flow_factor = pff;
                }
            }
        }
    }
}
