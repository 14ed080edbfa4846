using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignSetupRibbonTab.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        private void commandFixedPathsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only report 410 entries the user has ticked are kept, and class 0 is left out. The
            // query is deferred, so it is read when the tab opens, not here.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 410 && mc.IsSelected && mc.MC_class != 0)
                .Select(mc => mc.MC_class);

            // A null event args and a null parameter both open the default fixed paths report with
            // no scheme.
            if (e == null)
            {
                var standardReportOption = 7;
                TabItemsManager.OpenReports(() =>
                {
                    OpenFixedPathsReports(standardReportOption, null, selectedMovementClasses);
                });
            }
            else if (e.Parameter == null)
            {
                var standardReportOption = 7;
                TabItemsManager.OpenReports(() =>
                {
                    OpenFixedPathsReports(standardReportOption, null, selectedMovementClasses);
                });
            }
            else if (e.Parameter.Equals("-1"))
            {
                // A parameter of "-1" means the command came from inside a report viewer, so the
                // scheme is taken from the report tab that holds it. Without a viewer, tab or
                // scheme, nothing opens.
                var standardReportViewer = e.Source as FlowDocumentScrollViewerEnhanced;
                var standardReportOption = 7;
                if (standardReportViewer == null)
                {
                    return;
                }

                var standardReportTab = standardReportViewer.FindAncestor<StandardReportTabItem>();
                AssignScheme selectedAssignScheme = null;
                if (standardReportTab != null)
                {
                    selectedAssignScheme = standardReportTab.AssignScheme;
                }

                if (selectedAssignScheme == null)
                {
                    return;
                }

                TabItemsManager.OpenReports(() =>
                {
                    OpenFixedPathsReports(standardReportOption, selectedAssignScheme, selectedMovementClasses);
                });
            }
            else if (e.Parameter is AssignScheme assignScheme)
            {
                TabItemsManager.OpenReports(() =>
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 410, assignScheme, Project, 0, -3, null);
                });
            }
        }

        /// <summary>
        /// Opens the fixed paths report (410) of the given scheme, or with no scheme of each
        /// selected assign network's scheme, for the chosen movement classes.
        /// </summary>
        private void OpenFixedPathsReports(int standardReportOption, AssignScheme assignScheme, IEnumerable<int> selectedMovementClasses)
        {
            var schemes = assignScheme != null
                ? new[] { assignScheme }
                : MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null).Select(n => n.AssignScheme);

            foreach (var scheme in schemes)
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 410, scheme, Project, selectedMovementClasses);
        }

        /// <summary>
        /// Returns null when no network is selected. The new name is the prefix plus one more than
        /// the highest number found after the prefix, so names "Prefix2" and "Prefix7" give
        /// "Prefix8". Suffixes that fail to parse count as 0, so with no numbered names the result
        /// is "Prefix1".
        /// </summary>
        private AssignScheme CreateNewAssignScheme()
        {
            var currentNetwork = Project.CurrentSelectedNetworksExcludeFolders.FirstOrDefault();
            if (currentNetwork == null)
            {
                return null;
            }

            var namePrefix = SIResourceManager.GetStringResource("stringNewAssignSchemeNamePrefix");
            var number = 0;
            var excitingNamesNumbers = currentNetwork.AssignSchemeFolders.SelectMany(o => o.AssignSchemes).Where(s => s.Name.StartsWith(namePrefix)).Select(s => s.Name.Substring(namePrefix.Length));
            foreach (var item in excitingNamesNumbers)
            {
                var parsed = 0;
                int.TryParse(item, out parsed);
                number = Math.Max(parsed, number);
            }

            var newName = namePrefix + (number + 1);
            // The ID is made unique against the IDs of every scheme in every folder of the
            // network.
            var newId = Project.GetNewUniqueName("", currentNetwork.AssignSchemeFolders.SelectMany(o => o.AssignSchemes).Select(s => s.ID));

            var newAssignScheme = new AssignScheme(newName, newId, "New Scheme");
            return newAssignScheme;
        }

        private void commandAssignSchemeNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Network selectedNetwork = null;
            // Only networks whose DriveOnLeft matches the current model are offered to the wizard.
            var modelNetwork = SIResourceManager.GetModel(Classes.UserSettingsManager.UserOptions.Model_signature).ModelNetwork;
            AddAssignWizardDialog window = new AddAssignWizardDialog(Project);

            if (e != null)
            {
                if (e.Parameter == null)
                {
                    selectedNetwork = GetSelectedNetworksForInput(true, null).FirstOrDefault(n => n.DriveOnLeft == modelNetwork.DriveOnLeft);
                }
                else
                {
                    // A network passed as the parameter is used only if it is a basic network
                    // and matches the model's driving side. Otherwise the first matching network
                    // in the project is used.
                    var parameterNetwork = e.Parameter as Network;
                    if (parameterNetwork != null
                        && parameterNetwork.NetworkType == enumSINetworkTypes.NETWORKTYPE_ASSIGN
                        && parameterNetwork.DriveOnLeft == modelNetwork.DriveOnLeft)
                    {
                        selectedNetwork = parameterNetwork;
                    }
                }
            }

            ((AddAssignWizardViewModel)window.DataContext).SelectedNetwork = 
                selectedNetwork ?? Project.AllNetworks.FirstOrDefault(n => n.NetworkType == enumSINetworkTypes.NETWORKTYPE_ASSIGN && n.DriveOnLeft == modelNetwork.DriveOnLeft);

            var zoneGroupsBefore = Project.AssignVolumeBinFolders.SelectMany(f => f.VolumeBins).ToList();
            window.Owner = MainWindow;
            window.ShowDialog();
            // Only an accepted wizard goes on to the created message; cancel or close returns
            // here. The wizard's copy of the network is put in a folder only on Finish; on cancel
            // the wizard unlinks its scheme from the zone group as it closes and the zone groups
            // it made are deleted here, so neither the copy nor they are kept.
            var dialogResult = window.DialogResult;
            if (dialogResult != true)
            {
                foreach (AssignVolumeBinFolder binFolder in Project.AssignVolumeBinFolders.ToList())
                {
                    List<AssignVolumeBin> wizardZoneGroups = binFolder.VolumeBins.Except(zoneGroupsBefore).ToList();
                    if (wizardZoneGroups.Any())
                        binFolder.DeleteVolumeBins(wizardZoneGroups);
                }
                return;
            }

            dialogResult = window.DialogResult;
            if (dialogResult != true)
            {
                return;
            }

            // The message is shown only when the wizard made a volume bin and the user has not
            // turned the message off.
            var newItem = window.NewVolumeBin;
            if (newItem != null)
            {
                if(Classes.UserSettingsManager.UserOptions.Show_new_assign_volume_bin_created_message)
                {
                    DoNotShowAgainMsgDialog dialog = new DoNotShowAgainMsgDialog(string.Format(Application.Current.TryFindResource("dialogtextNewAssignVolumeBinCreated") as string, newItem.Name));
                    dialog.Owner = MainWindow;
                    dialog.ShowCancelButton = false;
                    dialog.ShowApplyButton = false;
                    dialog.ShowOKButton = true;
                    dialog.ShowYesButton = false;
                    dialog.ShowNoButton = false;
                    dialog.Title = TryFindResource("dialogtextNewAssignVolumeBinCreatedHeader") as string;
                    dialog.iconConfirm.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                    dialog.ShowDialog();
                    // The user's choice in the dialog decides whether the message is shown next
                    // time.
                    Classes.UserSettingsManager.UserOptions.Show_new_assign_volume_bin_created_message = dialog.ShowConfirmationMsg;
                }
            }
        }

        /// <summary>
        /// Whether the model chosen in the user options is one of the models held, so that the
        /// wizard can read its network settings.
        /// </summary>
        private bool HasValidModel()
        {
            return SIResourceManager.GetModel(Classes.UserSettingsManager.UserOptions.Model_signature) != null;
        }

        private void commandAssignSchemeNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only with a valid model and at least one basic network whose
            // input data is compatible (the wizard makes an assign network from a copy of it).
            e.CanExecute = HasValidModel()
                && Project != null
                && Project.AllNetworks.Any(n =>
                    n.NetworkType == enumSINetworkTypes.NETWORKTYPE_ASSIGN
                    && n.IsInputDataCompatible
                );
        }
    }
}
