/*
 * Builds a report fragment that shows the current site's circulating flows as a scaled diagram and
 * shows or hides a footnote section. A change to the Site or to the template fragment rebuilds the
 * content. Each rebuild first detaches any earlier display, then wraps a new SiteDisplay2 bound to
 * this document's Site in a Viewbox and adds it inline. Finally it inserts the footnote section
 * after the main section, or removes it from the parent document. The flowDisplay field holds the
 * live display; DisposeSiteDisplay clears its bindings and drops it, both before each rebuild and
 * on Dispose.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteRouCircFlowsFlowDoc.xaml
    /// </summary>
    public partial class SiteRouCircFlowsFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Private fields
        /// <summary>
        /// Display built by the last rebuild; null before any content is built or after it is
        /// detached.
        /// </summary>
        private SiteDisplay2 flowDisplay;
        #endregion

        #region Constructor

        public SiteRouCircFlowsFlowDoc()
        {
            InitializeComponent();
        }
        #endregion

        #region Loading methods

        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // The old display is detached even when the new Site is null, so it stops following a
            // replaced site; content is rebuilt only for a non-null Site.
            DisposeSiteDisplay();
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// This method ensures that the SiteDisplay is not left holding references to the flow
        /// document after the document has gone out of scope and has been disposed.
        /// This ensures a smooth garbage collection following the disposal of the document.
        /// </summary>
        public override void Dispose()
        {
            DisposeSiteDisplay();
            base.Dispose();
        }

        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                // Whether clearing the bindings succeeds or throws, the finally block sets the
                // field to null, and any exception is swallowed.
                try
                {
                    System.Windows.Data.BindingOperations.ClearAllBindings(flowDisplay);
                    return;
                }
                catch
                {
                    //this error is ignored!
                    return;
                }
                finally
                {
                    flowDisplay = null;
                }
            }
        }

        protected override void CreateDocumentContent()
        {
            // Clearing the inlines and detaching the old display first keeps repeated calls to one
            // diagram.
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            // With no site or no most recent output set, the fragment stays empty and the footnote
            // section is left as it was.
            if (Site == null || Site.Outputset_Mostrecent == null) return;

            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10204).FootnotesVisible;
            bool templateFootnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible ?? false;

            flowDisplay = new SiteDisplay2()
            {
                ItemTemplate = (System.Windows.DataTemplate)this.TryFindResource("CirculatingFlowLegTemplate")
            };
            // The binding keeps the display's Site following this document's Site; the direct
            // assignment sets it at once.
            flowDisplay.SetBinding(SiteDisplay2.SiteProperty, new System.Windows.Data.Binding("Site") { Source = this });
            flowDisplay.Site = Site;

            // The diagram is scaled to fit within 810 by 540 units.
            System.Windows.Controls.Viewbox vb = new Viewbox()
            {
                MaxWidth = 810,
                MaxHeight = 540,
                Child = flowDisplay,
            };

            BitmappableInlineUIContainer bc = new BitmappableInlineUIContainer(vb);
            paragraphContainer.Inlines.Add(bc);

            bool FootnotesVisible = false;
            // A template fragment's setting wins: for example, template false with standard true
            // hides the footnotes.
            if (UserRepTemplateReportFragment != null) FootnotesVisible = templateFootnotesVisible;
            else FootnotesVisible = standardFootnotesVisible;

            FlowDocument parent = (FlowDocument)sectionContainer.Parent;
            // If the section is not yet inside a FlowDocument, the footnote step is skipped.
            if (parent == null) return;

            if (FootnotesVisible)
            {
                // The Contains check stops a repeated rebuild from inserting the section twice.
                if (!parent.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                }
            }
            else
            {
                if (parent.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    parent.Blocks.Remove(ArrivalCapConstNoteSection);
                }
            }
        }
        #endregion
    }
}
