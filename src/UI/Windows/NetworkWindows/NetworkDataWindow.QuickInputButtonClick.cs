/*
 * Copies one network setting from the object being edited in this window to other networks, after
 * the user picks a scope in a modal dialog. The handler starts from PreviousFocusedControl and
 * takes the object behind it: the current item of a collection view, or the DataContext itself. It
 * reads the binding path of that control's value property to learn which setting is meant, and
 * that path selects a case in one large switch. Each case opens a QuickInputDialog and calls the
 * Apply method that matches the user's choice, through an interface nwdata must implement, then
 * stores nwdata in list_AllNetworks under the applied property name. Three cases do extra work:
 * the desired-speed cases can run a bicycle check, and the HCM case also writes a second flag.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkDataWindow.xaml
    /// </summary>
    public partial class NetworkDataWindow : MasterNetworkBasedDialog
    {
        #region mapping methods

        /// <summary>
        /// PreviousFocusedControl has to be set before this click, since it alone decides which
        /// setting is copied. The Apply methods get a property name, never a value, so whatever the
        /// source object holds for that property at call time is what gets copied. A control or
        /// binding path with no matching case changes nothing.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            // Stays empty when the focused control is none of the five handled types, and an empty
            // name matches no case in the switch below.
            string propertyName = "";

            // With no earlier focused control there is no setting to copy, so the click is
            // ignored.
            if (PreviousFocusedControl == null)
                return;

            // get source object
            object nwdata;
            // A control bound to a collection has the collection as its DataContext, so the
            // default view's CurrentItem is used instead, and the Apply calls then act on the
            // selected element. An empty collection gives a null CurrentItem, which leaves nwdata
            // null, and the interface calls and the reflection reads below would then throw.
            if (PreviousFocusedControl.DataContext is System.Collections.IEnumerable)
                nwdata = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
            else
                nwdata = PreviousFocusedControl.DataContext;

            // get current property
            var prop = PreviousFocusedControl;

            // Each branch reads the binding on the property that control type uses for its value:
            // Text for text boxes, IsChecked for check and radio buttons, SelectedValue for combo
            // boxes. The control must have a Binding on that exact property, because GetBinding
            // returns null otherwise and reading .Path would throw.
            if (prop is TextBox)
            {
                propertyName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (prop is CheckBox)
            {
                // CheckBox and RadioButton both inherit IsChecked from ToggleButton, so these two
                // branches read the same dependency property and find the same kind of path.
                propertyName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (prop is RadioButton)
            {
                propertyName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (prop is ValidatedNumericBox)
            {
                // This branch also reads TextBox.TextProperty, so it finds a path only when
                // ValidatedNumericBox binds its value through Text. If that class derives from
                // TextBox, the first branch has already matched it and this one is never reached.
                propertyName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (prop is ComboBox)
            {
                // SelectedValue is the property read here, not SelectedItem, so a combo box has to
                // bind its stored value through SelectedValue for the path to be found.
                propertyName = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }


            // A case label must equal the binding path exactly. A dotted or prefixed path, e.g.
            // "Data.Category", matches no case and the click does nothing. Most cases pass
            // propertyName itself to the Apply methods. The speed-efficiency group names its own
            // five properties, and DesiredSpeed also passes DesiredSpeedMethod.
            switch (propertyName)
            {
                // This is the only case whose message comes from the ApplyCurrentTextTo resource.
                // The other cases use the ApplyCurrentSettingTo or ApplyCurrentValueTo resources,
                // or a literal string.
                case "Category":
                    {
                        // TryFindResource returns null when the key is not found, and the as-cast
                        // also gives null for a resource that is not a string. Either way
                        // ParaName_ForDisplay or Message can end up null.
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataNetworkCategory") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentTextTo") as string
                        };
                        // Owner is set before ShowDialog so the dialog opens as a modal child of
                        // this window.
                        qidialog.Owner = this;
                        // ShowDialog blocks until the dialog closes, so TargetOption is read only
                        // after the user has made a final choice.
                        qidialog.ShowDialog();

                        // Only two scopes act here: the current folder and all networks. Any other
                        // TargetOption goes to default, and nothing is applied or recorded.
                        switch (qidialog.TargetOption)
                        {
                            // The direct cast needs nwdata to implement IAllNetworksCurrentFolder.
                            // An object that does not implement it throws InvalidCastException
                            // instead of being skipped.
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                // The entry is written after the Apply call, so nothing is
                                // recorded if that call throws. The key is the property name and
                                // the value is the source object itself.
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            // Same steps as the folder branch, but through IAllNetworks, which
                            // nwdata must also implement for this choice to work.
                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            // Any other TargetOption leaves every network as it was.
                            default:
                                break;
                        }

                        break;
                    }

                // Single-setting flow like Category. The label is a literal string, so it is not
                // looked up with TryFindResource and does not change with the loaded resources.
                case "IsShortlaneQueueStorageRatioIncl":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Include Short Lanes in determining Queue Storage Ratio",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        // The dialog is owned and shown the same way in every case, so
                        // TargetOption is always read after the dialog has closed.
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }

                        break;
                    }

                // Uses a literal label and the ApplyCurrentValueTo message. The amount copied is
                // the one the bound property holds when the Apply call runs.
                case "HoursPerYear":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Hours per Year",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // The outer and inner iteration limits are separate cases. Copying one does not
                // copy the other, unlike the speed-efficiency group further down.
                case "TwoLoops_OuterMaxIterations":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataMaxNumberOfOuterIterations") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Takes its label from a resource key. Same scope handling as the outer limit, and
                // it records only its own property name.
                case "TwoLoops_InnerMaxIterations":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataMaxNumberOfInnerIterations") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }
                // The two-loops stopping percentage is copied alone. StoppingDxPercent, further
                // down, is a separate case and is not touched here.
                case "TwoLoops_StoppingPercent":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataTwoLoopsPercentageStoppingCondition") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }
                // LOSMethod and RouteLOSMethod are separate cases, so each method is copied only
                // when its own control had focus. Both labels are literal strings.
                case "LOSMethod":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Network Level of Service Method",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Records RouteLOSMethod under its own key. The network method entry stays as it
                // was.
                case "RouteLOSMethod":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Route Level of Service Method",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Any of the five upper-limit fields leads here. Focusing, e.g., the C field still
                // copies B through F together, not just C.
                case "SpeedEfficiencyLOSUpperLimit_B":
                case "SpeedEfficiencyLOSUpperLimit_C":
                case "SpeedEfficiencyLOSUpperLimit_D":
                case "SpeedEfficiencyLOSUpperLimit_E":
                case "SpeedEfficiencyLOSUpperLimit_F":
                    {
                        // The literal message tells the user that the five limits move as a group,
                        // which matches the fixed list of names used below.
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "User Speed Efficiency - Level of Service Method",
                            Message = "Apply all current User Speed Efficiency Upper Limit values AS A GROUP to: "
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            // Applies and records B, C, D, E and F in that order, and propertyName
                            // is not used. If one call throws, the limits after it are neither
                            // applied nor recorded.
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder("SpeedEfficiencyLOSUpperLimit_B");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_B"] = nwdata;
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder("SpeedEfficiencyLOSUpperLimit_C");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_C"] = nwdata;
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder("SpeedEfficiencyLOSUpperLimit_D");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_D"] = nwdata;
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder("SpeedEfficiencyLOSUpperLimit_E");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_E"] = nwdata;
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder("SpeedEfficiencyLOSUpperLimit_F");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_F"] = nwdata;
                                break;

                            // The same five names in the same order through IAllNetworks, so both
                            // scopes always leave the five limits recorded together.
                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks("SpeedEfficiencyLOSUpperLimit_B");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_B"] = nwdata;
                                ((IAllNetworks)nwdata).ApplyToAllNetworks("SpeedEfficiencyLOSUpperLimit_C");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_C"] = nwdata;
                                ((IAllNetworks)nwdata).ApplyToAllNetworks("SpeedEfficiencyLOSUpperLimit_D");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_D"] = nwdata;
                                ((IAllNetworks)nwdata).ApplyToAllNetworks("SpeedEfficiencyLOSUpperLimit_E");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_E"] = nwdata;
                                ((IAllNetworks)nwdata).ApplyToAllNetworks("SpeedEfficiencyLOSUpperLimit_F");
                                list_AllNetworks["SpeedEfficiencyLOSUpperLimit_F"] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // This case and the two desired-speed cases use TargetSetting 30 and also read
                // TargetMCOption. Every case that uses 14 reads only TargetOption.
                case "LowerLimitOfSpeedEfficiency":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 30,
                            ParaName_ForDisplay = "Lower Limit of Speed Efficiency",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        // When the selected item in listboxMC is a Movement_class, the current-MC
                        // radio is collapsed and the all-MCs radio is pre-checked. The user then
                        // sees only the all-MCs choice, with a note taken from resources.
                        if (listboxMC.SelectedItem is Movement_class)
                        {
                            qidialog.radioCurrentMC.Visibility = Visibility.Collapsed;
                            qidialog.radioAllMCs.IsChecked = true;
                            qidialog.Note = TryFindResource("dialogtextQuickInput_AllMCsSelected_RouteData") as string;
                        }
                        qidialog.Owner = this;
                        // HasOwner is set only in the three cases that read TargetMCOption.
                        qidialog.HasOwner = true;
                        qidialog.ShowDialog();

                        // The two choices combine into four possible calls: folder or all
                        // networks, crossed with current or all MCs. Each call goes through its
                        // own interface, which nwdata must implement for that combination.
                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                // A TargetMCOption other than CurrentMC or AllMCs matches neither
                                // branch, so that scope applies and records nothing.
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentFolderCurrentMC)nwdata).ApplyToAllNetworksCurrentFolderCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksCurrentFolderAllMCs)nwdata).ApplyToAllNetworksCurrentFolderAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                break;

                            // Same split for the all-networks scope, using IAllNetworksCurrentMC
                            // and IAllNetworksAllMCs in place of the folder interfaces.
                            case enumSIQuickInputTargetOptions.AllNetworks:
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentMC)nwdata).ApplyToAllNetworksCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksAllMCs)nwdata).ApplyToAllNetworksAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Percentile_queue and Percentile_queue_option are separate cases. Copying the
                // value does not copy the option, and copying the option does not copy the value.
                case "Percentile_queue":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("numericdataitem_percentile_queue") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Records only the option under its own key. The label comes from the
                // dialogtextAMSQueueInOutput resource.
                case "Percentile_queue_option":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextAMSQueueInOutput") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Copies the network level-of-service target with a literal label. LOSMethod is
                // its own case and is not changed here.
                case "LOSTarget":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Network Level of Service Target",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Copies the desired speed together with DesiredSpeedMethod, then may run a
                // bicycle check over the networks that were changed.
                case "DesiredSpeed":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 30,
                            ParaName_ForDisplay = "Desired Speed",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        if (listboxMC.SelectedItem is Movement_class)
                        {
                            qidialog.radioCurrentMC.Visibility = Visibility.Collapsed;
                            qidialog.radioAllMCs.IsChecked = true;
                            qidialog.Note = TryFindResource("dialogtextQuickInput_AllMCsSelected_RouteData") as string;
                        }
                        qidialog.Owner = this;
                        qidialog.HasOwner = true;
                        qidialog.ShowDialog();

                        // Stays null unless an AllMCs branch runs. It is the list that
                        // checkQuickInputDesiredSpeedBicycleMC receives.
                        IEnumerable<Network> list = null;
                        // Read by reflection on nwdata's runtime type, after the dialog closes but
                        // before any Apply call, so it is the source's value. GetProperty returns
                        // null when no public property has exactly this name, and GetValue would
                        // then throw, so the binding path must be a plain property name.
                        var currentValue = nwdata.GetType().GetProperty(propertyName).GetValue(nwdata, null);

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                // In every branch DesiredSpeedMethod is applied and recorded
                                // before DesiredSpeed, so the method reaches each target before
                                // the speed does.
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentFolderCurrentMC)nwdata).ApplyToAllNetworksCurrentFolderCurrentMC("DesiredSpeedMethod");
                                    list_AllNetworks["DesiredSpeedMethod"] = nwdata;
                                    ((IAllNetworksCurrentFolderCurrentMC)nwdata).ApplyToAllNetworksCurrentFolderCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksCurrentFolderAllMCs)nwdata).ApplyToAllNetworksCurrentFolderAllMCs("DesiredSpeedMethod");
                                    list_AllNetworks["DesiredSpeedMethod"] = nwdata;
                                    ((IAllNetworksCurrentFolderAllMCs)nwdata).ApplyToAllNetworksCurrentFolderAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                    // Where is deferred, so this line only builds a query over the
                                    // folder's SortedNetworks. The IsInputDataCompatible filter
                                    // runs when the check method enumerates it, after the Apply
                                    // calls, and only networks whose flag equals true pass.
                                    list = Network.NetworkFolder.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });
                                }
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:
                                // The CurrentMC branches never assign list, so it stays null on
                                // those paths.
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentMC)nwdata).ApplyToAllNetworksCurrentMC("DesiredSpeedMethod");
                                    list_AllNetworks["DesiredSpeedMethod"] = nwdata;
                                    ((IAllNetworksCurrentMC)nwdata).ApplyToAllNetworksCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksAllMCs)nwdata).ApplyToAllNetworksAllMCs("DesiredSpeedMethod");
                                    list_AllNetworks["DesiredSpeedMethod"] = nwdata;
                                    ((IAllNetworksAllMCs)nwdata).ApplyToAllNetworksAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                    // Same filter, over Network.Project.SortedNetworks instead of
                                    // the folder's networks, for the all-networks scope.
                                    list = Network.Project.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });
                                }
                                break;

                            default:
                                break;
                        }

                        // The check runs only when AllMCs was chosen and the speed read before
                        // applying was not null. It does not test TargetOption, so list is
                        // non-null here only when an AllMCs branch above assigned it.
                        if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs && currentValue != null)
                        {
                            checkQuickInputDesiredSpeedBicycleMC(list);
                        }
                        break;
                    }

                // Copies only DesiredSpeedMethod, with no speed, yet its display name is the same
                // "Desired Speed" label used by the case above.
                case "DesiredSpeedMethod":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 30,
                            ParaName_ForDisplay = "Desired Speed",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        if (listboxMC.SelectedItem is Movement_class)
                        {
                            qidialog.radioCurrentMC.Visibility = Visibility.Collapsed;
                            qidialog.radioAllMCs.IsChecked = true;
                            qidialog.Note = TryFindResource("dialogtextQuickInput_AllMCsSelected_RouteData") as string;
                        }
                        qidialog.Owner = this;
                        qidialog.HasOwner = true;
                        qidialog.ShowDialog();

                        IEnumerable<Network> list = null;
                        // The method property's boxed value, read before any Apply call. The
                        // condition below unboxes it as int.
                        var currentMethod = nwdata.GetType().GetProperty(propertyName).GetValue(nwdata, null);

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                // Unlike DesiredSpeed, each branch here records only the method
                                // name, so the speed values at the targets are not copied.
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentFolderCurrentMC)nwdata).ApplyToAllNetworksCurrentFolderCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksCurrentFolderAllMCs)nwdata).ApplyToAllNetworksCurrentFolderAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                    list = Network.NetworkFolder.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });
                                }
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:
                                if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IAllNetworksCurrentMC)nwdata).ApplyToAllNetworksCurrentMC(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                }
                                else if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs)
                                {
                                    ((IAllNetworksAllMCs)nwdata).ApplyToAllNetworksAllMCs(propertyName);
                                    list_AllNetworks[propertyName] = nwdata;
                                    list = Network.Project.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });
                                }
                                break;

                            default:
                                break;
                        }

                        // Unboxing with (int) works only if the property holds an int or an
                        // int-based enum. Example: a method value of 1 skips the check, while 0 or
                        // 2 with AllMCs chosen runs it over list.
                        if (qidialog.TargetMCOption == enumSIQuickInputTargetMCOptions.AllMCs && currentMethod != null && (int)currentMethod != 1)
                        {
                            checkQuickInputDesiredSpeedBicycleMC(list);
                        }
                        break;
                    }

                // Label from the dialogtextAMSLOSMethod resource. The site method is copied as a
                // single setting with the usual two scopes.
                case "Site_los_method":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextAMSLOSMethod") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:
 
                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default: 
                                break;
                        }
                        break;
                    }

                // Both the label and the message are literal strings, so none of this dialog's
                // text comes from the resource dictionary.
                case "CostUnit":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Cost Unit",
                            Message = "Apply current unit to"
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }


                // Copies the selected performance measure on its own. The label comes from a
                // resource, and the message is the setting variant.
                case "Performance_measure":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataPerformanceMeasure") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // StoppingDxPercent is a separate setting from TwoLoops_StoppingPercent. Each one
                // is copied only from its own control.
                case "StoppingDxPercent":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataStoppingdxpercent") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // MaxIterations is a separate case from the two-loops outer and inner limits.
                // Copying it does not change those limits.
                case "MaxIterations":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataMaxNumberOfIterations") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Peakflowperiod is matched case-sensitively, so the binding path must use exactly
                // this spelling for the case to fire.
                case "Peakflowperiod":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("numericdataitem_peak_flow_period") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Copies the platoon dispersion flag that a check box binds through IsChecked. No
                // other flag is changed.
                case "IsPlatoonDispersionApplied":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataApplyPlatoonDispersionCheckboxContent") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // The model flag and the three LB weight cases below are all separate. Copying the
                // flag leaves the weights at each target as they were.
                case "IsLaneBlockageModelApplied":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Apply Lane Blockage Model",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // The current-step weight. Its label key ends in Weightn, while LBWeightPrevious
                // uses the key ending in Weightn1.
                case "LBWeightCurrent":
                    {

                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataLaneBlockageWeightn") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Label from the dialogtextNetworkDataLaneBlockageWeightfn1 key. Copied alone like
                // the other two weights.
                case "LBWeightFn1":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataLaneBlockageWeightfn1") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // The last of the three weight cases. Each weight has to be copied from its own
                // control.
                case "LBWeightPrevious":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = TryFindResource("dialogtextNetworkDataLaneBlockageWeightn1") as string,
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Copies only this flag. The HCM case below can later overwrite it on every
                // compatible network in its scope.
                case "Is_geometric_delay_excluded":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "Exclude Geometric Delay",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;

                                break;

                            default:
                                break;
                        }
                        break;
                    }

                // Copies the HCM delay-formula flag, then also sets Is_geometric_delay_excluded
                // directly on the compatible networks in the chosen scope.
                case "Is_hcm_delay_formula_applied":
                    {
                        var qidialog = new QuickInputDialog()
                        {
                            TargetSetting = 14,
                            ParaName_ForDisplay = "HCM Delay Formula",
                            Message = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string
                        };
                        // TargetOption is read only after this modal dialog closes, and that
                        // choice decides both the Apply call and which networks the loop below
                        // changes.
                        qidialog.Owner = this;
                        qidialog.ShowDialog();

                        // Assigned in both scope branches. Because default returns, the loop is
                        // never reached with list_n unassigned, as C# definite assignment
                        // requires.
                        IEnumerable<Network> list_n;
                        switch (qidialog.TargetOption)
                        {
                            case enumSIQuickInputTargetOptions.AllNetworksCurrentFolder:
                                ((IAllNetworksCurrentFolder)nwdata).ApplyToAllNetworksCurrentFolder(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                // Built after the Apply call. As a deferred query it is filtered
                                // when the foreach below enumerates it, so the check sees each
                                // network's state after the apply.
                                list_n = Network.NetworkFolder.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });
                                break;

                            case enumSIQuickInputTargetOptions.AllNetworks:

                                ((IAllNetworks)nwdata).ApplyToAllNetworks(propertyName);
                                list_AllNetworks[propertyName] = nwdata;
                                // The all-networks scope filters Network.Project.SortedNetworks by
                                // the same compatibility test.
                                list_n = Network.Project.SortedNetworks.Where(n => { return n.IsInputDataCompatible == true; });

                                break;

                            default:
                                // Returns rather than breaks, so when no scope is chosen both the
                                // Apply call and the geometric-delay loop are skipped.
                                return;
                        }

                        // geometric delay is excluded whenever the HCM delay formula is applied
                        bool excludeGeometricDelay = Network.Is_hcm_delay_formula_applied;
                        // The flag value is read from Network, not from nwdata, and written
                        // straight onto each network. These writes are not recorded in
                        // list_AllNetworks. Example: if the formula flag is true, every compatible
                        // network in the folder gets Is_geometric_delay_excluded = true.
                        foreach (Network net in list_n)
                            net.Is_geometric_delay_excluded = excludeGeometricDelay;

                        break;
                    }

                // Reached for an empty propertyName or any path that has no case. The click then
                // has no effect.
                default:
                    break;
            }
        }


        #endregion
    }
}
