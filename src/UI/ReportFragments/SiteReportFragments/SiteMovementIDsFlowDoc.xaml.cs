/*
 * Builds a flow-document fragment that draws the site diagram with movement IDs, scaled into a
 * bounded box and placed in the paragraph as a bitmappable inline. When Site is set, the fragment
 * moves its ChangesSubmitted subscription from the old site to the new one and rebuilds the
 * diagram. The MovementClass dependency property passes the chosen class to the leg template
 * selector, refreshes the diagram and sets a note saying whether no lane, or only some lanes, have
 * movements for that class. The siteDisplay field links the build step and the class-change
 * handler, which does nothing until a diagram has been built.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteMovementIDsFlowDoc : BaseSiteFlowDocument
    {
        #region Fields
        /// <summary>
        /// Null until populateVolumesDisplay runs and again after DisposeSiteDisplay, which is why
        /// the class-change handler checks it first.
        /// </summary>
        internal SiteDisplay siteDisplay;
        #endregion

        #region Static fields
        public static DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(SiteMovementIDsFlowDoc), new PropertyMetadata((s, e) => ((SiteMovementIDsFlowDoc)s).OnMovementClassChanged(e)));
        #endregion

        #region Construction and disposal
        public SiteMovementIDsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any exception from clearing is swallowed, and the finally block nulls the field in every
        /// case, so later class changes skip the refresh.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (siteDisplay != null)
            {
                try
                {
                    siteDisplay.Children.Clear();
                    BindingOperations.ClearAllBindings(siteDisplay);
                }
                catch { }
                finally { siteDisplay = null; }
            }
        }
        #endregion

        #region Dependency properties
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        /// <summary>
        /// Acts only once a diagram exists; populateVolumesDisplay itself does not set the
        /// selector's MC.
        /// </summary>
        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            if (siteDisplay != null)
            {
                UpdateTemplateSelectorMC();
                siteDisplay.ForceRefresh();
            }
        }

        private void UpdateTemplateSelectorMC()
        {
            // Only a PhaseEditorLegTemplateSelector receives the class; any other selector type is
            // left as it is.
            var template = siteDisplay.LegTemplateSelector as PhaseEditorLegTemplateSelector;

            if (template != null) template.MC = MovementClass;

            var globalMC = MovementClass;

            // Update special notes
            if (MovementClass == Movement_class.All)
            {
                // No special note
                runSpecialNoteMC.Text = "";

                // Exit
                return;
            }

            // Check whether no lane has any movement in current MC
            if (HasUnallocatedCurrentMC(globalMC))
            {
                runSpecialNoteMC.Text = string.Format((string)TryFindResource("dialogtextMovementIDsNoMovsMessage"), globalMC.LongName_ForDisplay);
            }
            // Some lanes have movements for this MC, but maybe others have none
            else if (HasSomeUnallocatedCurrentMC(globalMC))
            {
                runSpecialNoteMC.Text = string.Format((string)TryFindResource("dialogtextMovementIDsMovsUnallocatedMessage"), globalMC.LongName_ForDisplay);
            }
            else
            {
                // All have at least one
                runSpecialNoteMC.Text = "";
            }
        }

        /// <summary>
        /// Assigns Site.CurrentMC first, because each movement's HasCurrentMCMov is read against
        /// it. Returns true only when no lane on any leg has a movement for mc, and also when the
        /// site has no lanes at all.
        /// </summary>
        private bool HasUnallocatedCurrentMC(Movement_class mc)
        {
            Site.CurrentMC = mc;

            bool result = false;

            foreach (var approach in Site.SortedLegs)
            {
                foreach (var lane in approach.SortedApproachLanes)
                    // As soon as a lane has 1 movement for this MC, stop looking
                    if (lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov).Any())
                    {
                        // Lane has some movements for current MC
                        result = true;

                        // Abort
                        break;
                    }

                // The inner break leaves only the lane loop, so this is needed to stop scanning
                // the remaining legs.
                if (result)
                    break;
            }

            return !result;
        }

        /// <summary>
        /// Also sets Site.CurrentMC. Returns true at the first lane with zero movements for mc, and
        /// false when there are no lanes. It is called only after HasUnallocatedCurrentMC returned
        /// false, so at least one lane has movements; true therefore means a mix of lanes with and
        /// without movements.
        /// </summary>
        private bool HasSomeUnallocatedCurrentMC(Movement_class mc)
        {
            Site.CurrentMC = mc;

            bool result = false;

            foreach (var approach in Site.SortedLegs)
                foreach (var lane in approach.SortedApproachLanes)
                    // As soon as a lane has no movement for this MC, stop looking
                    if (lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov).Count() == 0)
                    {
                        // Lane has no movements for current MC
                        result = true;

                        // Abort
                        return result;
                    }

            return result;
        }
        #endregion

        #region Event handlers
        #endregion

        #region Overrides
        /// <summary>
        /// Detaching from the old site stops a replaced site from triggering rebuilds. When Site
        /// becomes null, nothing is rebuilt and the existing diagram stays.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Unsubscribe from old
            var oldSite = args.OldValue as Site;
            if (oldSite != null)
                oldSite.ChangesSubmitted -= Site_ChangesSubmitted;

            // Subscribe to new
            if (Site != null)
            {
                Site.ChangesSubmitted += Site_ChangesSubmitted;
                CreateDocumentContent();
            }
        }
        #endregion

        #region Private Methods - Lifecycle
        private void Site_ChangesSubmitted(object sender, EventArgs e)
        {
            // Each submission of site changes rebuilds the whole diagram.
            CreateDocumentContent_Thread();
        }

        protected override void CreateDocumentContent()
        {
            populateVolumesDisplay();
        }

        public void populateVolumesDisplay()
        {
            // Clearing first makes each rebuild replace the diagram instead of appending another
            // one.
            paragraphContainer.Inlines.Clear();

            // For pedestrian diagonal crossings, the intersection ID and site type icon are
            // hidden.
            siteDisplay = new SiteDisplay
            {
                LegTemplateSelector = TryFindResource("MovementIDLegTemplateSelector") as DataTemplateSelector,
                SiteCentreTemplate = TryFindResource("MovementIDSiteTemplate") as DataTemplate,

                ShowIntersectionId = !Site.IsPedDiagonalCrossing,
                ShowSiteTypeIcon = !Site.IsPedDiagonalCrossing
            };
            siteDisplay.Site = Site;
            // The Viewbox scales the diagram down to fit 810 by 540, and the copy size preferences
            // below match those limits.
            Viewbox viewB = new Viewbox { MaxWidth = 810, MaxHeight = 540, Child = siteDisplay };

            // Create a new BitmappableUIContainer to render the site display on the page
            var bitmappable = new BitmappableInlineUIContainer(viewB) { PreferredCopyMaxWidth = 810, PreferredCopyMaxHeight = 540 };

            // Add the new BitmappableUIContainer to the document
            paragraphContainer.Inlines.Add(bitmappable);
        }

        /// <summary>
        /// The display is released before base disposal runs.
        /// </summary>
        public override void Dispose()
        {
            DisposeSiteDisplay();

            base.Dispose();
        }
        #endregion

        #region Private Methods - Other
        #endregion
    }
}
