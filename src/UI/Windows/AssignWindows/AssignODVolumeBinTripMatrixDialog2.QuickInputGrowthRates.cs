/*
 * Takes the value of whichever bound control last had focus and, through a modal QuickInputDialog,
 * applies it to a wider range of OD volume rows. The focused control's binding path becomes a
 * label, which selects the dialog's display text and is also the property name passed to the row
 * item's apply interfaces. The row item is the control's DataContext, or the current item of that
 * DataContext's default collection view when the DataContext is a collection. The dialog's
 * TargetOption, ODGrowthRateOption and TargetMCOption are read only after ShowDialog returns. The
 * remaining handlers cover a key press in the trip matrix text box, a route type change and
 * whether the edit-volume-set command is enabled.
 */
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.AssignWindows;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        /// <summary>
        /// Runs the quick-input command: it finds the focused row and property, asks the user for a
        /// scope, then calls the matching apply interface on the row item. Only five binding paths
        /// lead to a dialog; any other path ends the method without doing anything.
        /// </summary>
        private void commandQuickInputGrowthRates_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string label = "";
            object currentValue;
            QuickInputDialog win;

            // With no remembered focused control there is no row or property to spread, so no
            // dialog is opened.
            if (PreviousFocusedControl == null)
            {
                return;
            }

            // A grid cell bound to a list has the whole collection as its DataContext, so the row
            // is the current item of that collection's default view; a control bound to a single
            // object uses that object directly.
            var rowItem = PreviousFocusedControl.DataContext is IEnumerable
                ? CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem
                : PreviousFocusedControl.DataContext;

            // The label is the binding's Path string on the property each control type edits. If
            // none of these types match, label stays empty, and the switch below then matches no
            // case.
            if (PreviousFocusedControl is CheckBox)
            {
                // CheckBox and RadioButton both bind through ToggleButton.IsCheckedProperty,
                // because IsChecked is declared on ToggleButton.
                label = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                label = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                label = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                label = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                label = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }

            // Both dialog variants show this same message. TryFindResource returns null when the
            // key is missing, and the cast then leaves message2 null.
            string message2 = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string;

            // Growth rates can also be applied to the current OD volume only and can be mirrored
            // to the paired rate. The other three settings can only be spread to the all-volume
            // scopes.
            switch (label)
            {
                case "GenerationGrowthRate":
                case "AttractionGrowthRate":
                    // TargetSetting is passed as 41 for every dialog this method opens. The
                    // display name depends on which of the two growth rates was focused.
                    win = new QuickInputDialog
                    {
                        TargetSetting = 41,
                        AssignVolumeBin = AssignVolumeBin,
                        ParaName_ForDisplay = label == "GenerationGrowthRate" ? "Generation Growth Rate " : "Attraction Growth Rate",
                        Message = message2,
                    };
                    win.Owner = this;
                    win.HasOwner = true;
                    // ShowDialog blocks until the dialog closes, so the option properties read
                    // below hold the user's final choices.
                    win.ShowDialog();

                    // When Both is chosen, the focused rate is first copied onto the paired rate
                    // of the same row, so the two apply calls below spread one value. For example,
                    // with GenerationGrowthRate 1.05 focused, AttractionGrowthRate becomes 1.05,
                    // and then both names are applied.
                    if (win.TargetOption != enumSIQuickInputTargetOptions.None && win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Both)
                    {
                        PropertyInfo valueProperty = rowItem.GetType().GetProperty(label);
                        PropertyInfo otherProperty = rowItem.GetType().GetProperty(label == "GenerationGrowthRate" ? "AttractionGrowthRate" : "GenerationGrowthRate");
                        currentValue = valueProperty.GetValue(rowItem, null);
                        otherProperty.SetValue(rowItem, currentValue);
                    }

                    // TargetOption selects the scope and TargetMCOption selects the CurrentMC
                    // variant of the interface. A TargetOption of None, or any value without a
                    // case here, applies nothing.
                    switch (win.TargetOption)
                    {
                        // The row item must implement the interface it is cast to. With Current,
                        // only the focused property is applied; with Both, the two growth rate
                        // names are applied one after the other.
                        case enumSIQuickInputTargetOptions.CurrentODVolume:
                            if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Current)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignCurrentODVolumeCurrentMC)rowItem).ApplyToAssignCurrentODVolumeCurrentMC(label);
                                }
                                else
                                {
                                    ((IApplyToAssignCurrentODVolume)rowItem).ApplyToAssignCurrentODVolume(label);
                                }
                            }
                            else if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Both)
                            {
                                // By this point both properties already hold the same value
                                // because of the reflection copy above.
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignCurrentODVolumeCurrentMC)rowItem).ApplyToAssignCurrentODVolumeCurrentMC("GenerationGrowthRate");
                                    ((IApplyToAssignCurrentODVolumeCurrentMC)rowItem).ApplyToAssignCurrentODVolumeCurrentMC("AttractionGrowthRate");
                                }
                                else
                                {
                                    ((IApplyToAssignCurrentODVolume)rowItem).ApplyToAssignCurrentODVolume("GenerationGrowthRate");
                                    ((IApplyToAssignCurrentODVolume)rowItem).ApplyToAssignCurrentODVolume("AttractionGrowthRate");
                                }
                            }
                            break;
                        // Applies to every OD volume. The interface is chosen by the MC option, in
                        // the same way as the single-volume case.
                        case enumSIQuickInputTargetOptions.AllODVolumes:
                            if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Current)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentMC(label);
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumes)rowItem).ApplyToAssignVolumeBinODVolumes(label);
                                }
                            }
                            else if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Both)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentMC("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumesCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentMC("AttractionGrowthRate");
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumes)rowItem).ApplyToAssignVolumeBinODVolumes("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumes)rowItem).ApplyToAssignVolumeBinODVolumes("AttractionGrowthRate");
                                }
                            }
                            break;
                        // Limits the scope to the OD volumes in the current folder.
                        case enumSIQuickInputTargetOptions.AllODVolumesCurrentFolder:
                            if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Current)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC(label);
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolder)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolder(label);
                                }
                            }
                            else if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Both)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC("AttractionGrowthRate");
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolder)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolder("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumesCurrentFolder)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolder("AttractionGrowthRate");
                                }
                            }
                            break;
                        // Extends the scope to the OD volumes in every folder.
                        case enumSIQuickInputTargetOptions.AllODVolumesAllFolders:
                            if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Current)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC(label);
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumesAllFolders)rowItem).ApplyToAssignVolumeBinODVolumesAllFolders(label);
                                }
                            }
                            else if (win.ODGrowthRateOption == enumSIQuickInputODGrowthRateSettingOptions.Both)
                            {
                                if (win.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
                                {
                                    ((IApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC)rowItem).ApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC("AttractionGrowthRate");
                                }
                                else
                                {
                                    ((IApplyToAssignVolumeBinODVolumesAllFolders)rowItem).ApplyToAssignVolumeBinODVolumesAllFolders("GenerationGrowthRate");
                                    ((IApplyToAssignVolumeBinODVolumesAllFolders)rowItem).ApplyToAssignVolumeBinODVolumesAllFolders("AttractionGrowthRate");
                                }
                            }
                            break;
                    }
                    break;

                // These settings share one dialog and differ only in their display text. Their
                // values are never mirrored to another property.
                case "FlowScaleGrowthRateApplyOption":
                case "FurnessMethodPercentageStoppingCondition":
                case "FurnessMethodMaximumStoppingIterations":
                    string para_ForDisplay = "";
                    if (label == "FlowScaleGrowthRateApplyOption")
                    {
                        // The display text describes the row's current apply option. If the value
                        // is not this enum type, or is none of the three listed members,
                        // para_ForDisplay stays empty.
                        currentValue = rowItem.GetType().GetProperty(label).GetValue(rowItem, null);
                        if (currentValue is enumSITripMatrixFlowScaleGrowthRateApplyOption option)
                        {
                            switch (option)
                            {
                                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyOnGeneration:
                                    para_ForDisplay = "Growth Rate Applies to Generation";
                                    break;
                                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyOnAttraction:
                                    para_ForDisplay = "Growth Rate Applies to Attraction";
                                    break;
                                case enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyOnGenerationAndAttraction:
                                    para_ForDisplay = "Growth Rate Applies to Generation and Attraction (Furness Method)";
                                    break;
                            }
                        }
                    }
                    else if (label == "FurnessMethodPercentageStoppingCondition")
                    {
                        // The other two labels take their display text from window resources,
                        // which gives null if the key is not found.
                        para_ForDisplay = TryFindResource("dialogtextZoneGroupStorePercentageStoppingCondition") as string;
                    }
                    else
                    {
                        para_ForDisplay = TryFindResource("dialogtextZoneGroupStoreMaximumNumberIterations") as string;
                    }

                    win = new QuickInputDialog
                    {
                        TargetSetting = 41,
                        AssignVolumeBin = AssignVolumeBin,
                        ParaName_ForDisplay = para_ForDisplay,
                        Message = message2,
                    };
                    win.Owner = this;
                    win.HasOwner = true;
                    win.ShowDialog();

                    // Only TargetOption is used here. CurrentODVolume has no case, so choosing it
                    // changes nothing, and ODGrowthRateOption and TargetMCOption are ignored.
                    switch (win.TargetOption)
                    {
                        case enumSIQuickInputTargetOptions.AllODVolumes:
                            ((IApplyToAssignVolumeBinODVolumes)rowItem).ApplyToAssignVolumeBinODVolumes(label);
                            break;
                        case enumSIQuickInputTargetOptions.AllODVolumesCurrentFolder:
                            ((IApplyToAssignVolumeBinODVolumesCurrentFolder)rowItem).ApplyToAssignVolumeBinODVolumesCurrentFolder(label);
                            break;
                        case enumSIQuickInputTargetOptions.AllODVolumesAllFolders:
                            ((IApplyToAssignVolumeBinODVolumesAllFolders)rowItem).ApplyToAssignVolumeBinODVolumesAllFolders(label);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Forwards the text box's key event to this window's OnKeyDown.
        /// </summary>
        private void dataGridTripMatrixTxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // If the base handler marked Escape as handled, this clears the flag so the event
            // keeps routing to later handlers.
            if (e.Key == Key.Escape)
            {
                e.Handled = false;
            }
        }

        private void comboboxAssignRouteType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change of route type rebuilds the route table; the argument passed is null.
            UpdateAssignRouteTable(null);
        }

        private void commandEditVolumeSet_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only when its parameter is an AssignVolumeSet; a null or
            // other parameter disables it.
            e.CanExecute = e.Parameter is AssignVolumeSet;
        }
    }
}
