/*
 * Supplies the dialog's site scenario commands, its two selection dependency properties and small
 * helpers that refresh the slide panels. Each selection property forwards its change to an
 * instance handler on this dialog. The refresh helpers only call Refresh on the named panel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VolumesDialog.xaml
    /// </summary>
    public partial class VolumesDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Static routed commands let XAML command bindings and input gestures refer to them by
        /// owner type; each carries display text and a command name.
        /// </summary>
        public static RoutedUICommand NewSiteScenarioCommand = new RoutedUICommand("Create New Site Scenario", "NewSiteScenario", typeof(VolumesDialog));
        public static RoutedUICommand DeleteSiteScenarioCommand = new RoutedUICommand("Delete Site Scenario", "DeleteSiteScenario", typeof(VolumesDialog));
        public static RoutedUICommand CloneSiteScenarioCommand = new RoutedUICommand("Clone Site Scenario", "CloneSiteScenario", typeof(VolumesDialog));
        public static RoutedUICommand MoveUpSiteScenarioCommand = new RoutedUICommand("Move Up Site Scenario", "MoveUpSiteScenario", typeof(VolumesDialog));
        public static RoutedUICommand MoveDownSiteScenarioCommand = new RoutedUICommand("Move Down Site Scenario", "MoveDownSiteScenario", typeof(VolumesDialog));
        public static RoutedUICommand ModifyDataSourceCommand = new RoutedUICommand("Modify Data Source", "ModifyDataSource", typeof(VolumesDialog));

        /// <summary>
        /// The change callback casts the sender back to VolumesDialog, since only instances of the
        /// owning type hold this property, and passes the old and new values on.
        /// </summary>
        public static DependencyProperty SelectedSiteScenarioProperty = DependencyProperty.Register("SelectedSiteScenario", typeof(SiteScenario), typeof(VolumesDialog), new PropertyMetadata((s, e) => ((VolumesDialog)s).SelectedSiteScenarioChanged(e)));
        /// <summary>
        /// Works like the scenario property above, but for the selected volume bin.
        /// </summary>
        public static DependencyProperty SelectedSiteScenarioVolumeBinProperty = DependencyProperty.Register("SelectedSiteScenarioVolumeBin", typeof(SiteScenarioVolumeBin), typeof(VolumesDialog), new PropertyMetadata((s, e) => ((VolumesDialog)s).SelectedSiteScenarioVolumeBinChanged(e)));

        private void RefreshVolumesPanel()
        {
            volumesSlidePanel.Refresh();
        }

        private void RefreshMovementIDsPanel()
        {
            volumesSlidePanel.Refresh();
        }

        private void RefreshLinkedScenariosPanel()
        {
            linkedScenariosSlidePanel.Refresh();
        }

        /// <summary>
        /// A null odmc throws here, since Movement_class is read without a check.
        /// </summary>
        private bool IsCurrentMC(Movement_vehicle_od_mc odmc)
        {
            return odmc.Movement_class == Site.CurrentMC;
        }
    }
}
