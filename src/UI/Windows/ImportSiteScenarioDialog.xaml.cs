/*
 * Copies site scenarios picked in a tree view into the dialog's target Site. The Site dependency
 * property is the shared state: setting it refreshes the tree, and the OK command reads it while
 * cloning. The OK command works out which scenarios to copy from the tree selection. It then
 * clones each one, gives it a unique ID among the target's existing scenario IDs, and assigns the
 * clone to Site. Cancel closes with a false result.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    public partial class ImportSiteScenarioDialog : GeneralPurposeModelDialog
    {

        #region Constructor

        public ImportSiteScenarioDialog()
        {
            InitializeComponent();
        }

        #endregion
        #region Dependency properties

        public static readonly RoutedUICommand SelectSiteScenarioCommand = new RoutedUICommand("Select Volume Bin To Link", "SelectSiteScenario", typeof(ImportSiteScenarioDialog));

        /// <summary>
        /// The change callback passes every Site change on to the instance's SitePropertyChanged
        /// method.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(ImportSiteScenarioDialog),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
            {
                ((ImportSiteScenarioDialog)s).SitePropertyChanged(e);
            }));

        public Site Site
        {
            get => (Site)GetValue(SiteProperty);
            set => SetValue(SiteProperty, value);
        }

        public static DependencyProperty SouceScenariosProperty = DependencyProperty.Register("SouceScenarios", typeof(IEnumerable<SiteScenario>), typeof(ImportSiteScenarioDialog),
            new PropertyMetadata(null));

        public IEnumerable<SiteScenario> SouceScenarios
        {
            get => (IEnumerable<SiteScenario>)GetValue(SouceScenariosProperty);
            set => SetValue(SouceScenariosProperty, value);
        }

        #endregion

        #region Event listeners

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The tree is refreshed only when both Site and its Project are set, so a null Site
            // leaves the tree as it was.
            if (Site != null && Site.Project != null)
            {
                treeviewSiteScenarioList.Refresh();
            }
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Selected scenarios take priority. Selected sites are used only when no scenario is
            // selected, and selected folders only when neither scenarios nor sites are selected.
            var children = treeviewSiteScenarioList.SelectedItems.OfType<SiteScenario>();
            var siteLevel = treeviewSiteScenarioList.SelectedItems.OfType<Site>();
            var folderLevel = treeviewSiteScenarioList.SelectedItems.OfType<SiteFolder>();

            if (children.IsNullOrEmpty())
            {
                if (!siteLevel.IsNullOrEmpty())
                {
                    children = siteLevel.SelectMany(s => s.SortedCustomSiteScenarios);
                }
                else if (!folderLevel.IsNullOrEmpty())
                {
                    // The target Site is left out of each folder's sites, so a folder that
                    // contains it adds none of its scenarios.
                    children = folderLevel.SelectMany(sf =>  sf.SortedSites.Except(new List<Site> { Site }))
                                          .SelectMany(s => s.SortedCustomSiteScenarios);
                }
                else
                {
                    // When the selection holds no scenario, site or folder, the dialog closes with
                    // a false result and nothing is cloned.
                    DialogResult = false;
                    Close();
                    return;
                }
            }

            foreach (var scenario in children)
            {
                SiteScenario newScenario = scenario.Clone();
                // Position comes from Site.Scenarios.Count as it stands before this clone's Site
                // is assigned.
                newScenario.Position = Site.Scenarios.Count;
                newScenario.Analyse = false;

                // With the Letter option the ID gets a letter suffix and with Number a numbered
                // one, both checked against the target's current scenario IDs. Any other option
                // keeps the cloned ID unchanged.
                var suffixOption = (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option;
                if (suffixOption == enumSIIDSuffixOptions.Letter)
                {
                    newScenario.ID = Project.GetClonedUniqueNameWithLetterSuffix(newScenario.ID,
                        Site.SortedSiteScenarios.Select(z => z.ID),
                        UserSettingsManager.UserOptions.ID_separator_option);
                }
                else if (suffixOption == enumSIIDSuffixOptions.Number)
                {
                    newScenario.ID = Project.GetClonedUniqueName(newScenario.ID,
                        Site.SortedSiteScenarios.Select(z => z.ID),
                        UserSettingsManager.UserOptions.ID_separator_option);
                }

                // Site is assigned only after the ID is made unique, so the clone's own ID is not
                // among the IDs checked above.
                newScenario.Site = Site;
            }

            DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void commandSelectSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is set only when the focused item is a SiteScenario, so in every other
            // case it keeps its default.
            if (treeviewSiteScenarioList.SelectedItem is SiteScenario)
            {
                e.CanExecute = true;
            }
        }

        #endregion
    }
}
