/*
 * Opens a quick-input dialog that copies the value of the control that last had focus to a wider
 * set of sites, and holds the dialog's load, tip and list-filter handlers. The click handler finds
 * the record behind that control and the property path its binding edits. A Movement_class record
 * is then routed through one dialog, and a record bound at "DisplayLTRId_forUI" through another.
 * After a wider copy, the record is stored under the property name in a static indexed member of
 * MasterSiteBasedDialog. Three filters split the movement classes into always-included, includable
 * and user-class lists.
 */
using System.Collections.Generic;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Microsoft.Extensions.Logging;
using System.Collections;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for MovementDefinitionsDialog.xaml
	/// </summary>
	public partial class MovementDefinitionsDialog : MasterSiteBasedDialog
	{
		private void QuickInputButton_Click(object sender, RoutedEventArgs e)
		{
			string ParaName = string.Empty;
			object obj = null;
			Movement_class mc = null;
			string displayParaName = string.Empty;
			string displayMessage = string.Empty;
			QuickInputDialog dlg;

			// With no remembered control there is nothing to copy, so the click does nothing.
			if (PreviousFocusedControl == null)
				return;

			ParaName = "";

			// A control bound to a collection takes its record from the collection view's current
			// item, so the selected row supplies the value. Any other control's DataContext is the
			// record itself.
			if (PreviousFocusedControl.DataContext is IEnumerable)
			{
				obj = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
			}
			else
			{
				obj = PreviousFocusedControl.DataContext;
			}

			if (obj == null)
				return;

			// The property name is the path of the binding on whichever property that control type
			// edits. A control of any type not listed here leaves ParaName empty.
			if (PreviousFocusedControl is CheckBox)
			{
				ParaName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
			}
			else if (PreviousFocusedControl is ValidatedNumericBox)
			{
				ParaName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
			}
			else if (PreviousFocusedControl is ComboBox)
			{
				ParaName = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
			}
			else if (PreviousFocusedControl is TextBox)
			{
				ParaName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
			}
			else if (PreviousFocusedControl is RadioButton)
			{
				ParaName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
			}

			if (obj is Movement_class)
			{
				mc = (Movement_class)obj;

				displayParaName = "";
				displayMessage = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string;

				// Classes 7 to 12 are shown as User Class 1 to 6, and any other class uses its own
				// display name. For example, MC_class 9 gives "User Class 3".
				if (ParaName == "Is_included")
				{
					if (mc.MC_class == 7)
					{
						displayParaName = "User Class 1";
					}
					else if (mc.MC_class == 8)
					{
						displayParaName = "User Class 2";
					}
					else if (mc.MC_class == 9)
					{
						displayParaName = "User Class 3";
					}
					else if (mc.MC_class == 10)
					{
						displayParaName = "User Class 4";
					}
					else if (mc.MC_class == 11)
					{
						displayParaName = "User Class 5";
					}
					else if (mc.MC_class == 12)
					{
						displayParaName = "User Class 6";
					}
					else
					{
						displayParaName = mc.Name_ForDisplay;
					}

					displayMessage = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string;
				}
				else if (ParaName == "Name")
				{
					// Name, ID, model designation and base class can only be copied from a user
					// class. For any other class the handler returns without opening a dialog.
					if (!mc.Is_userclass)
						return;

					displayParaName = "Movement Class Name";
				}
				else if (ParaName == "Display_id")
				{
					if (!mc.Is_userclass)
						return;

					displayParaName = "Movement Class ID";
				}
				else if (ParaName == "Applicable_AFE_model")
				{
					if (!mc.Is_userclass)
						return;

					displayParaName = "User Class Model (LV / HV) Designation";
					// A model value of 1 reads "LV" and any other value reads "HV". Every class
					// not in 7 to 11 reads "User Class 6". For example, MC_class 8 with model 1
					// gives "Apply LV Model Designation and all related Current Model defaults to
					// User Class 2 settings in".
					displayMessage = string.Format("Apply {0} Model Designation and all related Current Model defaults to {1} settings in", mc.Applicable_AFE_model == 1 ? "LV" : "HV", mc.MC_class == 7 ? "User Class 1" : mc.MC_class == 8 ? "User Class 2" : mc.MC_class == 9 ? "User Class 3" : mc.MC_class == 10 ? "User Class 4" : mc.MC_class == 11 ? "User Class 5" : "User Class 6");
				}
				else if (ParaName == "Base_class")
				{
					if (!mc.Is_userclass)
						return;

					displayParaName = "Base Class";
				}

				dlg = new QuickInputDialog()
				{
					Site = this.Site,
					Record = mc,
					TargetSetting = 24,
					ParaName_ForDisplay = displayParaName,
					Message = displayMessage
				};

				// Setting the owner keeps the modal dialog on top of this one.
				dlg.Owner = this;
				// The class's setting goes to the same class of other sites: the all classes
				// choice, and the current site it alone goes with, are not offered.
				dlg.radioAllMCs.Visibility = Visibility.Collapsed;
				dlg.radioCurrentSite.Visibility = Visibility.Collapsed;
				dlg.ShowDialog();

				// Only scopes paired with the current movement class act. Each copies ParaName
				// across that scope and then records the record under ParaName. Any other choice,
				// including closing the dialog, changes nothing.
				if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesCurrentFolder && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					mc.ApplyToAllSitesCurrentFolderCurrentMC(ParaName);
					MasterSiteBasedDialog.list_AllSites[ParaName] = obj;
				}
				else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSites && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					mc.ApplyToAllSitesCurrentMC(ParaName);
					MasterSiteBasedDialog.list_AllSites[ParaName] = obj;
				}
				else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllSelectedNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					mc.ApplyToAllSitesAllSelectedNetworksCurrentMC(ParaName);
					MasterSiteBasedDialog.list_AllSites[ParaName] = obj;
				}
				else if (dlg.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllNetworks && dlg.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					mc.ApplyToAllSitesAllNetworksCurrentMC(ParaName);
					MasterSiteBasedDialog.list_AllSites[ParaName] = obj;
				}
			}
			else if (ParaName == "DisplayLTRId_forUI")
			{
				// This dialog carries no Record, so the copy is done by the record itself through
				// the interface for the chosen scope. The record must implement that interface, or
				// the cast throws.
				QuickInputDialog dlgIDs = new QuickInputDialog()
				{
					Site = this.Site,
					TargetSetting = 28,
					ParaName_ForDisplay = "LTR Movement IDs",
					Message = "Apply defaults to all movements for",
					Note = "All Vehicle Movement IDs will be changed according to the default system."
				};

				dlgIDs.Owner = this;
				dlgIDs.ShowDialog();

				// A copy within the current site is not recorded in list_AllSitesAllLegs; only the
				// three all-sites scopes are.
				if (dlgIDs.TargetOption == enumSIQuickInputTargetOptions.CurrentSiteAllLegs && dlgIDs.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					((IApplyToIntersection)obj).ApplyToIntersection(ParaName);
				}
				else if (dlgIDs.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegs && dlgIDs.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					((IApplyToAllSitesAllLegs)obj).ApplyToAllSitesAllLegs(ParaName);
					MasterSiteBasedDialog.list_AllSitesAllLegs[ParaName] = obj;
				}
				else if (dlgIDs.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllSelectedNetworks && dlgIDs.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					((IApplyToAllNetworkSitesAllLegs)obj).ApplyToAllNetworkSitesAllLegs(ParaName);
					MasterSiteBasedDialog.list_AllSitesAllLegs[ParaName] = obj;
				}
				else if (dlgIDs.TargetOption == enumSIQuickInputTargetOptions.AllSitesAllLegsAllNetworks && dlgIDs.TargetMCOption == enumSIQuickInputTargetMCOptions.CurrentMC)
				{
					((IAllSitesAllLegsAllNetworks)obj).ApplyToAllSitesAllLegsAllNetworks(ParaName);
					MasterSiteBasedDialog.list_AllSitesAllLegs[ParaName] = obj;
				}
			}
		}


		/// <summary>
		/// Focus is placed with the same routine used after an F2 action.
		/// </summary>
		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			//	Set initial focus
			ResetFocusAfterUsingF2();
		}


		private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
		{
			this.dialogtips_bd1.Visibility = Visibility.Visible;
		}

		private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
		{
			// Hidden rather than Collapsed keeps the space of the tips border in the layout, so
			// the rest of the dialog does not shift.
			this.dialogtips_bd1.Visibility = Visibility.Hidden;
		}

		//	Filter functions

		private void cvsMovClasses_AlwaysIncluded_Filter(object sender, FilterEventArgs e)
		{
			// Each filter treats every item as a Movement_class. This one accepts classes whose
			// inclusion cannot be edited.
			Movement_class obj = e.Item as Movement_class;
			e.Accepted = !obj.Is_included_editable;
		}

		private void cvsMovClasses_Includable_Filter(object sender, FilterEventArgs e)
		{
			Movement_class obj = e.Item as Movement_class;
			// Includable classes are editable and not user classes, so this list shares no class
			// with the other two.
			e.Accepted = obj.Is_included_editable && !obj.Is_userclass;
		}

		private void cvsMovClasses_UserClass_Filter(object sender, FilterEventArgs e)
		{
			Movement_class obj = e.Item as Movement_class;
			// This list ignores editability, so a user class whose inclusion cannot be edited
			// appears here and in the always-included list.
			e.Accepted = obj.Is_userclass;
		}
	}
}
