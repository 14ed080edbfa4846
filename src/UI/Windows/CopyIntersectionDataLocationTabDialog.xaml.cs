/*
 * Copies only the coordinate input data of a site chosen from a source project into the open
 * site's map coordinate, leaving longitude, latitude and all other site fields as they are.
 * Setting the source project preselects its first site. OK copies from the selected site, if any,
 * then closes with a true result.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyIntersectionDataLocationTabDialog.xaml
    /// </summary>
    public partial class CopyIntersectionDataLocationTabDialog : BaseImportSiteDataDialog
    {
        public CopyIntersectionDataLocationTabDialog()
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

        private void CopyLocationData(Site sourceSite)
        {
            Site.MapCoordinate.CoordinateInputData = sourceSite.MapCoordinate.CoordinateInputData;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site sourceSite = comboboxSites.SelectedItem as Site;

            // No selection skips the copy but still returns true.
            if (sourceSite != null)
            {
                CopyLocationData(sourceSite);
            }

            DialogResult = true;
            this.Close();

        }
    }
}
