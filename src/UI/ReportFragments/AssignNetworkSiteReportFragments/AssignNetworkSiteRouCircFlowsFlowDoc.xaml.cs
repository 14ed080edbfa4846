/*
 * Builds a report fragment that draws circulating flows for one network site as a scaled diagram
 * and shows or hides an arrival-capacity-constraint note section. CreateDocumentContent rebuilds
 * everything on each call: it clears the paragraph, releases the previous SiteDisplay2, and builds
 * a new one inside a Viewbox held by a BitmappableInlineUIContainer. It then adds or removes the
 * note section right after the section container. The flowDisplay field is shared by the content
 * builder, the site-change handler and Dispose, and each of them releases it through
 * DisposeSiteDisplay. CreateArrivalCapacityConstraintBlueText fills the note paragraph's text on
 * its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteRouCircFlowsFlowDoc.xaml
    /// </summary>
    [SuppressMessage("Usage", "CA2213:Disposable fields should be disposed")]
    public partial class AssignNetworkSiteRouCircFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Private/controls

        /// <summary>
        /// The current diagram; it is replaced on every rebuild, so at most one is held at a time.
        /// </summary>
        private SiteDisplay2 flowDisplay;

        #endregion

        #region Constructor/initialisation

        public AssignNetworkSiteRouCircFlowsFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The diagram built for the previous site is released before the base class reacts to
            // the new site.
            DisposeSiteDisplay();

            base.NetworkSitePropertyChanged(args);
        }

        /// <summary>
        ///     Dispose existing SiteDisplay, if any.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (flowDisplay is null)
            {
                return;
            }

            // Errors from clearing bindings are swallowed, but the finally block still drops the
            // reference, so a failed clear never leaves a stale diagram in the field.
            try
            {
                BindingOperations.ClearAllBindings(flowDisplay);
            }
            catch
            {
                /* Ignore errors */
            }
            finally
            {
                flowDisplay = null;
            }
        }

        #endregion

        #region Create fragment and contents

        protected override void CreateDocumentContent()
        {
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            // If any input is missing, the fragment stays empty because the paragraph is already
            // cleared and no diagram exists.
            if (NetworkSite is null || SiteOutput is null || AssignScheme is null)
            {
                return;
            }

            // This is the default footnote visibility, taken from the Arrival and Throughput
            // report settings. The chain dereferences each FirstOrDefault result, so it relies on
            // both the report entry and the fragment entry being present.
            var cs = UserSettingsManager.StandardReportSettings
                                        .FirstOrDefault(s => s.ReportID == StandardReport.ArrivalAndThroughputByMovements) //<- Round circulating flows is included in the Arrival and Throughput report
                                        .StandardReportFragmentSettings
                                        .FirstOrDefault(s => s.ReportFragmentID == StandardReportFragment.RoundCirculatingFlows)
                                        .FootnotesVisible;

            var footnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible ?? false;

            flowDisplay = new SiteDisplay2
            {
                ItemTemplate = TryFindResource("CirculatingFlowLegTemplate") as DataTemplate,
                NetworkSite = NetworkSite,
                AssignScheme = AssignScheme,
                Site = NetworkSite.Site
            };

            // The Viewbox scales the diagram down to fit within 810 by 540, keeping its
            // proportions.
            var containerViewbox = new Viewbox
            {
                MaxWidth = 810,
                MaxHeight = 540,
                Child = flowDisplay
            };

            var imageContainer = new BitmappableInlineUIContainer(containerViewbox);
            paragraphContainer.Inlines.Add(imageContainer);

            // A user template fragment takes precedence. For example, a template with
            // FootnotesVisible false hides the notes even when the standard setting shows them.
            // With no template, the standard setting decides.
            var showNotes = UserRepTemplateReportFragment is not null ? footnotesVisible : cs;

            // The note section is placed among the FlowDocument's top-level blocks, so nothing is
            // toggled when sectionContainer sits elsewhere.
            if (sectionContainer.Parent is not FlowDocument document)
            {
                return;
            }

            if (showNotes)
            {
                // This check keeps repeated rebuilds from inserting the note section twice.
                if (!document.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                }
            }
            else
            {
                if (document.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    document.Blocks.Remove(ArrivalCapConstNoteSection);
                }
            }
        }

        public void CreateArrivalCapacityConstraintBlueText()
        {
            if (SiteOutput is null || Network is null)
            {
                return;
            }

            if (Network.NetworkSites is null)
            {
                return;
            }

            if (AssignScheme is null)
            {
                return;
            }

            ArrivalCapConstNotePara.Foreground = FindResource("brushTextBlockNote") as Brush;

            // The text is replaced only when some site in the network has an output leg with
            // Arrival_flow_flag equal to 1. Otherwise the paragraph keeps its existing inlines,
            // although its foreground is still set above.
            if (Network.NetworkSites.Any(i => AssignScheme.GetNetworkSiteOutputset(i).Output_legs.Any(m => m.Arrival_flow_flag == 1)))
            {
                ArrivalCapConstNotePara.Inlines.Clear();
                Run capConstApplied = null;
                capConstApplied = new Run(TryFindResource("movementDisplayArrivalCapacityConstraintApplied") as string);
                ArrivalCapConstNotePara.Inlines.Add(capConstApplied);
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        ///     Release resources.
        /// </summary>
        public override void Dispose()
        {
            // The diagram's bindings are released before the base class cleans up.
            DisposeSiteDisplay();

            base.Dispose();
        }

        #endregion

    }
}
