/*
 * Copies intersection data from a site chosen out of a source project into the open site. When the
 * source project is set, the site list preselects its first entry. OK then copies the name,
 * category, title, map coordinates and description into Site, and per-leg geometry and approach
 * values into the legs of LegsSite, matching legs by orientation. OK closes the dialog with a true
 * result whether or not a source site was selected.
 */
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyIntersectionDataIntersectionTabDialog.xaml
    /// </summary>
    public partial class CopyIntersectionDataIntersectionTabDialog : BaseImportSiteDataDialog
    {
        public CopyIntersectionDataIntersectionTabDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The site whose legs take the copied leg data: the Intersection dialog's working copy of
        /// the site, whose legs its OK applies to the site (with the lanes of a changed geometry).
        /// </summary>
        public Site LegsSite { get; set; }

        /// <summary>
        /// The base handler runs first, then index 0 is preselected, so OK copies from the source
        /// project's first site unless the user picks another.
        /// </summary>
        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            if (SourceProject != null)
            {
                comboboxSites.SelectedIndex = 0;
            }
        }

        private void CopySiteData(Site sourceSite)
        {
            Site.Name = sourceSite.Name;
            Site.Category = sourceSite.Category;
            Site.Title = sourceSite.Title;
        }

        private void CopyLocationData(Site sourceSite)
        {
            // The location's values: each site owns its location record.
            Site.MapCoordinate.Longitude = sourceSite.MapCoordinate.Longitude;
            Site.MapCoordinate.Latitude = sourceSite.MapCoordinate.Latitude;
            Site.MapCoordinate.CoordinateInputData = sourceSite.MapCoordinate.CoordinateInputData;
        }

        /// <summary>
        /// Only legs of LegsSite whose orientation also appears among the source site's existing
        /// legs are changed. For example, a source with only north and south legs leaves an east
        /// leg untouched. If the source has several legs with the same orientation, the first in
        /// sorted order is used. LegsSite must be set before OK with a selected site, because it is
        /// enumerated here.
        /// </summary>
        private void CopyApproachGeometry(Site sourceSite)
        {
            foreach (Leg leg in LegsSite.SortedExistingLegs)
            {
                Leg sourceLeg = sourceSite.SortedExistingLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                if (sourceLeg == null)
                {
                    continue;
                }

                leg.Name = sourceLeg.Name;
                leg.LegGeometry = sourceLeg.LegGeometry;
                leg.Approach_distance = sourceLeg.Approach_distance;
                leg.Exit_distance_user = sourceLeg.Exit_distance_user;
                leg.Exit_distance = sourceLeg.Exit_distance;
            }
        }

        /// <summary>
        /// This uses the same orientation matching as CopyApproachGeometry, but copies the bunching
        /// and area type values instead.
        /// </summary>
        private void CopyApproachData(Site sourceSite)
        {
            foreach (Leg leg in LegsSite.SortedExistingLegs)
            {
                Leg sourceLeg = sourceSite.SortedExistingLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                if (sourceLeg == null)
                {
                    continue;
                }

                leg.Extra_bunching = sourceLeg.Extra_bunching;
                leg.Extra_bunching_nw_user = sourceLeg.Extra_bunching_nw_user;
                leg.Extra_bunching_nw = sourceLeg.Extra_bunching_nw;
                leg.Area_type_factor = sourceLeg.Area_type_factor;
            }
        }

        private void CopySiteInformation(Site sourceSite)
        {
            Site.Description = sourceSite.Description;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Site sourceSite = comboboxSites.SelectedItem as Site;
                     
            // With no site selected nothing is copied, yet the dialog still sets a true result
            // below.
            if (sourceSite != null)
            {
                CopySiteData(sourceSite);
                CopyLocationData(sourceSite);
                CopyApproachGeometry(sourceSite);
                CopyApproachData(sourceSite);
                CopySiteInformation(sourceSite);
            }

            DialogResult = true;
            Close();
        }
    }
}
