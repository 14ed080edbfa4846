/*
 * Builds the report section that shows approach and exit flows for one network site. Each rebuild
 * clears the paragraph, drops the previous site drawing, and adds a new drawing inside a
 * size-limited Viewbox. It then adds or removes the arrival capacity footnote section according to
 * report settings. A rebuild runs when the user report template fragment changes and a Network is
 * set. CreateArrivalCapacityConstraintBlueText fills the footnote paragraph on its own.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteApproachExitFlowsFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteApproachExitFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Drawing control currently shown in the paragraph; replaced on every rebuild and released
        /// by DisposeSiteDisplay.
        /// </summary>
        private SiteDisplay2 flowDisplay;
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkSiteApproachExitFlowsFlowDoc"/> class.
        /// </summary>
        public NetworkSiteApproachExitFlowsFlowDoc()
        {
            InitializeComponent();
        }

        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                try
                {
                    // Detaches the old control from its bindings; exceptions are swallowed and the
                    // field is nulled in finally either way.
                    BindingOperations.ClearAllBindings(flowDisplay);
                }
                catch
                {
                    // Ignore errors
                }
                finally
                {
                    flowDisplay = null;
                }
            }
        }

        /// <summary>
        /// Called when the [user report template report fragment property changed].
        /// </summary>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a network only the base handling runs and the content is not rebuilt.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Creates the document content.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Clearing the inlines and releasing the old display first keeps repeated rebuilds
            // from stacking drawings.
            paragraphContainer.Inlines.Clear();

            DisposeSiteDisplay();

            // Footnote visibility from the standard report settings, looked up by report and
            // fragment ID; used only when no user template fragment is set.
            var standardFootnotesVisible = Classes.UserSettingsManager
                .StandardReportSettings.FirstOrDefault(s => s.ReportID == 102)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10202)
                .FootnotesVisible;

            // Falls back to false when there is no user template fragment.
            var reportFootnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible ?? false;

            // With no site output there is nothing to draw, so the method returns before the
            // footnote section is touched, leaving it as it was.
            if (NetworkSite?.SiteOutputset == null)
            {
                return;
            }

            ((OrientationToReverseConverter_InOutFlow)TryFindResource("OrientationToReverseConverter_DriveRule")).Invert = NetworkSite.Site.Driveonleft;

            // New display configured for approach/exit flows, using the leg template resource to
            // render each item.
            flowDisplay = new SiteDisplay2()
            {
                ItemTemplate = (DataTemplate)TryFindResource("AppExitDemandLegTemplate"),
                IsForApproachExitDisplay = true,
                NetworkSite = NetworkSite,
                Site = NetworkSite.Site
            };

            // Scales the drawing to fit within 810 by 540, a 1.5 to 1 box.
            var displayElement = new Viewbox()
            {
                MaxWidth = 540 * 1.5,
                MaxHeight = 540 * 1.0
            };

            displayElement.Child = flowDisplay;

            // Wraps the Viewbox so the UI element can sit inside the paragraph's inlines.
            var inlineDisplayElement = new BitmappableInlineUIContainer(displayElement);

            paragraphContainer.Inlines.Add(inlineDisplayElement);

            // Footnotes
            var footnotesVisible = (UserRepTemplateReportFragment != null)
                ? reportFootnotesVisible
                : standardFootnotesVisible;

            // The section's parent is the flow document. The footnote section goes directly after
            // sectionContainer, and the Contains checks stop it from being inserted twice or
            // removed when absent.
            var flowDocument = (FlowDocument)sectionContainer.Parent;

            if (footnotesVisible)
            {
                if (flowDocument != null && !flowDocument.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                }
            }
            else
            {
                if (flowDocument != null && flowDocument.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    flowDocument.Blocks.Remove(ArrivalCapConstNoteSection);
                }
            }
        }

        /// <summary>
        /// Create ArrivalCapacityConstraintBlueText.
        /// </summary>
        public void CreateArrivalCapacityConstraintBlueText()
        {
            if (Network?.NetworkSites == null)
            {
                return;
            }

            // The note brush is applied even when no note text is added.
            ArrivalCapConstNotePara.Foreground = FindResource("brushTextBlockNote") as Brush;

            // The note applies only when some site has an output leg with Arrival_flow_flag equal
            // to 1; otherwise the paragraph keeps its current inlines.
            if (Network.NetworkSites.Any(l => l.SiteOutputset != null && l.SiteOutputset.Output_legs.Any(m => m.Arrival_flow_flag == 1)) &&
                ArrivalCapConstNotePara != null)
            {
                // Clearing first keeps the note from repeating across calls.
                ArrivalCapConstNotePara.Inlines.Clear();
                Run appliedRun = null;
                // Note text comes from a string resource.
                appliedRun = new Run((string)TryFindResource("movementDisplayArrivalCapacityConstraintApplied"));
                if (appliedRun != null)
                {
                    ArrivalCapConstNotePara.Inlines.Add(appliedRun);
                }
            }
        }
    }
}
