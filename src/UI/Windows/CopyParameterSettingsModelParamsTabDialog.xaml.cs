/*
 * Copies model parameter settings from the site chosen in comboboxSites onto the dialog's Site
 * when OK runs. Setting a source project selects the first listed site, so OK has a source even if
 * the user picks nothing. On OK, four copy steps run in turn: PCU values per movement class,
 * blockage probability, delay and queue flags, and midblock detection zone length. Each step
 * writes straight into the objects Site already holds. The dialog then closes with a true result
 * whether or not a site was selected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyParameterSettingsModelParamsTabDialog.xaml
    /// </summary>
    public partial class CopyParameterSettingsModelParamsTabDialog : BaseImportSiteDataDialog
    {
        public CopyParameterSettingsModelParamsTabDialog()
        {
            InitializeComponent();
        }

        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            if (SourceProject != null)
            {
                // Index 0 is set only once a project exists, so OK copies from the first site
                // unless the user chooses another.
                comboboxSites.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copy only PCU from the selected source site to the target site
        /// </summary>
        /// <param name="sourceSite"></param>
        private void CopyPCUs(Site sourceSite)
        {
            // Classes are matched by MC_class. A target class with no counterpart in the source
            // keeps its own Pc_equivalent, and source classes absent from the target are ignored.
            // If the source holds two classes with the same MC_class, the first one wins.
            foreach (Movement_class movClass in Site.IncludedMovementClasses)
            {
                Movement_class otherMovClass = sourceSite.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == movClass.MC_class);
                if (otherMovClass != null)
                {
                    movClass.Pc_equivalent = otherMovClass.Pc_equivalent;
                }
            }
        }

        /// <summary>
        /// Copy data relating to queue blockage from the selected source site to the target site
        /// </summary>
        /// <param name="sourceSite"></param>
        private void CopyQueueBlockage(Site sourceSite)
        {
            Site.SiteModelParameter.Min_prob_blockage = sourceSite.SiteModelParameter.Min_prob_blockage;
        }

        /// <summary>
        /// Copy data relating to delay and queue from the selected source site to the target site
        /// </summary>
        /// <param name="sourceSite"></param>
        private void CopyDelayAndQueue(Site sourceSite)
        {
            // Only these three flags are copied here; Min_prob_blockage is handled separately by
            // CopyQueueBlockage.
            Site.SiteModelParameter.Is_geometric_delay_excluded = sourceSite.SiteModelParameter.Is_geometric_delay_excluded;
            Site.SiteModelParameter.Is_hcm_delay_formula_applied = sourceSite.SiteModelParameter.Is_hcm_delay_formula_applied;
            Site.SiteModelParameter.Is_hcm_queue_formula_applied = sourceSite.SiteModelParameter.Is_hcm_queue_formula_applied;
        }

        /// <summary>
        /// Copy data relating to midblock detection from the selected source site to the target site
        /// </summary>
        /// <param name="sourceSite"></param>
        private void CopyMidblockDetectionData(Site sourceSite)
        {
            Site.ModelSetting.Midblock_eff_det_zone_len = sourceSite.ModelSetting.Midblock_eff_det_zone_len;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site otherSite = comboboxSites.SelectedItem as Site;
            // The break makes this loop run at most once, so it acts as a null check: with no
            // selected site nothing is copied.
            while (otherSite != null)
            {
                CopyPCUs(otherSite);
                CopyQueueBlockage(otherSite);
                CopyDelayAndQueue(otherSite);
                CopyMidblockDetectionData(otherSite);
                break;
            }

            // The result is true even when nothing was copied.
            DialogResult = true;
            Close();
        }
    }
}
