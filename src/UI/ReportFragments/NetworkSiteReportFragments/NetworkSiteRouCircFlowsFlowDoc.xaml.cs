/*
 * Fills a flow-document report fragment with a SiteDisplay2 drawing of the current network site,
 * scaled inside a Viewbox and placed in paragraphContainer. It then shows or hides the
 * ArrivalCapConstNoteSection footnote, based on the user's report template or the standard report
 * settings. The flowDisplay field holds the live display: each rebuild, site change and Dispose
 * clears its bindings and drops it before anything else happens.
 */
using AlroVex.SI.UI.Classes;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteRouCircFlowsFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteRouCircFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteRouCircFlowsFlowDoc()
        {
            InitializeComponent();
        }

        #region fields
        private SiteDisplay2 flowDisplay;
        #endregion
        /// <summary>
        /// Called by base class on NetworkSite property changed notification.
        /// </summary>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Releases the current display's bindings before the base handler runs, so the old
            // display stops tracking the previous site.
            DisposeSiteDisplay();
            base.NetworkSitePropertyChanged(args);
        }
        /// <summary>
        /// Called by base class on UserReportTemplateReportFragment property changed notification.
        /// </summary>
        /// <param name="args"></param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                // Rebuilds only once a Network is available; otherwise the content stays unchanged
                // until a later change.
                CreateDocumentContent();
            }
        }

        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                try
                {
                    // Errors while clearing bindings are swallowed, and finally nulls the field
                    // either way, so a later call does not touch the same display again.
                    BindingOperations.ClearAllBindings(flowDisplay);
                }
                catch
                {
                }
                finally
                {
                    flowDisplay = null;
                }
            }
        }

        protected override void CreateDocumentContent()
        {
            // Clearing the old content before the early return means a site without output ends up
            // with an empty paragraph instead of a stale drawing.
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            if (NetworkSite == null || NetworkSite.SiteOutputset == null)
            {
                return;
            }

            #region Logic to enable/disable footnote visibility 
            // Reads the standard settings' footnote flag for fixed report and fragment IDs; it is
            // used only when no user template is set.
            bool StandardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).
                StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10204).FootnotesVisible;

            //did this for the footnote visibility
            bool IsShow;
            if (UserRepTemplateReportFragment != null)
            {
                IsShow = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                IsShow = false;
            }
            #endregion

            flowDisplay = new SiteDisplay2
            {
                ItemTemplate = (DataTemplate)TryFindResource("CirculatingFlowLegTemplate"),
                NetworkSite = NetworkSite,
                Site = NetworkSite.Site
            };

            Viewbox viewbox = new Viewbox
            {
                MaxWidth = 810,
                MaxHeight = 540,
                Child = flowDisplay
            };
            BitmappableInlineUIContainer container = new BitmappableInlineUIContainer(viewbox);
            paragraphContainer.Inlines.Add(container);

            // A user template overrides the standard setting: a template with FootnotesVisible
            // false hides the note even when the standard flag is true.
            bool showNote = UserRepTemplateReportFragment != null ? IsShow : StandardFootnotesVisible;

            // If the section is not yet inside a FlowDocument, the drawing stays in place but the
            // footnote is neither added nor removed.
            var parentDoc = (FlowDocument)sectionContainer.Parent;
            if (parentDoc == null)
            {
                return;
            }

            if (showNote)
            {
                // The Contains checks make repeated rebuilds idempotent, so the note section is
                // inserted after sectionContainer at most once and removed only when present.
                if (!parentDoc.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    parentDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                }
            }
            else
            {
                if (parentDoc.Blocks.Contains(ArrivalCapConstNoteSection))
                {
                    parentDoc.Blocks.Remove(ArrivalCapConstNoteSection);
                }
            }
        }

        /// <summary>
        /// Sets the note paragraph to the arrival-capacity text when any site in the network has an
        /// output leg with Arrival_flow_flag equal to 1. If no site matches, the paragraph's
        /// existing inlines are left as they are.
        /// </summary>
        public void CreateArrivalCapacityConstraintBlueText()
        {
            Run text = null;
            if (Network != null)
            {
                if (Network.NetworkSites != null)
                {
                    ArrivalCapConstNotePara.Foreground = FindResource("brushTextBlockNote") as Brush;
                    if (Network.NetworkSites.Any(i => i.SiteOutputset != null && i.SiteOutputset.Output_legs.Any(m => m.Arrival_flow_flag == 1)))
                    {
                        if (ArrivalCapConstNotePara != null)
                        {
                            // Clears the paragraph first so repeated calls do not stack copies of
                            // the text.
                            ArrivalCapConstNotePara.Inlines.Clear();
                            text = new Run((string)TryFindResource("movementDisplayArrivalCapacityConstraintApplied"));

                            if (text != null)
                            {
                                ArrivalCapConstNotePara.Inlines.Add(text);
                            }
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Releases the display's bindings before the base class disposes its own state.
            DisposeSiteDisplay();
            base.Dispose();
        }
    }
}
