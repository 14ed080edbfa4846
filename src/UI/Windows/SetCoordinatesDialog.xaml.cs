/*
 * Keeps a selectable list of site leg parts in step with the dialog's Site and writes coordinates
 * typed into text fields back to the site or to the selected leg. When the Site changes, the
 * dialog moves its GeometryChanged and ChangesRejected subscriptions to the new site and calls
 * RefreshLegGeometry. That method rebuilds SplitSiteLegs with an approach entry and an exit entry
 * per leg plus one whole-site entry, then restores or replaces the selection and refreshes
 * selectorLeg. Each LostKeyboardFocus handler parses the stored input text and assigns longitude
 * and latitude only when parsing succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SetCoordinatesDialog.xaml
    /// </summary>
    public partial class SetCoordinatesDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Holds the <see cref="SplitSiteLegs"/> process.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SplitSiteLegsProperty = System.Windows.DependencyProperty.Register("SplitSiteLegs",
            typeof(System.Collections.Generic.IEnumerable<SplitSiteLeg>), typeof(SetCoordinatesDialog), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Holds the <see cref="SelectedSplitSiteLeg"/> process.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SelectedSplitSiteLegProperty = System.Windows.DependencyProperty.Register("SelectedSplitSiteLeg",
            typeof(SplitSiteLeg), typeof(SetCoordinatesDialog), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of <see cref="SetCoordinatesDialog"/>
        /// </summary>
        public SetCoordinatesDialog()
        {
            // Builds the controls declared in XAML, including selectorLeg, which
            // RefreshLegGeometry calls after every rebuild.
            InitializeComponent();
        }

        /// <summary>
        /// Called when the <see cref="MasterSiteBasedDialog.Site"/> property has changed.
        /// </summary>
        /// <param name="args">Property change event data.</param>
        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // The base implementation runs first, before this override reads Site.
            base.SitePropertyChanged(args);

            var oldSite = args.OldValue as Site;

            // Unhooking the previous site stops its later geometry events from rebuilding this
            // dialog's list.
            if (oldSite != null)
            {
                oldSite.GeometryChanged -= Site_GeometryChanged;
                // Rejected changes use the same handler because the leg list must be rebuilt from
                // the site's current legs in that case too.
                oldSite.ChangesRejected -= Site_GeometryChanged;
            }

            if (Site != null)
            {
                Site.GeometryChanged += Site_GeometryChanged;
                Site.ChangesRejected += Site_GeometryChanged;

                // Builds the list straight away, so a newly assigned site shows its legs before
                // any geometry event arrives.
                RefreshLegGeometry();
            }
        }

        /// <summary>
        /// Refreshes the collection of site legs.
        /// </summary>
        private void RefreshLegGeometry()
        {
            if (Site == null)
            {
                return;
            }

            // The rebuild is skipped when the distinct non-null legs in the list match the site's
            // legs in both count and set membership. The whole-site entry has a null Leg, so the
            // filter drops it. For example, legs A and B with entries A-approach, A-exit,
            // B-approach, B-exit and whole give the distinct set {A, B}: the count is 2 and the
            // sets are equal, so the method returns. Adding a leg C makes the counts 3 and 2,
            // which forces a rebuild.
            if (SplitSiteLegs.IsNullOrEmpty() == false
                && Site.Legs.Count() == System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(SplitSiteLegs, l => l.Leg != null), l => l.Leg)).Count()
                && Site.Legs.SetEquals(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(SplitSiteLegs, l => l.Leg != null), l => l.Leg))))
            {
                // collection already matches the site's legs
                return;
            }

            // The current selection is kept and the property is set to null while the collection
            // is replaced. It is restored below when possible.
            var oldSelectedSplitSiteLeg = SelectedSplitSiteLeg;
            SelectedSplitSiteLeg = null;
            // The set removes entries that are equal under SplitSiteLeg's own equality.
            var legs = new HashSet<SplitSiteLeg>();

            foreach (var leg in Site.SortedLegs)
            {
                // Each leg gives two entries, one for its approach and one for its exit. Each
                // entry uses the leg's own Site reference.
                legs.Add(new SplitSiteLeg(leg.Site, leg, SplitSiteLeg.Approach));
                legs.Add(new SplitSiteLeg(leg.Site, leg, SplitSiteLeg.Exit));
            }

            // "All" set of coordinates
            legs.Add(new SplitSiteLeg(Site, null, SplitSiteLeg.Whole));

            // Assigning the dependency property replaces the whole collection, not its contents.
            SplitSiteLegs = legs;

            // Contains compares the new entries with the old selection through SplitSiteLeg
            // equality. A null old selection is never found, because no null entries are added.
            if (System.Linq.Enumerable.Contains<SplitSiteLeg>(SplitSiteLegs, oldSelectedSplitSiteLeg) == false)
            {
                // With no match, the last entry in the set's enumeration order is selected.
                SelectedSplitSiteLeg = System.Linq.Enumerable.LastOrDefault(SplitSiteLegs);
            }
            else
            {
                SelectedSplitSiteLeg = oldSelectedSplitSiteLeg;
            }

            // Called after the selection has been set, so the selector works with the final list
            // and choice.
            selectorLeg.RefreshOutlineLegs();
        }

        /// <summary>
        /// Called when the site's geometry has changed, or changes have been rejected.
        /// </summary>
        /// <param name="sender">Event source (the Site).</param>
        /// <param name="e">Event data.</param>
        private void Site_GeometryChanged(object sender, System.EventArgs e)
        {
            // Both subscribed site events lead here and trigger the same rebuild check.
            RefreshLegGeometry();
        }

        /// <summary>
        /// Event handler for the coordinate input field.
        /// When the cursor exits the textbox that contains the site coordinates, the site's map coordinate will be updated.
        /// </summary>
        /// <param name="sender">Object that triggered ths event.</param>
        /// <param name="e">Event data.</param>
        private void txtCoordinates_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Parses the raw text kept in CoordinateInputData. On failure, Longitude and Latitude
            // keep their previous values.
            CoordinateHelperResult locationResult = CoordinateHelper.ParseCoordinateString(Site.MapCoordinate.CoordinateInputData, false);
            if (locationResult.IsSuccess)
            {
                Site.MapCoordinate.Longitude = locationResult.Longitude;
                Site.MapCoordinate.Latitude = locationResult.Latitude;
            }
        }

        private void txtApproachEndPointCoordinates_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Needs a selected entry whose Leg is not null. The whole-site entry has a null Leg.
            CoordinateHelperResult locationResult = CoordinateHelper.ParseCoordinateString(SelectedSplitSiteLeg.Leg.Approach_end_point.CoordinateInputData, false);
            if (locationResult.IsSuccess)
            {
                SelectedSplitSiteLeg.Leg.Approach_end_point.Longitude = locationResult.Longitude;
                SelectedSplitSiteLeg.Leg.Approach_end_point.Latitude = locationResult.Latitude;
            }
        }

        private void txtExitEndPointCoordinates_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Follows the approach end point handler, but reads from and writes to the exit end
            // point of the selected leg.
            CoordinateHelperResult locationResult = CoordinateHelper.ParseCoordinateString(SelectedSplitSiteLeg.Leg.Exit_end_point.CoordinateInputData, false);
            if (locationResult.IsSuccess)
            {
                SelectedSplitSiteLeg.Leg.Exit_end_point.Longitude = locationResult.Longitude;
                SelectedSplitSiteLeg.Leg.Exit_end_point.Latitude = locationResult.Latitude;
            }
        }

        private void txtApproachStartPointCoordinates_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Follows the same parse-then-assign pattern for the selected leg's approach start
            // point.
            CoordinateHelperResult locationResult = CoordinateHelper.ParseCoordinateString(SelectedSplitSiteLeg.Leg.Approach_start_point.CoordinateInputData, false);
            if (locationResult.IsSuccess)
            {
                SelectedSplitSiteLeg.Leg.Approach_start_point.Longitude = locationResult.Longitude;
                SelectedSplitSiteLeg.Leg.Approach_start_point.Latitude = locationResult.Latitude;
            }
        }

        private void txtExitStartPointCoordinates_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Follows the same parse-then-assign pattern for the selected leg's exit start point.
            CoordinateHelperResult locationResult = CoordinateHelper.ParseCoordinateString(SelectedSplitSiteLeg.Leg.Exit_start_point.CoordinateInputData, false);
            if (locationResult.IsSuccess)
            {
                SelectedSplitSiteLeg.Leg.Exit_start_point.Longitude = locationResult.Longitude;
                SelectedSplitSiteLeg.Leg.Exit_start_point.Latitude = locationResult.Latitude;
            }
        }
        /// <summary>
        /// Gets or sets the site divided into Legs.
        /// </summary>
        public System.Collections.Generic.IEnumerable<SplitSiteLeg> SplitSiteLegs { get { return (System.Collections.Generic.IEnumerable<SplitSiteLeg>)GetValue(SplitSiteLegsProperty); } set { SetValue(SplitSiteLegsProperty, value); } }

        /// <summary>
        /// Gets or sets the selected split site leg.
        /// </summary>
        public SplitSiteLeg SelectedSplitSiteLeg { get { return (SplitSiteLeg)GetValue(SelectedSplitSiteLegProperty); } set { SetValue(SelectedSplitSiteLegProperty, value); } }
    }
}
