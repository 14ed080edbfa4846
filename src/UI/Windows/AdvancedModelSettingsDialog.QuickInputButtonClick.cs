/*
 * When the quick-input button is clicked, this finds the setting the user last edited in the
 * advanced model settings dialog. It asks, through a modal QuickInputDialog, how widely that
 * setting should be copied, then pushes the current value out to the chosen scope. The handler
 * first gets the record behind the focused control and the binding path of the edited property. It
 * then picks a branch by that path name, and each branch builds a dialog with its own label and
 * message. After the dialog closes, three local functions read its TargetOption and
 * TargetMCOption: one copies model parameters across sites, one copies movement-class values, and
 * one lists the sites a target option covers. Most copy paths also store the owning record in
 * list_AllSites under the parameter name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using static AlroVex.SI.UI.Controls.MasterSiteBasedDialog;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for AdvancedModelSettingsDialog.xaml
/// </summary>
public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog
{
    /// <summary>
    /// Acts on PreviousFocusedControl, the field the user was editing before pressing the
    /// quick-input button. Every branch below reads its owner record and its bound property name
    /// from that control.
    /// </summary>
    private void QuickInputButton_Click(object sender, RoutedEventArgs e)
    {
        // With no remembered control there is neither a record nor a property name to copy, so the
        // click is ignored.
        if (PreviousFocusedControl is null)
            return;

        // Stays empty when the control is none of the five handled types. In that case no branch
        // below matches and the click has no effect.
        string paraName = "";
        // The record that holds the bound property. The local functions below cast it to the scope
        // interfaces, so its runtime type decides which copy calls can succeed.
        object paraOwner;

        // A control inside a list or grid row may have a collection as its DataContext. The
        // CurrentItem of that collection's default view gives the record the user is positioned
        // on, rather than the whole list.
        if (PreviousFocusedControl.DataContext is IEnumerable)
            paraOwner = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
        else
            paraOwner = PreviousFocusedControl.DataContext;

        // A control with no DataContext, or a collection view with no current item, gives null,
        // and then there is nothing to copy.
        if (paraOwner is null)
            return;

        // Reads the Path of the binding on the property each control type edits: IsChecked for
        // check and radio buttons, Text for text boxes, and SelectedValue for combo boxes. The
        // path text is the property name on paraOwner, for example Los_method, and the branches
        // below compare against it.
        if (PreviousFocusedControl is CheckBox checkBox)
            paraName = BindingOperations.GetBinding(checkBox, ToggleButton.IsCheckedProperty).Path.Path;
        else if (PreviousFocusedControl is ValidatedNumericBox numericBox)
            paraName = BindingOperations.GetBinding(numericBox, TextBox.TextProperty).Path.Path;
        else if (PreviousFocusedControl is ComboBox comboBox)
            paraName = BindingOperations.GetBinding(comboBox, Selector.SelectedValueProperty).Path.Path;
        else if (PreviousFocusedControl is TextBox textBox)
            paraName = BindingOperations.GetBinding(textBox, TextBox.TextProperty).Path.Path;
        else if (PreviousFocusedControl is RadioButton radioButton)
            paraName = BindingOperations.GetBinding(radioButton, ToggleButton.IsCheckedProperty).Path.Path;

        // Each branch pairs one bound property name, or a group of names, with a label and a
        // message for the dialog. It then sends the user's choice to ApplyToModelParameter, to
        // ApplyToMovementClasses or to its own switch. TargetSetting is 25 on the movement-class
        // branches, 0 on the two branches that act only on AllSites, and 24 on the rest.
        if (paraName == "Los_method")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSLOSMethod") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            // Owner is set before ShowDialog so the quick-input dialog belongs to this settings
            // window. ShowDialog blocks until the dialog closes, after which its target options
            // hold the user's choice.
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // Copies only the focused property. The Boolean result is ignored here, so a scope
            // outside the four site scopes just leaves other sites unchanged.
            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Los_target")
        {
            // Same pattern as the LOS method branch, with the target label; the current record is
            // passed as Record.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSLOSTarget") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Ped_los_method")
        {
            // The pedestrian LOS method and target branches mirror the vehicle LOS branches and
            // differ only in the label resource.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextPedLOSMethod") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Ped_los_target")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextPedLOSTarget") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Performance_measure")
        {
            // The label is a literal string here, not a resource. TryFindResource returns null for
            // a missing key, which would leave the label empty.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "Performance Measure",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Percentile_queue_option")
        {
            // Copies the option that chooses the queue shown in output; the separate percentile
            // value is handled in the next branch.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSQueueInOutput") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Percentile_queue")
        {
            // Record is not set here, and the message resource speaks of a value rather than a
            // setting.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("numericdataitem_percentile_queue") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Hours_per_year")
        {
            // Hours per year is copied like any other single model parameter, with no record
            // passed to the dialog.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = "Hours Per Year",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Shortlane_queue_storage_ratio_incl")
        {
            // A Boolean setting, so the setting-style message is used; the current record is
            // passed to the dialog.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "Include Short Lanes in determining Queue Storage Ratio",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Is_uturn_giveway")
        {
            // TargetSetting is 0 here. After the dialog closes, the U-turn option is copied only
            // when the user chose AllSites; any other choice leaves other sites unchanged.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 0,
                ParaName_ForDisplay = "U Turn Gives Way / Yields to All Traffic",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSites)
                ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Pc_equivalent")
        {
            // Passenger car equivalents use a literal message and are copied through the
            // current-movement-class interfaces in the switch below rather than through
            // ApplyToModelParameter.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = "Passenger Car Equivalents",
                Message = "Apply current Movement Class value to"
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // A TargetMCOption other than the enum's default ends the handler without copying or
            // recording anything.
            if (quickInputDialog.TargetMCOption != default)
                return;

            // Each of the four site scopes casts paraOwner to the matching CurrentMC interface and
            // records it under paraName. Other TargetOption values, such as CurrentSite, fall
            // through the switch with no change.
            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.AllSites:
                    (paraOwner as IAllSitesCurrentMC).ApplyToAllSitesCurrentMC(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                    (paraOwner as IAllSitesCurrentFolderCurrentMC).ApplyToAllSitesCurrentFolderCurrentMC(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                    (paraOwner as IAllSitesAllSelectedNetworksCurrentMC).ApplyToAllSitesAllSelectedNetworksCurrentMC(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                    (paraOwner as IAllSitesAllNetworksCurrentMC).ApplyToAllSitesAllNetworksCurrentMC(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;
            }
        }
        else if (paraName == "Min_prob_blockage")
        {
            // Minimum probability of blockage is a single numeric model parameter, so the
            // value-style message is used.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = "Minimum Probability of Blockage",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Is_RQSA_applied" || paraName == "RQSA_reduction" || paraName == "RQSA_lane_len_lowerbound")
        {
            // The three restricted queue space properties share one dialog, whichever of them had
            // focus. They are copied together so the switch flag, the reduction and the lane
            // length bound travel as one unit.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 0,
                ParaName_ForDisplay = "Restricted Queue Space Adjustment",
                Message = "Apply current settings to"
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // Copied only for AllSites; any other scope leaves all three properties unchanged at
            // other sites.
            if (quickInputDialog.TargetOption == enumSIQuickInputTargetOptions.AllSites)
                ApplyToModelParameter(quickInputDialog, "Is_RQSA_applied", "RQSA_reduction", "RQSA_lane_len_lowerbound");
        }
        else if (paraName == "Is_geometric_delay_excluded")
        {
            // Copies only the geometric delay flag. The HCM delay branch below also writes this
            // flag at target sites.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "Exclude Geometric Delay",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Is_hcm_delay_formula_applied")
        {
            // The HCM delay formula flag is copied first; if that copy happens, the geometric
            // delay flag at the same sites is then set to match.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "HCM  Delay Formula",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // ApplyToModelParameter returns true only when one of the four site scopes was chosen
            // and TargetMCOption is at its default. The follow-up therefore runs only after the
            // HCM flag has actually been copied.
            if (ApplyToModelParameter(quickInputDialog, paraName))
            {
                // Read from this dialog's own site after the copy, so the value written at every
                // target site equals the flag the user just set.
                bool isHcmDelayFormulaApplied = Site.SiteModelParameter.Is_hcm_delay_formula_applied;

                // At each site in the chosen scope whose IsInputDataCompatible is true, geometric
                // delay exclusion is set equal to the HCM delay flag. With the flag true,
                // geometric delay is excluded at those sites; with it false, it is included. These
                // writes are not entered in list_AllSites.
                foreach (Site site in SitesInTarget(quickInputDialog.TargetOption).Where(s => s.IsInputDataCompatible))
                {
                    site.SiteModelParameter.Is_geometric_delay_excluded = isHcmDelayFormulaApplied;
                }
            }
        }
        else if (paraName == "Is_hcm_queue_formula_applied")
        {
            // The HCM queue formula flag has no linked follow-up and is copied on its own.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "HCM Queue Formula",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Midblock_eff_det_zone_len")
        {
            // Record is not passed here, although the setting-style message is used.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = "Midblock Detection Zone Length",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Down_SL_Rho_Min" || paraName == "Down_SL_Min_Len" || paraName == "Down_SL_Full_Util" || paraName == "Down_SL_Mod_Par")
        {
            // Any of the four downstream short lane parameters opens the same grouped dialog, and
            // the message says they are applied as a group.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = "Downstream Short Lane Model",
                Message = "Apply all current Downstream Short Lane model parameter settings AS A GROUP to"
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // All four names are copied together in this order, and each one gets its own
            // list_AllSites entry.
            ApplyToModelParameter(quickInputDialog, "Down_SL_Rho_Min", "Down_SL_Min_Len", "Down_SL_Full_Util", "Down_SL_Mod_Par");
        }
        else if (paraName == "Costunit")
        {
            // Cost unit uses its own switch instead of ApplyToModelParameter, because the AllSites
            // scope goes through the general IAllSites interface.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = "Cost Unit",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // As with Pc_equivalent, a non-default movement-class choice stops the copy.
            if (quickInputDialog.TargetMCOption != default)
                return;

            // The folder scope reuses the model-parameter interface, while the two network scopes
            // use the general interfaces. Each handled case records paraOwner under paraName.
            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.AllSites:
                    (paraOwner as IAllSites).ApplyToAllSites(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                    (paraOwner as IAllSitesCurrentFolderModelParameter).ApplyToAllSitesCurrentFolderModelParameter(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                    (paraOwner as IAllSitesAllSelectedNetworks).ApplyToAllSitesAllSelectedNetworks(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                    (paraOwner as IAllSitesAllNetworks).ApplyToAllSitesAllNetworks(paraName);
                    list_AllSites[paraName] = paraOwner;
                    break;
            }
        }
        else if (paraName == "DesiredSpeedMethod")
        {
            // TargetSetting 25 lets the dialog offer movement-class scopes; the result goes to
            // ApplyToMovementClasses.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 25,
                ParaName_ForDisplay = "Desired Speed Method",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // Only the speed method is copied.
            ApplyToMovementClasses(quickInputDialog, "DesiredSpeedMethod");
        }
        else if (paraName == "DesiredSpeed")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 25,
                ParaName_ForDisplay = "Desired Speed",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // The method is copied along with the speed, method first, so target movement classes
            // receive both.
            ApplyToMovementClasses(quickInputDialog, "DesiredSpeedMethod", paraName);
        }
        else if (paraName == "LowerLimitOfSpeedEfficiency")
        {
            // Lower limit of speed efficiency is a movement-class value, but the folder scope is
            // excluded below.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 25,
                ParaName_ForDisplay = "Lower Limit Of Speed Efficiency",
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // Choosing AllSitesCurrentFolder leaves other sites unchanged and records nothing;
            // every other scope goes through ApplyToMovementClasses.
            if (quickInputDialog.TargetOption != enumSIQuickInputTargetOptions.AllSitesCurrentFolder)
                ApplyToMovementClasses(quickInputDialog, "LowerLimitOfSpeedEfficiency");
        }
        else if (paraName == "Cost_method" || paraName == "Fuel_pump_price" || paraName == "Resource_cost_factor" || paraName == "Run_cost_fuel_ratio"
            || paraName == "Average_income" || paraName == "Time_value_factor" || paraName == "Mass" || paraName == "Max_power" || paraName == "Co2_to_fuel_ratio")
        {
            // Nine movement-class cost and vehicle parameters share one dialog. The switch picks
            // the label, and only Cost_method changes the message so that it speaks of a setting
            // instead of a value.
            string displayParaName = "";
            string message = "Apply current Movement Class value to";

            switch (paraName)
            {
                case "Cost_method":
                    displayParaName = "Vehicle Cost Method";
                    message = "Apply current Movement Class setting to";
                    break;
                case "Fuel_pump_price":
                    displayParaName = "Pump Price of Fuel";
                    break;
                case "Resource_cost_factor":
                    displayParaName = "Fuel Resource Cost Factor";
                    break;
                case "Run_cost_fuel_ratio":
                    displayParaName = "Ratio of Running Cost to Fuel Cost";
                    break;
                case "Average_income":
                    displayParaName = "Average Income";
                    break;
                case "Time_value_factor":
                    displayParaName = "Time Value Factor";
                    break;
                case "Mass":
                    displayParaName = "Mass";
                    break;
                case "Max_power":
                    displayParaName = "Maximum Power";
                    break;
                case "Co2_to_fuel_ratio":
                    displayParaName = "CO2 to Fuel Consumption Rate";
                    break;
            }

            // Unlike the other movement-class branches, this one passes the focused record to the
            // dialog as Record.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 25,
                ParaName_ForDisplay = displayParaName,
                Message = message
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToMovementClasses(quickInputDialog, paraName);
        }
        else if (paraName == "Ped_average_income" || paraName == "Ped_time_value_factor" || paraName == "Is_ped_cost_included")
        {
            // The three pedestrian cost fields are model parameters. They use TargetSetting 24 and
            // ApplyToModelParameter, unlike the vehicle cost fields in the previous branch.
            string displayParaName = "";
            string message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string;

            if (paraName == "Ped_average_income")
                displayParaName = "Pedestrian Average Income";
            else if (paraName == "Ped_time_value_factor")
                displayParaName = "Pedestrian Time Value Factor";
            else if (paraName == "Is_ped_cost_included")
            {
                // The inclusion flag is a setting rather than a value, so its message is replaced
                // with a literal.
                displayParaName = "Include Cost for Pedestrians";
                message = "Apply current setting to";
            }

            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                Record = paraOwner,
                TargetSetting = 24,
                ParaName_ForDisplay = displayParaName,
                Message = message
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Idle" || paraName == "A" || paraName == "B" || paraName == "Beta1" || paraName == "Beta2")
        {
            // Fuel and emission parameters belong to an Mc_fuel_emission record; any other owner
            // type ends the handler.
            Mc_fuel_emission mcFuel = (paraOwner as Mc_fuel_emission);
            if (mcFuel is null)
                return;

            string displayParaName = "";

            if (paraName == "Idle")
                displayParaName = "Idling Rate";

            if (paraName == "A")
                displayParaName = "Drag Parameter, A";

            if (paraName == "B")
                displayParaName = "Drag Parameter, B";

            if (paraName == "Beta1")
                displayParaName = "Efficiency Parameter, beta";

            string emClassString = "";
            // Emission_class is cast to enumSIFuelEmissionClasses to name the class the parameter
            // belongs to: fuel consumption, or CO, HC or NOx emission. A value outside these four
            // leaves that part of the label empty.
            enumSIFuelEmissionClasses emClass = (enumSIFuelEmissionClasses)mcFuel.Emission_class;
            switch (emClass)
            {
                case enumSIFuelEmissionClasses.subscriptFC:
                    emClassString = "Fuel Consumption";
                    break;
                case enumSIFuelEmissionClasses.subscriptCO:
                    emClassString = "CO Emission";
                    break;
                case enumSIFuelEmissionClasses.subscriptHC:
                    emClassString = "HC Emission";
                    break;
                case enumSIFuelEmissionClasses.subscriptNOx:
                    emClassString = "NOx Emission";
                    break;
            }

            // The label joins both parts. For example, A with the CO class gives "Drag Parameter,
            // A for CO Emission".
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 25,
                ParaName_ForDisplay = string.Format("{0} for {1}", displayParaName, emClassString),
                Message = "Apply current Movement Class value to"
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            // The copy depends on both the site scope and the movement-class scope, so each case
            // below pairs a TargetOption with a movement-class guard.
            bool currentMC = quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC;
            bool allMCs = quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs;

            // The copy calls go to mcFuel directly instead of through ApplyToMovementClasses.
            // Combinations not listed, including CurrentSite with CurrentMC, reach default and
            // return before anything is recorded.
            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.CurrentSite when allMCs:
                    mcFuel.ApplyToSiteAllMCs(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder when currentMC:
                    mcFuel.ApplyToAllSitesCurrentFolderCurrentMC(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder when allMCs:
                    mcFuel.ApplyToAllSitesCurrentFolderAllMCs(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSites when currentMC:
                    mcFuel.ApplyToAllSitesCurrentMC(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSites when allMCs:
                    mcFuel.ApplyToAllSitesAllMCs(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks when currentMC:
                    mcFuel.ApplyToAllSitesAllSelectedNetworksCurrentMC(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks when allMCs:
                    mcFuel.ApplyToAllSitesAllSelectedNetworksAllMCs(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllNetworks when currentMC:
                    mcFuel.ApplyToAllSitesAllNetworksCurrentMC(paraName);
                    break;
                case enumSIQuickInputTargetOptions.AllSitesAllNetworks when allMCs:
                    mcFuel.ApplyToAllSitesAllNetworksAllMCs(paraName);
                    break;
                default:
                    return;
            }

            // Reached only after one of the listed combinations copied the value.
            list_AllSites[paraName] = paraOwner;
        }
        else if (paraName == "Shortlane_upstream_delay_stops_included")
        {
            // The short-lane upstream delay option is labelled from a resource and copied as a
            // single model parameter.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextApproachShortLaneModel_IncShortLane") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_front_factor")
        {
            // The six platoon dispersion branches from here on differ only in the property name
            // and the label's resource key.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_fpf") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_disp_factor_min")
        {
            // The minimum and maximum dispersion factors are separate properties, so each one is
            // copied alone, without its partner.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_fpmin") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_disp_factor_max")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_fpmax") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_disp_distance_min")
        {
            // The minimum and maximum dispersion distances are likewise copied one at a time.
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_lmin") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_disp_distance_max")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_lmax") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }
        else if (paraName == "Platoon_disp_n")
        {
            QuickInputDialog quickInputDialog = new()
            {
                Site = Site,
                TargetSetting = 24,
                ParaName_ForDisplay = TryFindResource("dialogtextAMSPlatoonDispersionModel_n") as string,
                Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
            };
            quickInputDialog.Owner = this;
            quickInputDialog.ShowDialog();

            ApplyToModelParameter(quickInputDialog, paraName);
        }

        // Copies each named model parameter from paraOwner to the sites in the chosen scope, using
        // the interface for that scope, and records paraOwner under every name in list_AllSites.
        // It returns false without copying when TargetMCOption is not the enum's default, or when
        // TargetOption is outside the four site scopes, such as CurrentSite. Otherwise it returns
        // true. With the four Down_SL names and AllSites, for example, it makes four copies and
        // four entries.
        bool ApplyToModelParameter(QuickInputDialog quickInputDialog, params string[] names)
        {
            if (quickInputDialog.TargetMCOption != default)
                return false;

            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.AllSites:
                    foreach (string name in names)
                    {
                        (paraOwner as IAllSitesModelParameter).ApplyToAllSitesModelParameter(name);
                        // list_AllSites is keyed by the parameter name and stores the owning
                        // record, not the copied value.
                        list_AllSites[name] = paraOwner;
                    }
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                    foreach (string name in names)
                    {
                        (paraOwner as IAllSitesCurrentFolderModelParameter).ApplyToAllSitesCurrentFolderModelParameter(name);
                        list_AllSites[name] = paraOwner;
                    }
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                    foreach (string name in names)
                    {
                        (paraOwner as IAllSitesAllSelectedNetworksModelParameter).ApplyToAllSitesAllSelectedNetworksModelParameter(name);
                        list_AllSites[name] = paraOwner;
                    }
                    return true;

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                    foreach (string name in names)
                    {
                        (paraOwner as IAllSitesAllNetworksModelParameter).ApplyToAllSitesAllNetworksModelParameter(name);
                        list_AllSites[name] = paraOwner;
                    }
                    return true;

                default:
                    return false;
            }
        }

        // Copies each named movement-class property from paraOwner, chosen by both scopes: the
        // current site with all movement classes, or one of the four site scopes with either the
        // current movement class or all of them. The interface call is made once per name, in the
        // order given. Other combinations, such as CurrentSite with CurrentMC, or a TargetMCOption
        // that is neither CurrentMC nor AllMCs, return with nothing copied or recorded.
        void ApplyToMovementClasses(QuickInputDialog quickInputDialog, params string[] names)
        {
            bool currentMC = quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC;
            bool allMCs = quickInputDialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs;

            switch (quickInputDialog.TargetOption)
            {
                case enumSIQuickInputTargetOptions.CurrentSite when allMCs:
                    foreach (string name in names)
                        (paraOwner as ISiteAllMCs).ApplyToSiteAllMCs(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder when currentMC:
                    foreach (string name in names)
                        (paraOwner as IAllSitesCurrentFolderCurrentMC).ApplyToAllSitesCurrentFolderCurrentMC(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder when allMCs:
                    foreach (string name in names)
                        (paraOwner as IAllSitesCurrentFolderAllMCs).ApplyToAllSitesCurrentFolderAllMCs(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSites when currentMC:
                    foreach (string name in names)
                        (paraOwner as IAllSitesCurrentMC).ApplyToAllSitesCurrentMC(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSites when allMCs:
                    foreach (string name in names)
                        (paraOwner as IAllSitesAllMCs).ApplyToAllSitesAllMCs(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks when currentMC:
                    foreach (string name in names)
                        (paraOwner as IAllSitesAllSelectedNetworksCurrentMC).ApplyToAllSitesAllSelectedNetworksCurrentMC(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks when allMCs:
                    foreach (string name in names)
                        (paraOwner as IAllSitesAllSelectedNetworksAllMCs).ApplyToAllSitesAllSelectedNetworksAllMCs(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks when currentMC:
                    foreach (string name in names)
                        (paraOwner as IAllSitesAllNetworksCurrentMC).ApplyToAllSitesAllNetworksCurrentMC(name);
                    break;

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks when allMCs:
                    foreach (string name in names)
                        (paraOwner as IAllSitesAllNetworksAllMCs).ApplyToAllSitesAllNetworksAllMCs(name);
                    break;

                default:
                    return;
            }

            // Only paraName, the focused property, is recorded, even when several names were
            // copied. After the DesiredSpeed branch, for example, the single entry is under
            // DesiredSpeed.
            list_AllSites[paraName] = paraOwner;
        }

        // Lists the sites a scope covers, for edits that go beyond the copied parameter. The
        // folder scope uses the current site's folder. The network scopes flatten each network's
        // sites and apply Distinct, so a site in two networks is returned once. Any other option,
        // including AllSites, gives every site in the project.
        IEnumerable<Site> SitesInTarget(enumSIQuickInputTargetOptions targetOption)
        {
            switch (targetOption)
            {
                case enumSIQuickInputTargetOptions.AllSitesCurrentFolder:
                    return Site.SiteFolder.SortedSites;

                case enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks:
                    return Site.Project.CurrentSelectedNetworksExcludeFolders.
                        SelectMany(n => n.NetworkSites).
                        Select(ns => ns.Site).
                        Distinct();

                case enumSIQuickInputTargetOptions.AllSitesAllNetworks:
                    return Site.Project.SortedNetworks.
                        SelectMany(n => n.NetworkSites).
                        Select(ns => ns.Site).
                        Distinct();

                default:
                    return Site.Project.AllSites;
            }
        }
    }
}
