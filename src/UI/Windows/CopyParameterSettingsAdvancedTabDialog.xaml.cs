/*
 * Copies platoon and short-lane model settings from a chosen site into this dialog's Site when the
 * user confirms. When SourceProject becomes non-null, the combobox resets to its first entry. On
 * OK, if the selected entry is a Site, its values are assigned field by field onto Site.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class CopyParameterSettingsAdvancedTabDialog : BaseImportSiteDataDialog
    {
        public CopyParameterSettingsAdvancedTabDialog() => InitializeComponent();

        /// <summary>
        /// Runs the base handling first, then preselects the first combobox entry. A null
        /// SourceProject leaves the current selection untouched.
        /// </summary>
        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);
            if (SourceProject == null) return;
            comboboxSites.SelectedIndex = 0;
        }

        /// <summary>
        /// Overwrites the six platoon settings in Site.ModelSetting with the source site's values,
        /// with no validation or merging.
        /// </summary>
        private void CopyPlatoonParameters(Site sourceSite)
        {
            Site.ModelSetting.Platoon_front_factor = sourceSite.ModelSetting.Platoon_front_factor;
            Site.ModelSetting.Platoon_disp_factor_max = sourceSite.ModelSetting.Platoon_disp_factor_max;
            Site.ModelSetting.Platoon_disp_factor_min = sourceSite.ModelSetting.Platoon_disp_factor_min;
            Site.ModelSetting.Platoon_disp_distance_max = sourceSite.ModelSetting.Platoon_disp_distance_max;
            Site.ModelSetting.Platoon_disp_distance_min = sourceSite.ModelSetting.Platoon_disp_distance_min;
            Site.ModelSetting.Platoon_disp_n = sourceSite.ModelSetting.Platoon_disp_n;
        }

        /// <summary>
        /// The short-lane flag lives in ModelSetting while the four downstream short-lane values
        /// live in SiteModelParameter, so both objects of Site are changed.
        /// </summary>
        private void CopyShortLaneParameters(Site sourceSite)
        {
            Site.ModelSetting.Shortlane_upstream_delay_stops_included = sourceSite.ModelSetting.Shortlane_upstream_delay_stops_included;
            Site.SiteModelParameter.Down_SL_Rho_Min = sourceSite.SiteModelParameter.Down_SL_Rho_Min;
            Site.SiteModelParameter.Down_SL_Min_Len = sourceSite.SiteModelParameter.Down_SL_Min_Len;
            Site.SiteModelParameter.Down_SL_Full_Util = sourceSite.SiteModelParameter.Down_SL_Full_Util;
            Site.SiteModelParameter.Down_SL_Mod_Par = sourceSite.SiteModelParameter.Down_SL_Mod_Par;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No selection, or a non-Site item, gives null. In that case nothing is copied, but
            // the dialog still closes with DialogResult true.
            Site sourceSite = comboboxSites.SelectedItem as Site;
            if (sourceSite != null)
            {
                CopyPlatoonParameters(sourceSite);
                CopyShortLaneParameters(sourceSite);
            }
            DialogResult = true;
            Close();
        }
    }
}
