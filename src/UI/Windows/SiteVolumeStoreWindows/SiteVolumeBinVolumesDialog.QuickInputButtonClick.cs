/*
 * Handles the quick-input button of the site volume bin dialog. It finds the control that last had
 * focus, reads the property path its value is bound to, opens a QuickInputDialog set up for that
 * property, and pushes the current value to the targets the user picks. The bound item is taken
 * from the control's DataContext and unwrapped from a grid cell wrapper. For a vehicle
 * origin–destination row, the item is narrowed to the entry for the current movement class.
 * Pedestrian crossing values on the pedestrian tab are handled first and return early; other
 * properties are dispatched by binding path to one of several dialog setups. Every target that
 * reaches other sites also records the source object in list_AllSiteBins or
 * list_AllSiteBinsAllLegs under a property name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Controls.LegDisplayGrids;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    /// <summary>
    /// Interaction logic for SiteVolumeBinVolumesDialog.xaml
    /// </summary>
    public partial class SiteVolumeBinVolumesDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Everything here runs synchronously, with each QuickInputDialog shown modally. When the
        /// binding path matches none of the cases below, nothing is shown and nothing changes; the
        /// empty path left by an unrecognised control type is one such case.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            // The control read here supplies both the bound item and the binding path, and
            // together these choose every branch that follows.
            var fe = PreviousFocusedControl;
            // Stays empty when the control is none of the handled types, so it then matches no
            // case in any switch below.
            string binding = "";
            object data;
            // A collection DataContext, such as a grid's item list, stands for its current item.
            // That item comes from the collection's default view, so it follows the view's current
            // position.
            if (fe.DataContext is IEnumerable)
            {
                data = CollectionViewSource.GetDefaultView(fe.DataContext).CurrentItem;
            }
            else
            {
                data = fe.DataContext;
            }
            if (fe != null)
            {
                // Each control type exposes its value through a different dependency property, so
                // the path is read from the binding on that property. Check and radio buttons use
                // IsChecked, text and numeric boxes use Text, and combo boxes use SelectedValue.
                if (fe is CheckBox)
                {
                    binding = BindingOperations.GetBinding(fe, ToggleButton.IsCheckedProperty).Path.Path;
                }
                else if (fe is ValidatedNumericBox)
                {
                    binding = BindingOperations.GetBinding(fe, TextBox.TextProperty).Path.Path;
                }
                else if (fe is ComboBox)
                {
                    binding = BindingOperations.GetBinding(fe, Selector.SelectedValueProperty).Path.Path;
                }
                else if (fe is TextBox)
                {
                    binding = BindingOperations.GetBinding(fe, TextBox.TextProperty).Path.Path;
                }
                else if (fe is RadioButton)
                {
                    binding = BindingOperations.GetBinding(fe, ToggleButton.IsCheckedProperty).Path.Path;
                }
            }
            // Grid cells bind through a CellDataItemSource wrapper, so the wrapped Source becomes
            // the working item. The leading "Source." is cut from the path so the path names a
            // property of that item; for example, "Source.Volume" becomes "Volume".
            if (data is CellDataItemSource)
            {
                data = (data as CellDataItemSource).Source;
                if (binding.StartsWith("Source."))
                {
                    // Substring(7) drops exactly the seven characters of "Source.", including the
                    // dot.
                    binding = binding.Substring(7);
                }
                // A vehicle origin–destination row keeps its values per movement class. When a
                // single class is selected, the values are applied from that class's entry instead
                // of from the row.
                var vehicleOD = data as Movement_vehicle_od;
                if (vehicleOD != null && !(SiteInternal.CurrentMC == Movement_class.All))
                {
                    // FirstOrDefault gives null when the row has no entry for the current class;
                    // the row itself then stays as the data. With Movement_class.All selected,
                    // this lookup is skipped entirely.
                    var odmc = vehicleOD.ExistingMovVehODMCs.FirstOrDefault(item => item.Movement_class == SiteInternal.CurrentMC);
                    if (odmc != null)
                    {
                        data = odmc;
                    }
                }
            }

            // Pedestrian crossing values are handled in this block and return before the general
            // switch. Other bindings on this tab fall through to that switch.
            if (tabItemPedestrianVolumes.IsSelected)
            {
                // Each pair names one quantity twice: the crossing's own property (e.g. Volume)
                // and the leg's property for the same crossing (e.g. PedMainCrossingVolume). Which
                // one arrives depends on whether a crossing row or a leg row had focus.
                switch (binding)
                {
                    case "Volume":
                    case "PedMainCrossingVolume":
                    case "FlowScale":
                    case "PedMainCrossingFlowScale":
                    case "PeakFlowFactor":
                    case "PedMainCrossingPeakFlowFactor":
                    case "GrowthRate":
                    case "PedMainCrossingGrowthRate":
                        {
                            string dataName;
                            string dataName2;
                            bool isPedFullCrossing = false;
                            SiteVolumeLeg legData;
                            // A focused crossing row yields a SiteVolumeMovPed directly. Otherwise
                            // the item is treated as a leg and its full crossing is used, and
                            // isPedFullCrossing records that the edit came from the leg.
                            var fullCrossingData = data as SiteVolumeMovPed;
                            if (fullCrossingData == null)
                            {
                                fullCrossingData = (data as SiteVolumeLeg).MovementPedFullCrossing;
                                legData = data as SiteVolumeLeg;
                                isPedFullCrossing = true;
                            }
                            else
                            {
                                // The diagonal crossing has no leg (its origin 0 would find the
                                // first leg), so there is no leg value to keep in step with it
                                // and none to apply.
                                legData = fullCrossingData.IsDiagonal ? null : fullCrossingData.SiteVolumeLeg;
                            }
                            // Sets binding to the crossing's property name and dataName to the
                            // leg's property name. It then copies the edited value across so both
                            // copies agree before anything is applied: from the leg into the
                            // crossing when the leg was edited, otherwise from the crossing into
                            // its leg when one exists.
                            switch (binding)
                            {
                                case "PeakFlowFactor":
                                case "PedMainCrossingPeakFlowFactor":
                                    binding = "PeakFlowFactor";
                                    dataName = "PedMainCrossingPeakFlowFactor";
                                    // dataName2 is only the label shown in the dialog, looked up
                                    // from resources; it is not used as a property name.
                                    dataName2 = TryFindResource("dialogtextPedMovPeakFlowFactor") as string;
                                    if (isPedFullCrossing)
                                    {
                                        // Example: with a leg row focused, its
                                        // PedMainCrossingPeakFlowFactor is written into the
                                        // crossing's PeakFlowFactor, so the crossing carries the
                                        // new value to the targets.
                                        fullCrossingData.PeakFlowFactor = legData.PedMainCrossingPeakFlowFactor;
                                    }
                                    else if (legData != null)
                                    {
                                        legData.PedMainCrossingPeakFlowFactor = fullCrossingData.PeakFlowFactor;
                                    }
                                    break;
                                case "FlowScale":
                                case "PedMainCrossingFlowScale":
                                    binding = "FlowScale";
                                    dataName = "PedMainCrossingFlowScale";
                                    dataName2 = TryFindResource("dialogtextPedMovFlowScale") as string;
                                    if (isPedFullCrossing)
                                    {
                                        fullCrossingData.FlowScale = legData.PedMainCrossingFlowScale;
                                    }
                                    else if (legData != null)
                                    {
                                        legData.PedMainCrossingFlowScale = fullCrossingData.FlowScale;
                                    }
                                    break;
                                case "GrowthRate":
                                case "PedMainCrossingGrowthRate":
                                    binding = "GrowthRate";
                                    dataName = "PedMainCrossingGrowthRate";
                                    dataName2 = TryFindResource("dialogtextPedMovGrowthRate") as string;
                                    if (isPedFullCrossing)
                                    {
                                        fullCrossingData.GrowthRate = legData.PedMainCrossingGrowthRate;
                                    }
                                    else if (legData != null)
                                    {
                                        legData.PedMainCrossingGrowthRate = fullCrossingData.GrowthRate;
                                    }
                                    break;
                                // The default covers both Volume and PedMainCrossingVolume, the
                                // only remaining pair in the outer case list.
                                default:
                                    binding = "Volume";
                                    dataName = "PedMainCrossingVolume";
                                    dataName2 = TryFindResource("numericdataitem_volume_peds") as string;
                                    if (isPedFullCrossing)
                                    {
                                        fullCrossingData.Volume = legData.PedMainCrossingVolume;
                                    }
                                    else if (legData != null)
                                    {
                                        legData.PedMainCrossingVolume = fullCrossingData.Volume;
                                    }
                                    break;
                            }
                            // With no crossing object there is nothing to apply, so no dialog is
                            // shown.
                            if (fullCrossingData == null)
                            {
                                return;
                            }
                            // Crossings of Type 4 get a dialog offering only site-level targets
                            // (TargetSetting 35), applied to the diagonal crossings alone. All
                            // other crossings get leg-level targets (TargetSetting 36).
                            if (fullCrossingData.Type != 4)
                            {
                                var dialog = new QuickInputDialog()
                                {
                                    SiteVolumeBin = SiteVolumeBin,
                                    Site = SiteInternal,
                                    TargetSetting = 36,
                                    ParaName_ForDisplay = dataName2,
                                    Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                                };
                                dialog.Owner = this;
                                dialog.HasOwner = true;
                                // The dialog is modal, so TargetOption and TargetMCOption are read
                                // only after the user closes it.
                                dialog.ShowDialog();
                                // Each branch acts only when the MC choice is the current movement
                                // class. Any other MC choice, or a target option not listed,
                                // leaves the data as it is.
                                switch (dialog.TargetOption)
                                {
                                    // For the current leg only the crossing's value is applied;
                                    // the leg's own copy was already set by the copy step above.
                                    case enumSIQuickInputTargetOptions.CurrentLeg:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToSiteVolumeBinLeg)fullCrossingData).ApplyToSiteVolumeBinLeg(binding);
                                        }
                                        break;
                                    // Wider targets apply both objects: the crossing under its
                                    // property name and the leg under the matching PedMainCrossing
                                    // name. This keeps the two copies equal at every target
                                    // reached.
                                    case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToSiteVolumeBinAllLegs)fullCrossingData).ApplyToSiteVolumeBinAllLegs(binding);
                                            ((IApplyToSiteVolumeBinAllLegs)legData).ApplyToSiteVolumeBinAllLegs(dataName);
                                        }
                                        break;
                                    case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)fullCrossingData).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(binding);
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)legData).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(dataName);
                                            // Both sources are recorded, each under its own name,
                                            // e.g. "PedMainCrossingPeakFlowFactor" for the leg and
                                            // "PeakFlowFactor" for the crossing.
                                            list_AllSiteBinsAllLegs[dataName] = legData;
                                            list_AllSiteBinsAllLegs[binding] = fullCrossingData;
                                        }
                                        break;
                                    case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegs)fullCrossingData).ApplyToAllSiteVolumeBinsAllLegs(binding);
                                            ((IApplyToAllSiteVolumeBinsAllLegs)legData).ApplyToAllSiteVolumeBinsAllLegs(dataName);
                                            list_AllSiteBinsAllLegs[dataName] = legData;
                                            list_AllSiteBinsAllLegs[binding] = fullCrossingData;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                var dialog = new QuickInputDialog()
                                {
                                    SiteVolumeBin = SiteVolumeBin,
                                    Site = SiteInternal,
                                    TargetSetting = 35,
                                    ParaName_ForDisplay = dataName2,
                                    Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                                };
                                dialog.Owner = this;
                                dialog.HasOwner = true;
                                dialog.ShowDialog();
                                // Only the two all-sites options are handled here. Only the
                                // crossing is applied and recorded; legData plays no part in this
                                // branch.
                                switch (dialog.TargetOption)
                                {
                                    case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)fullCrossingData).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(binding);
                                            list_AllSiteBinsAllLegs[binding] = fullCrossingData;
                                        }
                                        break;
                                    case enumSIQuickInputTargetOptions.AllSites:
                                        if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegs)fullCrossingData).ApplyToAllSiteVolumeBinsAllLegs(binding);
                                            list_AllSiteBinsAllLegs[binding] = fullCrossingData;
                                        }
                                        break;
                                }
                            }
                            // Returns so the pedestrian value is not dispatched a second time by
                            // the general switch below.
                            return;
                        }
                }
            }

            // Local function shared by the three vehicle movement volume cases. It reads the
            // captured data and binding, which no longer change once the general switch is
            // reached. The dialog's TargetOption picks the scope, and its TargetMCOption picks
            // whether only the current movement class or all classes are updated.
            void ApplyMovementVolume(QuickInputDialog movementDialog)
            {
                switch (movementDialog.TargetOption)
                {
                    case enumSIQuickInputTargetOptions.CurrentLeg:
                        switch (movementDialog.TargetMCOption)
                        {
                            case enumSIQuickInputTargetMCOptions.CurrentMC:
                                ((IApplyToLegCurrentMC)data).ApplyToLegCurrentMC(binding);
                                break;
                            case enumSIQuickInputTargetMCOptions.AllMCs:
                                ((IApplyToLegAllMCs)data).ApplyToLegAllMCs(binding);
                                break;
                        }
                        break;
                    case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                        switch (movementDialog.TargetMCOption)
                        {
                            case enumSIQuickInputTargetMCOptions.CurrentMC:
                                ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                break;
                            case enumSIQuickInputTargetMCOptions.AllMCs:
                                ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                break;
                        }
                        break;
                    // For cross-site targets the value is first applied across the current site.
                    // Each entry returned by GetVolumeODMCsFromSiteODMC for this item then pushes
                    // it to the other sites and is recorded under the binding path.
                    case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                        switch (movementDialog.TargetMCOption)
                        {
                            case enumSIQuickInputTargetMCOptions.CurrentMC:
                                ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(binding);
                                    // Each pass of the loop writes under the same binding key.
                                    list_AllSiteBinsAllLegs[binding] = item;
                                }
                                break;
                            case enumSIQuickInputTargetMCOptions.AllMCs:
                                ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC(binding);
                                    list_AllSiteBinsAllLegs[binding] = item;
                                }
                                break;
                        }
                        break;
                    // Same two-step order as the folder case above, but using the interfaces that
                    // reach all sites rather than the current folder only.
                    case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                        switch (movementDialog.TargetMCOption)
                        {
                            case enumSIQuickInputTargetMCOptions.CurrentMC:
                                ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentMC(binding);
                                    list_AllSiteBinsAllLegs[binding] = item;
                                }
                                break;
                            case enumSIQuickInputTargetMCOptions.AllMCs:
                                ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsAllMC)item).ApplyToAllSiteVolumeBinsAllLegsAllMC(binding);
                                    list_AllSiteBinsAllLegs[binding] = item;
                                }
                                break;
                        }
                        break;
                }
            }

            // General dispatch by binding path; a path that is not listed here leaves everything
            // unchanged.
            switch (binding)
            {
                // The full-crossing option uses TargetSetting 38 and handles only site-wide
                // targets; there is no current-leg case. The focused item itself is applied and
                // then recorded under the binding path.
                case "PedMainCrossingVolumeOption":
                    {
                        var dialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            TargetSetting = 38,
                            Site = SiteInternal,
                            ParaName_ForDisplay = TryFindResource("dialogtextPedMovFullCrossingOption") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllCrossings") as string,
                        };
                        dialog.Owner = this;
                        dialog.HasOwner = true;
                        dialog.ShowDialog();
                        switch (dialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToSiteVolumeBinAllLegs)data).ApplyToSiteVolumeBinAllLegs(binding);
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)data).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(binding);
                                    list_AllSiteBinsAllLegs[binding] = data;
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegs)data).ApplyToAllSiteVolumeBinsAllLegs(binding);
                                    list_AllSiteBinsAllLegs[binding] = data;
                                }
                                break;
                        }
                        break;
                    }
                // Matched on the full binding path, which has no "Source." prefix to strip. It is
                // handled like the option case above: the same site-wide targets, with the path
                // itself used as the applied and recorded name.
                case "SiteVolumeBin.CurrentLegForPed.MovementPedSlipLane.Exists":
                    {
                        var dialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            TargetSetting = 38,
                            Site = SiteInternal,
                            ParaName_ForDisplay = TryFindResource("dialogtextPedMovSlipLaneCrossing") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingToAllSlipLaneCrossings") as string,
                        };
                        dialog.Owner = this;
                        dialog.HasOwner = true;
                        dialog.ShowDialog();
                        switch (dialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToSiteVolumeBinAllLegs)data).ApplyToSiteVolumeBinAllLegs(binding);
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)data).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(binding);
                                    list_AllSiteBinsAllLegs[binding] = data;
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAllSiteVolumeBinsAllLegs)data).ApplyToAllSiteVolumeBinsAllLegs(binding);
                                    list_AllSiteBinsAllLegs[binding] = data;
                                }
                                break;
                        }
                        break;
                    }
                // Any of the four volume data settings opens the same dialog. All four settings
                // are then applied together, not just the edited one, and each is recorded in
                // list_AllSiteBins under its own name.
                case "UnitTimeForVolumes":
                case "PeakFlowPeriod":
                case "VolumeDataMethod":
                case "HoursPerYear":
                    {
                        var dialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 35,
                            ParaName_ForDisplay = "Volume Data Settings",
                            Message = "Apply current settings to",
                        };
                        dialog.Owner = this;
                        dialog.ShowDialog();
                        // Only site-level scopes are handled here: all sites in the current
                        // folder, or all sites.
                        switch (dialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    (data as IAllSiteVolumeBinsCurrentFolder).ApplyToAllSitevolumeBinsCurrentFolder("UnitTimeForVolumes");
                                    // The record key is the setting's name, not the binding path
                                    // that opened the dialog, so all four keys are written
                                    // whichever setting was edited.
                                    list_AllSiteBins["UnitTimeForVolumes"] = data;
                                    (data as IAllSiteVolumeBinsCurrentFolder).ApplyToAllSitevolumeBinsCurrentFolder("PeakFlowPeriod");
                                    list_AllSiteBins["PeakFlowPeriod"] = data;
                                    (data as IAllSiteVolumeBinsCurrentFolder).ApplyToAllSitevolumeBinsCurrentFolder("VolumeDataMethod");
                                    list_AllSiteBins["VolumeDataMethod"] = data;
                                    (data as IAllSiteVolumeBinsCurrentFolder).ApplyToAllSitevolumeBinsCurrentFolder("HoursPerYear");
                                    list_AllSiteBins["HoursPerYear"] = data;
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSites:
                                if (dialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    (data as IAllSiteVolumeBinsAllFolders).ApplyToAllSiteVolumeBinsAllFolders("UnitTimeForVolumes");
                                    list_AllSiteBins["UnitTimeForVolumes"] = data;
                                    (data as IAllSiteVolumeBinsAllFolders).ApplyToAllSiteVolumeBinsAllFolders("PeakFlowPeriod");
                                    list_AllSiteBins["PeakFlowPeriod"] = data;
                                    (data as IAllSiteVolumeBinsAllFolders).ApplyToAllSiteVolumeBinsAllFolders("VolumeDataMethod");
                                    list_AllSiteBins["VolumeDataMethod"] = data;
                                    (data as IAllSiteVolumeBinsAllFolders).ApplyToAllSiteVolumeBinsAllFolders("HoursPerYear");
                                    list_AllSiteBins["HoursPerYear"] = data;
                                }
                                break;
                        }
                        break;
                    }
                // The three total-volume paths share one dialog. The current-leg and current-site
                // targets apply to the focused item only. The all-sites targets first update the
                // current site, then apply and record the OD returned by GetVolumeODFromSiteOD.
                case "VolumeTotalForSeparate":
                case "VolumeTotalForPercentage":
                case "VolumeTotalForTotalVeh":
                    {
                        var quickInputBinDialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 36,
                            ParaName_ForDisplay = "Total Vehicle Volume (veh)",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                        };
                        quickInputBinDialog.Owner = this;
                        quickInputBinDialog.ShowDialog();
                        switch (quickInputBinDialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.CurrentLeg:
                                if (quickInputBinDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToLeg)data).ApplyToLeg(binding);
                                }
                                break;
                            case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                if (quickInputBinDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToIntersection)data).ApplyToIntersection(binding);
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                if (quickInputBinDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToIntersection)data).ApplyToIntersection(binding);
                                    // The cross-site apply goes through this OD rather than the
                                    // focused item, and it runs after the current site has been
                                    // updated.
                                    var od = GetVolumeODFromSiteOD(data);
                                    ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolder)od).ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(binding);
                                    // The OD, not the focused item, is what gets recorded under
                                    // the binding path.
                                    list_AllSiteBinsAllLegs[binding] = od;
                                }
                                break;
                            case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                if (quickInputBinDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToIntersection)data).ApplyToIntersection(binding);
                                    var od = GetVolumeODFromSiteOD(data);
                                    ((IApplyToAllSiteVolumeBinsAllLegs)od).ApplyToAllSiteVolumeBinsAllLegs(binding);
                                    list_AllSiteBinsAllLegs[binding] = od;
                                }
                                break;
                        }
                        break;
                    }
                // Separate volumes keep the all-classes choice visible in the dialog; the
                // percentage and total-vehicle cases below hide it.
                case "VolumeForSeparate":
                    {
                        var quickInputBinDialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 37,
                            ParaName_ForDisplay = "Vehicle Movement Volume (veh)",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                            Note = "Total (veh) values will be calculated automatically.",
                        };
                        quickInputBinDialog.Owner = this;
                        quickInputBinDialog.HasOwner = true;
                        quickInputBinDialog.ShowDialog();
                        // Applies the user's choice through the shared local function, using the
                        // captured data and binding.
                        ApplyMovementVolume(quickInputBinDialog);
                        break;
                    }
                case "VolumeForPercentage":
                    {
                        var quickInputBinDialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 37,
                            ParaName_ForDisplay = "Vehicle Movement Volume (%)",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                            Note = "Light Vehicle values will be calculated automatically.",
                        };
                        quickInputBinDialog.Owner = this;
                        quickInputBinDialog.HasOwner = true;
                        // Collapsing the all-classes radio leaves the current class as the only MC
                        // choice the user can see.
                        quickInputBinDialog.radioAllMCs.Visibility = Visibility.Collapsed;
                        quickInputBinDialog.ShowDialog();
                        ApplyMovementVolume(quickInputBinDialog);
                        break;
                    }
                case "VolumeForTotalVeh":
                    {
                        var quickInputBinDialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 37,
                            ParaName_ForDisplay = "Vehicle Movement Volume (veh)",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                            Note = "Light Vehicle values will be calculated automatically.",
                        };
                        quickInputBinDialog.Owner = this;
                        quickInputBinDialog.HasOwner = true;
                        quickInputBinDialog.radioAllMCs.Visibility = Visibility.Collapsed;
                        quickInputBinDialog.ShowDialog();
                        ApplyMovementVolume(quickInputBinDialog);
                        break;
                    }
                // These four per-movement factors can be applied either to the current class or to
                // all classes.
                case "Peak_flow_factor":
                case "Flow_scale":
                case "Growth_rate":
                case "Occupancy":
                    {
                        // Maps each grid path to the property name used for the cross-site calls
                        // and record keys, e.g. "Peak_flow_factor" to "PeakFlowFactor"; the
                        // current-site calls keep the grid path. Only these four case labels reach
                        // this block, so every lookup finds its key.
                        var dataName_forFolderApplicableTo = new Dictionary<string, string>()
                        {
                            { "Peak_flow_factor", "PeakFlowFactor" },
                            { "Flow_scale", "FlowScale" },
                            { "Growth_rate", "GrowthRate" },
                            { "Occupancy", "Occupancy" },
                        };
                        // The label resource key is built from the path, e.g.
                        // "dialogtextSiteVolumeBinQuickInput" + "Flow_scale".
                        var quickInputDialog = new QuickInputDialog()
                        {
                            SiteVolumeBin = SiteVolumeBin,
                            Site = SiteInternal,
                            TargetSetting = 37,
                            ParaName_ForDisplay = TryFindResource("dialogtextSiteVolumeBinQuickInput" + binding) as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueToAllMovements") as string,
                        };
                        quickInputDialog.Owner = this;
                        quickInputDialog.HasOwner = true;
                        // When all classes are being shown there is no single current class, so
                        // the current-class choice is hidden and all classes are preselected.
                        // Otherwise the dialog is told which class is current.
                        if (SiteInternal.CurrentMC == Movement_class.All)
                        {
                            quickInputDialog.radioCurrentMC.Visibility = Visibility.Collapsed;
                            quickInputDialog.radioAllMCs.IsChecked = true;
                        }
                        else
                        {
                            quickInputDialog.CurrentMC = SiteInternal.CurrentMC;
                        }
                        quickInputDialog.ShowDialog();
                        // Uses the same scope and class dispatch as ApplyMovementVolume, except
                        // that the cross-site calls and record keys use the mapped property name.
                        switch (quickInputDialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.CurrentLeg:
                                switch (quickInputDialog.TargetMCOption)
                                {
                                    case enumSIQuickInputTargetMCOptions.CurrentMC:
                                        ((IApplyToLegCurrentMC)data).ApplyToLegCurrentMC(binding);
                                        break;
                                    case enumSIQuickInputTargetMCOptions.AllMCs:
                                        ((IApplyToLegAllMCs)data).ApplyToLegAllMCs(binding);
                                        break;
                                }
                                break;
                            case enumSIQuickInputTargetOptions.CurrentSiteAllLegs:
                                switch (quickInputDialog.TargetMCOption)
                                {
                                    case enumSIQuickInputTargetMCOptions.CurrentMC:
                                        ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                        break;
                                    case enumSIQuickInputTargetMCOptions.AllMCs:
                                        ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                        break;
                                }
                                break;
                            // Example: editing Flow_scale for the current class across the folder
                            // first updates the current site with "Flow_scale". Each entry from
                            // GetVolumeODMCsFromSiteODMC then applies "FlowScale" and is recorded
                            // under "FlowScale".
                            case enumSIQuickInputTargetOptions.AllSitesAllLegsCurrentFolder:
                                switch (quickInputDialog.TargetMCOption)
                                {
                                    case enumSIQuickInputTargetMCOptions.CurrentMC:
                                        ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                        foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(dataName_forFolderApplicableTo[binding]);
                                            // As in the loops above, every pass writes to the same
                                            // mapped key.
                                            list_AllSiteBinsAllLegs[dataName_forFolderApplicableTo[binding]] = item;
                                        }
                                        break;
                                    case enumSIQuickInputTargetMCOptions.AllMCs:
                                        ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                        foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC(dataName_forFolderApplicableTo[binding]);
                                            list_AllSiteBinsAllLegs[dataName_forFolderApplicableTo[binding]] = item;
                                        }
                                        break;
                                }
                                break;
                            // Same order as the folder case, using the interfaces that reach all
                            // sites rather than the current folder only.
                            case enumSIQuickInputTargetOptions.AllSitesAllLegs:
                                switch (quickInputDialog.TargetMCOption)
                                {
                                    case enumSIQuickInputTargetMCOptions.CurrentMC:
                                        ((IApplyToIntersectionCurrentMC)data).ApplyToIntersectionCurrentMC(binding);
                                        foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsCurrentMC)item).ApplyToAllSiteVolumeBinsAllLegsCurrentMC(dataName_forFolderApplicableTo[binding]);
                                            list_AllSiteBinsAllLegs[dataName_forFolderApplicableTo[binding]] = item;
                                        }
                                        break;
                                    case enumSIQuickInputTargetMCOptions.AllMCs:
                                        ((IApplyToIntersectionAllMCs)data).ApplyToIntersectionAllMCs(binding);
                                        foreach (object item in GetVolumeODMCsFromSiteODMC(data))
                                        {
                                            ((IApplyToAllSiteVolumeBinsAllLegsAllMC)item).ApplyToAllSiteVolumeBinsAllLegsAllMC(dataName_forFolderApplicableTo[binding]);
                                            list_AllSiteBinsAllLegs[dataName_forFolderApplicableTo[binding]] = item;
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                    }
            }
        }
    }
}
