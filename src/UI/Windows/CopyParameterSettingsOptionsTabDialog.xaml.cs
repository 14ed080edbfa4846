/*
 * Copies the option settings of a chosen source site onto the dialog's Site: Los method and
 * targets, performance measure, percentile queue option and value, hours per year, short-lane
 * storage ratio inclusion and calibration note. Setting a source project preselects the first site
 * in the combo box. OK copies from whatever is selected and then closes with a true dialog result.
 */
using System.Windows;
using System.Windows.Input;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyParameterSettingsOptionsTabDialog.xaml
    /// </summary>
    public partial class CopyParameterSettingsOptionsTabDialog : BaseImportSiteDataDialog
    {
        public CopyParameterSettingsOptionsTabDialog()
        {
            InitializeComponent();
        }

        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            if (SourceProject != null)
            {
                comboboxSites.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Values are assigned one by one into Site.ModelSetting, so only these nine settings
        /// change and the rest of the target's ModelSetting is kept.
        /// </summary>
        private void CopyOptions(Site sourceSite)
        {
            Site.ModelSetting.Los_method = sourceSite.ModelSetting.Los_method;
            Site.ModelSetting.Los_target = sourceSite.ModelSetting.Los_target;
            Site.ModelSetting.Ped_los_target = sourceSite.ModelSetting.Ped_los_target;
            Site.ModelSetting.Performance_measure = sourceSite.ModelSetting.Performance_measure;
            Site.ModelSetting.Percentile_queue_option = sourceSite.ModelSetting.Percentile_queue_option;
            Site.ModelSetting.Percentile_queue = sourceSite.ModelSetting.Percentile_queue;
            Site.ModelSetting.Hours_per_year = sourceSite.ModelSetting.Hours_per_year;
            Site.ModelSetting.Shortlane_queue_storage_ratio_incl = sourceSite.ModelSetting.Shortlane_queue_storage_ratio_incl;
            Site.ModelSetting.Calibration_note = sourceSite.ModelSetting.Calibration_note;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site otherSite = comboboxSites.SelectedItem as Site;
            // Because of the break, this loop body runs at most once, like an if; a null selection
            // skips the copy.
            while (otherSite != null)
            {
                CopyOptions(otherSite);
                break;
            }

            // A true result is returned even if no site was selected and nothing changed.
            DialogResult = true;
            Close();
        }
    }
}
