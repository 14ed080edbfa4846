/*
 * Builds the approach and exit flows report fragment for one network site. CreateDocumentContent
 * clears the paragraph and drops the previous display, then hosts a new SiteDisplay2 in a
 * size-capped Viewbox and adds or removes the arrival capacity note section according to footnote
 * visibility. CreateArrivalCapacityConstraintBlueText fills that note's text when a site in the
 * network has a constrained arrival leg. The flowDisplay field carries the display from one
 * rebuild to the next so its bindings can be cleared.
 */
using Microsoft.Win32;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments {
    /// <summary>
    /// Interaction logic for approach exit flows
    /// </summary>
    public partial class AssignNetworkSiteApproachExitFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument {

        /// <summary>
        /// Current display; kept so the next rebuild can clear its bindings before replacing it.
        /// </summary>
        private SiteDisplay2 flowDisplay;

        public AssignNetworkSiteApproachExitFlowsFlowDoc() {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the site displays (if they exist).
        /// </summary>
        void DisposeSiteDisplay() {
            if (flowDisplay != null) {
                try {
                    BindingOperations.ClearAllBindings(flowDisplay);
                }
                catch {
                }
                finally {
                    // Cleared in finally so the reference is dropped even if clearing the bindings
                    // throws.
                    flowDisplay = null;
                }
            }
        }

        protected override void CreateDocumentContent() {

            // Clear the existing content and empty the document.
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            // The standard-settings value is read before the null checks below, so it is looked up
            // even when nothing is drawn.
            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102)
                                                                 .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10202)
                                                                 .FootnotesVisible;
            // A missing template fragment yields false rather than null.
            bool templateFootnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible == true;

            // Without a site or output set the document is left empty after the clear above.
            if (NetworkSite == null || AssignScheme.GetNetworkSiteOutputset(NetworkSite) is null) {
                return;
            }

            // By changing the 'Invert' property, we are asking the OrientationToReverseConverter_InOutFlow
            // to reverse the drawing depending on the drive rule.
            ((OrientationToReverseConverter_InOutFlow)this.TryFindResource("OrientationToReverseConverter_DriveRule")).Invert = NetworkSite.Site.Driveonleft;

            flowDisplay = new SiteDisplay2() {
                ItemTemplate = (DataTemplate)this.TryFindResource("AppExitDemandLegTemplate"),
                IsForApproachExitDisplay = true,
                NetworkSite = this.NetworkSite,
                Site = this.NetworkSite.Site,
                AssignScheme = this.AssignScheme
            };

            // Viewbox scales the display to fit within 810 by 540 while keeping its proportions.
            Viewbox vb = new() {
                MaxWidth = 810,
                MaxHeight = 540,
            };

            vb.Child = flowDisplay;
            BitmappableInlineUIContainer biu = new(vb);
            this.paragraphContainer.Inlines.Add(biu);

            // A template fragment overrides the standard setting: a template with footnotes off
            // hides the note even if the standard setting shows it.
            bool visible = UserRepTemplateReportFragment != null ? templateFootnotesVisible : standardFootnotesVisible;

            // The section must already sit in a FlowDocument; otherwise the note is not touched.
            FlowDocument fl = (FlowDocument)sectionContainer.Parent;
            if (fl is null) {
                return;
            }

            if (visible) {
                // Contains check stops repeated rebuilds from inserting the note twice; it goes
                // directly after sectionContainer.
                if (!fl.Blocks.Contains(ArrivalCapConstNoteSection)) {
                    fl.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                }
            }
            else if (fl.Blocks.Contains(ArrivalCapConstNoteSection)) {
                fl.Blocks.Remove(ArrivalCapConstNoteSection);
            }
        }

        /// <summary>
        /// Shows the arrival capacity constraint note when any network site has an arrival flow constraint applied.
        /// </summary>
        public void CreateArrivalCapacityConstraintBlueText() {
            if (Network == null || Network.NetworkSites == null || AssignScheme == null) {
                return;
            }

            ArrivalCapConstNotePara.Foreground = FindResource("brushTextBlockNote") as Brush;

            // Sites whose output set is null are skipped; one output leg with Arrival_flow_flag
            // equal to 1 is enough to show the note.
            if (!Network.NetworkSites.Any(n => AssignScheme.GetNetworkSiteOutputset(n) is not null
                                               && AssignScheme.GetNetworkSiteOutputset(n).Output_legs.Any(m => m.Arrival_flow_flag == 1))) {
                return;
            }

            if (ArrivalCapConstNotePara != null) {
                // Cleared first so repeated calls replace the text instead of appending it.
                ArrivalCapConstNotePara.Inlines.Clear();
                Run capConstApplied = new Run((string)base.TryFindResource("movementDisplayArrivalCapacityConstraintApplied"));
                ArrivalCapConstNotePara.Inlines.Add(capConstApplied);
            }
        }

    }
}
