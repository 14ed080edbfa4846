using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Defines the window that assigns the options applied to this site.
    /// </summary>
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        //This implementation responds to the User clicking the 
        //'Get data from...' button at the bottom of the User Interface
        //by opening either a 'Copy Intersection Data' or 
        //'Copy Location Data' dialogue, as appropriate
        private void buttonImportData_Click(object sender, RoutedEventArgs e)
        {
            //Open an appropriate dialog for the selected tab
            BaseImportSiteDataDialog dialog = null;
            // A tab is assumed to be selected. With no selection the cast yields null and reading
            // Name throws.
            string tab = ((TabItem)tabControl.SelectedItem).Name;

            // One tab is matched by its control's Name, the other by a literal name. Any other tab
            // leaves dialog null, so the button does nothing.
            if (tab == tabitemIntersection.Name) dialog = new CopyIntersectionDataIntersectionTabDialog { LegsSite = SiteInternal };
            else if (tab == "tabitemLocationData") dialog = new CopyIntersectionDataLocationTabDialog();

            //If no dialog applies to the selected tab, return
            if (dialog == null) return;

            //Show the dialog and retain result
            dialog.Owner = this;
            // Site is set before ShowDialog because the copy dialog works on this dialog's site.
            dialog.Site = Site;
            // This blocks until the copy dialog closes. Owner keeps it over this window.
            dialog.ShowDialog();

            // DialogResult is a nullable bool. Both null, from closing the window, and false count
            // as cancel below.
            var dialogResult = dialog.DialogResult;

            //If result canceled, return
            if (dialogResult != true) return;

            // OK takes the name from its box and the legs from the working copy, which the copy filled.
            textboxSiteName.Text = Site.Name;
            CreateLayoutSite();

            //Update values for the existing movements
            foreach (var leg in Site.SortedLegs)
                foreach (var movement in leg.SortedExistingMovVehODs)
                    movement.NotifyVolumeDialogDataChanged();

            //Indicate that the dialog contents have changed
            SetValue(DialogEditedProperty, true);
        }
    }
}
