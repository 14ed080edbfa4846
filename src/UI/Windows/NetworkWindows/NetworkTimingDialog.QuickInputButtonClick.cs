/*
 * Handles the quick-input button of the network timing dialog. It finds the property that the last
 * focused control is bound to, asks the user through a QuickInputDialog where the current value
 * should go, and copies that value. Control flows from the binding lookup into a single switch on
 * the property path, and every case opens its own dialog, acts on the chosen TargetOption and then
 * returns. Network-level settings are copied from the dialog's Network to the other compatible
 * networks in its folder or in the whole project, and each changed network is marked as edited.
 * The signal offset method is instead handed to interfaces on the current item, which is also
 * recorded in shared dictionaries.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        #region Quick Input Button

        /// <summary>
        /// Relies on PreviousFocusedControl holding the control that had focus before the button
        /// was pressed; when it is null the click does nothing.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            // Captured by the local CopySignalOffsetOption, which sets it whenever a target
            // network keeps its own offset option; it is read after the copy loops to decide
            // whether to warn.
            bool SignalOffsetCalMethod_AnyChanged = false;

            // Stays empty when the focused control is none of the five handled types, so the
            // switch below matches no case and the click has no effect.
            string property_path = "";

            if (PreviousFocusedControl == null)
            {
                return;
            }

            // The object behind the focused control; inside a DataGrid this is the current row

            object current_item = PreviousFocusedControl.DataContext is IEnumerable
                ? CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem
                : PreviousFocusedControl.DataContext;

            // Determine which property the last focused control is bound to

            if (PreviousFocusedControl is CheckBox)
            {
                // CheckBox and RadioButton are both ToggleButtons, so their bound value is
                // IsChecked; Path.Path is the bare property name, for example
                // "Lane_blockage_effect_option".
                property_path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                // Tested ahead of the plain TextBox branch, and the first matching type wins; both
                // branches read the binding on Text.
                property_path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                // Uses the SelectedValue binding, so the path names the property that receives the
                // selected value rather than the selected item.
                property_path = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                property_path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                property_path = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }

            // Copies the cycle time settings of the current network to another network

            void CopyCycleTimeSettings(Network n)
            {
                // The option is copied first, so the switch below reads the target's new value,
                // which now equals the source network's option.
                n.Cycle_time_option = Network.Cycle_time_option;

                // Only the parameter group of the active option is copied, and the other groups
                // keep the target's own values; an option value with no case here, such as 3,
                // copies the option alone.
                switch (n.Cycle_time_option)
                {
                    case 0: // Practical cycle time

                        n.Practical_min_cycle_time_user = Network.Practical_min_cycle_time_user;
                        n.Practical_min_cycle_time = Network.Practical_min_cycle_time;
                        n.Practical_max_cycle_time = Network.Practical_max_cycle_time;
                        n.Practical_cycle_rounding = Network.Practical_cycle_rounding;

                        break;

                    case 1: // Optimum cycle time

                        n.Optimum_cycle_time_lower_user = Network.Optimum_cycle_time_lower_user;
                        n.Optimum_cycle_time_lower = Network.Optimum_cycle_time_lower;
                        n.Optimum_cycle_time_upper = Network.Optimum_cycle_time_upper;
                        n.Optimum_cycle_time_increment = Network.Optimum_cycle_time_increment;

                        break;

                    case 2: // Cycle time specified by user

                        // The site phase time option is copied together with the user cycle time,
                        // and only under option 2.
                        n.NetworkCycleTime = Network.NetworkCycleTime;
                        n.SitePhaseTimeOption = Network.SitePhaseTimeOption;

                        break;

                    case 4: // Optimum cycle time by maximum allowable green percent

                        n.Optimum_max_green_percent_lower = Network.Optimum_max_green_percent_lower;
                        n.Optimum_max_green_percent_upper = Network.Optimum_max_green_percent_upper;
                        n.Optimum_max_green_percent_increment = Network.Optimum_max_green_percent_increment;

                        break;
                }

                // Runs once per target, whichever option was copied.
                n.Project.MarkObjectAsEdited(n);
            }

            // Copies the signal offset option of the current network to another network

            void CopySignalOffsetOption(Network n)
            {
                // The option is copied when the target has valid offset routes or when the source
                // option is 1, which this check lets through without routes; otherwise the target
                // keeps its current option.
                if (n.HasValidSignalOffsetRoutes || Network.SignalOffsetOption == 1)
                {
                    // Set the network's Offset option

                    n.SignalOffsetOption = Network.SignalOffsetOption;

                    n.Project.MarkObjectAsEdited(n);

                    // if User selected with no settings, automatically ticks the first route

                    if (Network.SignalOffsetOption == 0
                        && n.SortedSignalOffsetRoutes.Any(s => s.IsIncludedInSignalOffsetCal == true) == false)
                    {
                        // Example: the source option is 0 and the target has three routes, none
                        // included; the first route in SortedSignalOffsetRoutes becomes included,
                        // so option 0 always has at least one route to work with.
                        n.SortedSignalOffsetRoutes.FirstOrDefault().IsIncludedInSignalOffsetCal = true;
                    }
                }
                else
                {
                    // The network is left unchanged here, and one warning after all copies reports
                    // such cases.
                    SignalOffsetCalMethod_AnyChanged = true;
                }
            }

            // Cases match the binding path string. Some use nameof so they follow renames of the
            // Network properties, and the rest are literal strings. Every case ends in return, so
            // at most one runs per click.
            switch (property_path)
            {
                case "Cycle_time_option":
                case "Practical_min_cycle_time_user":
                case "Practical_min_cycle_time":
                case "Practical_max_cycle_time":
                case "Practical_cycle_rounding":
                case "Optimum_cycle_time_lower_user":
                case "Optimum_cycle_time_lower":
                case "Optimum_cycle_time_upper":
                case "Optimum_cycle_time_increment":
                case "Optimum_max_green_percent_lower":
                case "Optimum_max_green_percent_upper":
                case "Optimum_max_green_percent_increment":
                case nameof(Network.NetworkCycleTime):
                case nameof(Network.SitePhaseTimeOption):
                    {
                        // Express what it was

                        string property_name = TryFindResource("dialogtextSequenceDataCycleTimeOption_" + Network.Cycle_time_option.ToString()) as string;

                        // The display name is looked up by the current option, so option 2 reads
                        // the resource "dialogtextSequenceDataCycleTimeOption_2". All fourteen
                        // paths above share this case, so whichever cycle field was focused, the
                        // whole group of the active option is copied.
                        QuickInputDialog qConf = new QuickInputDialog
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = property_name,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingsForThisOptionTo") as string
                        };

                        qConf.Owner = this;
                        // ShowDialog blocks until the dialog closes, and only then is TargetOption
                        // read. Only the two whole-network options are acted on; any other value
                        // ends the case without copying.
                        qConf.ShowDialog();

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksCurrentFolder)
                        {
                            // Skips the source network itself and any network whose
                            // IsInputDataCompatible is false; every network-level case uses this
                            // same filter.
                            foreach (Network n in Network.NetworkFolder.SortedNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                CopyCycleTimeSettings(n);
                            }
                        }
                        else if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            // Same copy as the folder branch, but over every network in the
                            // project.
                            foreach (Network n in Network.Project.AllNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                CopyCycleTimeSettings(n);
                            }
                        }

                        return;
                    }

                case "SignalOffsetMethod":
                    {
                        // A route-level setting: nothing is copied into networks here.
                        // current_item must implement the interface that matches the chosen
                        // option, and the cast throws InvalidCastException if it does not.
                        QuickInputDialog qConf = new QuickInputDialog
                        {
                            TargetSetting = 17,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkTimingSignalOffsetMethod") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };

                        qConf.Owner = this;
                        qConf.ShowDialog();

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllRoutes)
                        {
                            ((IAllRoutes)current_item).ApplyToAllRoutes(property_path);
                            // Records the source item for this path in the static dictionary
                            // shared through MasterNetworkBasedDialog; the indexer replaces any
                            // earlier entry for the same path.
                            MasterNetworkBasedDialog.list_AllRoutes[property_path] = current_item;
                        }
                        else if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllSelectedNetworksAllRoutes)
                        {
                            ((IAllSelectedNetworksAllRoutes)current_item).ApplyToAllSelectedNetworksAllRoutes(property_path);
                            // The three multi-network route options all write to
                            // list_AllNetworksAllRoutes, so the latest one applied for a path
                            // replaces the others.
                            MasterNetworkBasedDialog.list_AllNetworksAllRoutes[property_path] = current_item;
                        }
                        else if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutesCurrentFolder)
                        {
                            ((IAllNetworksAllRoutesCurrentFolder)current_item).ApplyToAllNetworksAllRoutesCurrentFolder(property_path);
                            MasterNetworkBasedDialog.list_AllNetworksAllRoutes[property_path] = current_item;
                        }
                        else if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksAllRoutes)
                        {
                            ((IAllNetworksAllRoutes)current_item).ApplyToAllNetworksAllRoutes(property_path);
                            MasterNetworkBasedDialog.list_AllNetworksAllRoutes[property_path] = current_item;
                        }

                        return;
                    }

                case nameof(Network.Lane_blockage_effect_option):
                    {
                        // The display name is a fixed English string here, not a resource lookup
                        // like the other cases.
                        string property_name = "Include lane blockage effects in determining phase times";

                        QuickInputDialog qConf = new QuickInputDialog
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = property_name,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };

                        qConf.Owner = this;
                        qConf.ShowDialog();

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksCurrentFolder)
                        {
                            foreach (Network n in Network.NetworkFolder.SortedNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                // Copies the single value and then marks the target as edited, so
                                // the change counts as an edit of that network.
                                n.Lane_blockage_effect_option = Network.Lane_blockage_effect_option;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }
                        else if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            foreach (Network n in Network.Project.AllNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                n.Lane_blockage_effect_option = Network.Lane_blockage_effect_option;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }

                        return;
                    }

                case nameof(Network.Green_split_priority_option):
                    {
                        // The display name comes from a resource; if the key is missing or not a
                        // string, it is null.
                        string property_name_gs = TryFindResource("dialogtextSequenceDataGreenSplitPriority") as string;

                        QuickInputDialog qConf_gs = new QuickInputDialog
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = property_name_gs,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };

                        qConf_gs.Owner = this;
                        qConf_gs.ShowDialog();

                        if (qConf_gs.TargetOption == enumSIQuickInputTargetOptions.AllNetworksCurrentFolder)
                        {
                            foreach (Network n in Network.NetworkFolder.SortedNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                n.Green_split_priority_option = Network.Green_split_priority_option;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }

                        // A separate if rather than else-if; TargetOption holds one value, so at
                        // most one of the two loops runs.
                        if (qConf_gs.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            foreach (Network n in Network.Project.AllNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                n.Green_split_priority_option = Network.Green_split_priority_option;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }

                        return;
                    }

                case nameof(Network.SignalOffsetOption):
                    {
                        // Reset before the loops so that the warning below reflects only the
                        // networks handled by this click.
                        SignalOffsetCalMethod_AnyChanged = false;

                        string property_name = TryFindResource("dialogtextNetworkTimingOffsets") as string;

                        QuickInputDialog qConf = new QuickInputDialog
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = property_name,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string // "Apply current settings for this option to:"
                        };

                        qConf.Owner = this;
                        qConf.ShowDialog();

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksCurrentFolder)
                        {
                            foreach (Network n in Network.NetworkFolder.SortedNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                // Networks that fail the route check inside CopySignalOffsetOption
                                // are skipped and set the flag instead.
                                CopySignalOffsetOption(n);
                            }
                        }

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            foreach (Network n in Network.Project.AllNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                CopySignalOffsetOption(n);
                            }
                        }

                        // Display effect of fallback signal offset cal
                        if (SignalOffsetCalMethod_AnyChanged == true)
                        {
                            // Shown once for all skipped networks, without naming them; the
                            // networks that were copied stay changed.
                            MessageBox.Show("The User option for Offset calculation remain unchanged for some Networks", "Signal Offsets", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        return;
                    }

                case nameof(Network.OffsetDefinition):
                    {
                        string property_name = TryFindResource("dialogtextNetworkTimingOffsetDefinition") as string;

                        QuickInputDialog qConf = new QuickInputDialog
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = property_name,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };

                        qConf.Owner = this;
                        qConf.ShowDialog();

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworksCurrentFolder)
                        {
                            foreach (Network n in Network.NetworkFolder.SortedNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                // The offset definition is copied without the route check that
                                // applies to the offset option.
                                n.OffsetDefinition = Network.OffsetDefinition;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }

                        if (qConf.TargetOption == enumSIQuickInputTargetOptions.AllNetworks)
                        {
                            foreach (Network n in Network.Project.AllNetworks
                                .Where(n => n != Network && n.IsInputDataCompatible))
                            {
                                n.OffsetDefinition = Network.OffsetDefinition;

                                n.Project.MarkObjectAsEdited(n);
                            }
                        }

                        return;
                    }
            }
        }
        #endregion Input Button
    }
}
