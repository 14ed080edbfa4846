/*
 * Handles the main window's application-level routed commands: close, delete, move up and down,
 * the maps window, project summary and display export. Delete and move commands do no work here;
 * they check which tree view is active and forward Execute or CanExecute to the matching static
 * command on a ribbon tab. Most enablement checks combine the licence flag from CheckLicence with
 * a loaded Project and, for moves, a non-empty selection in the relevant tree. The project summary
 * shows a dialog first and builds a report tab only when the dialog is accepted.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.ExportableDisplay;
using AlroVex.SI.Licensing;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems;
using System;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Empty in this class; because it is protected virtual, a derived window can override it.
        /// </summary>
        protected virtual void CurrentInputReportTabItemPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void SetApplicationSkin()
        {
        }


        //  COMMAND HANDLERS

        // (private so remember to manually add icommands for derived classes.)

        private bool CheckLicence()
        {
            // Reads the licence flag as a dependency property value on the singleton and unboxes
            // it to bool; the licence-gated CanExecute handlers below call this each time commands
            // are requeried.
            return (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        private void commandApplicationClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void commandApplicationDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Forwards to the delete command of the ribbon tab that matches the active tree, with
            // the main window as target. For the volume store tree, the selected ribbon tab
            // chooses between site and assign deletion; if neither tab is selected, or another
            // tree is active, nothing happens.
            switch (ActiveTreeView)
            {
                case enumTreeViews.Network:
                    NetworkSetupRibbonTab.NetworkDeleteCommand.Execute(null, Application.Current.MainWindow);
                    break;

                case enumTreeViews.Site:
                    SiteSetupRibbonTab.SiteDeleteCommand.Execute(null, Application.Current.MainWindow);
                    break;

                case enumTreeViews.VolumeStore:

                    if (ActiveTreeView == enumTreeViews.VolumeStore && SelectedRibbonTab is VolumeStoreSiteRibbonTab)
                    {
                        VolumeStoreSiteRibbonTab.DeleteCommand.Execute(null, Application.Current.MainWindow);
                    }
                    else if (ActiveTreeView == enumTreeViews.VolumeStore && SelectedRibbonTab is VolumeStoreAssignRibbonTab)
                    {
                        VolumeStoreAssignRibbonTab.DeleteCommand.Execute(null, Application.Current.MainWindow);
                    }

                    break;
            }
        }

        private void commandApplicationDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the Execute dispatch, so the command is enabled exactly when the forwarded
            // command reports it can run; in unmatched cases e.CanExecute is left as it was.
            switch (ActiveTreeView)
            {
                case enumTreeViews.Network:
                    e.CanExecute = NetworkSetupRibbonTab.NetworkDeleteCommand.CanExecute(null, Application.Current.MainWindow);
                    break;

                case enumTreeViews.Site:
                    e.CanExecute = SiteSetupRibbonTab.SiteDeleteCommand.CanExecute(null, Application.Current.MainWindow);
                    break;

                case enumTreeViews.VolumeStore:

                    if (ActiveTreeView == enumTreeViews.VolumeStore && SelectedRibbonTab is VolumeStoreSiteRibbonTab)
                    {
                        e.CanExecute = VolumeStoreSiteRibbonTab.DeleteCommand.CanExecute(null, Application.Current.MainWindow);
                    }
                    else if (ActiveTreeView == enumTreeViews.VolumeStore && SelectedRibbonTab is VolumeStoreAssignRibbonTab)
                    {
                        e.CanExecute = VolumeStoreAssignRibbonTab.DeleteCommand.CanExecute(null, Application.Current.MainWindow);
                    }
                    break;
            }
        }

        public MimeviaMapsWindow MimeviaMapsWindow
        {
            get
            {
                // Created on first access with this window passed in, then reused; setting null
                // through the setter makes the next get build a new one.
                if (_MimeviaMapsWindow == null)
                {
                    _MimeviaMapsWindow = new MimeviaMapsWindow(this);
                }

                return _MimeviaMapsWindow;
            }
            set
            {
                _MimeviaMapsWindow = value;
            }
        }


        private void commandApplicationMIMEVIAMaps_Popout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void commandApplicationMIMEVIAMaps_Popout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void commandApplicationMIMEVIAMaps_Show_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A minimized window is first restored to Normal so that Show and Activate bring it
            // into view; normal and maximized states are kept.
            switch (MimeviaMapsWindow.WindowState)
            {
                case WindowState.Minimized:
                    MimeviaMapsWindow.WindowState = WindowState.Normal;
                    break;
            }

            MimeviaMapsWindow.Show();
            MimeviaMapsWindow.Activate();
        }

        private void commandApplicationMIMEVIAMaps_Show_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        private void commandApplicationManageTemplates_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            throw new NotImplementedException("User Templates are not supported.");
        }

        private void commandApplicationManageTemplates_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence();
        }


        private void commandApplicationProjectSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The && chain short-circuits, so Project is checked for null before HasSites is read;
            // with no project open the command is simply disabled.
            e.CanExecute =
                CheckLicence() &&
                Project != null &&
                Project.HasSites;
        }

        private void commandApplicationProjectSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            ProjectSummaryDialog dialog = new ProjectSummaryDialog
            {
                Owner = this,
                Project = Project
            };

            // ShowDialog blocks until the dialog closes; a cancelled dialog leaves DialogResult
            // false or null, and then no tab is created or changed.
            dialog.ShowDialog();
            
            if (dialog.DialogResult != true)
            {
                return;
            }

            // The input type comes from saved user options rather than from the dialog, and
            // ShowOrCreate receives it together with the project.
            int ModellingInputType = UserSettingsManager.Options_ProjectSummary.Summary_Input_Type;

            var tabitem = TabItemsManager.ShowOrCreate<ProjectSummaryTabItem>(
                Project, ModellingInputType);

            // The dialog's selections and the include flags from user options are all assigned
            // before CreateReport is called, so the report is created after every one of these
            // properties is set.
            tabitem.Sites = dialog.SelectedSites;
            tabitem.Networks = dialog.SelectedNetworks;
            tabitem.Routes = dialog.SelectedRoutes;
            tabitem.NetworkSites = dialog.SelectedNetworkSites;

            tabitem.IncludeHourlyValues = UserSettingsManager.Options_ProjectSummary.Include_Hourly_Values;
            tabitem.IncludeAnnualValues = UserSettingsManager.Options_ProjectSummary.Include_Annual_Values;
            tabitem.IncludeAnnualCategoryTotals = UserSettingsManager.Options_ProjectSummary.Include_Annual_Category_Values;

            tabitem.CreateReport();
        }



        private void commandApplicationObjectMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Forwards to the network or site move-up command for the active tree; other trees do
            // nothing. This handler passes this window as the target, while delete and move down
            // pass Application.Current.MainWindow.
            switch (this.ActiveTreeView)
            {
                case enumTreeViews.Network:
                    NetworkSetupRibbonTab.NetworkMoveUpCommand.Execute(null, this);
                    break;

                case enumTreeViews.Site:
                    SiteSetupRibbonTab.ProjectMoveSiteUpCommand.Execute(null, this);
                    break;
            }
        }

        private void commandApplicationObjectMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (this.ActiveTreeView)
            {
                case enumTreeViews.Network:
                    // Enabled only when licensed, a project is loaded and the network tree has at
                    // least one selected item; the ribbon command's own CanExecute is not
                    // consulted.
                    e.CanExecute = CheckLicence() && Project != null && networkProjectPane.treeviewNetworkList.SelectedItems.Count > 0;
                    break;

                case enumTreeViews.Site:
                    e.CanExecute = CheckLicence() && Project != null && siteProjectPane.treeviewSiteList.SelectedItems.Count > 0;
                    break;
            }
        }

        private void commandApplicationObjectMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (this.ActiveTreeView)
            {
                case enumTreeViews.Network:
                    NetworkSetupRibbonTab.NetworkMoveDownCommand.Execute(null, Application.Current.MainWindow);
                    break;

                case enumTreeViews.Site:
                    SiteSetupRibbonTab.ProjectMoveSiteDownCommand.Execute(null, Application.Current.MainWindow);
                    break;
            }
        }

        private void commandApplicationObjectMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (this.ActiveTreeView)
            {
                case enumTreeViews.Network:
                    // Same rule as move up: licence, a loaded project and a non-empty selection in
                    // the active tree's list.
                    e.CanExecute = CheckLicence() && Project != null && networkProjectPane.treeviewNetworkList.SelectedItems.Count > 0;
                    break;

                case enumTreeViews.Site:
                    e.CanExecute = CheckLicence() && Project != null && siteProjectPane.treeviewSiteList.SelectedItems.Count > 0;
                    break;
            }
            
        }



        private void commandExportDisplaysCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The display to export arrives as the command parameter; any parameter that does not
            // implement IExportableDisplay, null included, is ignored without error.
            if (e.Parameter is IExportableDisplay exportableDisplay)
            {
                exportableDisplay.ExportDisplay();
            }
        }

        private void commandExportDisplaysCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; whether anything is exported depends on the parameter at execute
            // time.
            e.CanExecute = true;
        }
    }

 


}
