/*
 * Builds a report fragment for one network site: a diagram of origin-destination arrival flows,
 * plus an optional movement volume table and an optional arrival capacity constraint note.
 * CreateDocumentContent rebuilds everything on each call. It clears the paragraph, disposes the
 * previous SiteDisplay2, places a new one in a scaled Viewbox, and then inserts or removes the
 * sectionTable and ArrivalCapConstNoteSection blocks in the parent FlowDocument. Whether each
 * block shows comes from the user template fragment when one is set, otherwise from the standard
 * settings for report 102, fragment 10205. While a NetworkSite is set, the handler stays
 * subscribed to volume display option changes, and each change triggers a rebuild.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI
{
namespace ReportFragments
{
    namespace NetworkSiteReportFragments
    {
        /// <summary>
        /// Interaction logic for NetworkSiteODArrivalFlowsFlowDoc.xaml
        /// </summary>
        public partial class NetworkSiteODArrivalFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
        {

            #region Private variables

            /// <summary>
            /// Styles are looked up once in the constructor; each is null when TryFindResource
            /// finds no such key or the resource is not a Style.
            /// </summary>
            Style _styleOutputReportParagraphHeader;
            Style _styleBlockValue;
            Style _styleBlockUnit;
            /// <summary>
            /// The diagram currently shown in the paragraph; each rebuild or site change disposes
            /// it and replaces it or leaves it null.
            /// </summary>
            SiteDisplay2 flowDisplay;

            #endregion

            #region Constructors

            /// <summary>
            /// Initialises a new instance of the NetworkSiteODArrivalFlowsFlowDoc class
            /// </summary>
            public NetworkSiteODArrivalFlowsFlowDoc() : base()
            {
                // The named elements and resources declared in XAML exist only after this call, so
                // the lookups below must follow it.
                InitializeComponent();

                _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
                _styleBlockValue = TryFindResource("styleBlockValue") as Style;
                _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            }

            #endregion

            #region Event handlers

            /// <summary>
            /// Rebuilds the whole fragment so the leg template and percentage mode follow the new
            /// volume display options.
            /// </summary>
            private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
            {
                CreateDocumentContent();
            }

            #endregion

            #region Event wiring

            /// <summary>
            /// Occurs when the NetworkSite property has changed
            /// </summary>
            /// <param name="args"></param>
            protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
            {
                // The handler is subscribed only while a site is set, so it is removed only when a
                // previous site existed; replacing one site with another unsubscribes and
                // resubscribes, leaving a single subscription.
                if (args.OldValue != null)
                {
                    UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
                }

                // The old diagram is disposed before the base handler runs, so it never outlives
                // the site it displayed.
                DisposeSiteDisplay();

                if (NetworkSite != null)
                {
                    UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
                }

                base.NetworkSitePropertyChanged(args);
            }

            /// <summary>
            /// Occurs when the UserReportTemplateReportFragment property has changed
            /// </summary>
            /// <param name="args"></param>
            protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
            {
                // The base handler runs first so anything it updates is in place before the
                // content is rebuilt.
                base.UserReportTemplateReportFragmentPropertyChanged(args);

                if (Network != null)
                {
                    CreateDocumentContent();
                }
            }

            /// <summary>
            /// Gets the associated SiteDisplay control
            /// </summary>
            public SiteDisplay2 SiteDisplay
            {
                get { return flowDisplay; }
            }

            /// <summary>
            /// Dispose of the site display control
            /// </summary>
            private void DisposeSiteDisplay()
            {
                // Exceptions from Dispose are swallowed, and the finally block clears the field
                // either way, so a failed disposal is not attempted again.
                if (flowDisplay != null)
                {
                    try
                    {
                        flowDisplay.Dispose();
                    }
                    catch {}
                    finally
                    {
                        flowDisplay = null;
                    }
                }
            }

            protected override void CreateDocumentContent()
            {
                // Clearing and disposing happen before the null check, so a site without outputs
                // leaves an empty paragraph; the table and note blocks keep whatever placement
                // they had.
                paragraphContainer.Inlines.Clear();
                DisposeSiteDisplay();

                if (NetworkSite == null || NetworkSite.SiteOutputset == null)
                {
                    return;
                }

                // A template fragment's values, when present, override the standard settings.
                // Example: template SummaryVisible false with standard true removes the table.
                bool boolStandardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10205).FootnotesVisible;
                bool boolFootnotesVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;
                bool boolStandardSummaryVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10205).SummaryVisible;
                bool boolSummaryVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.SummaryVisible.Value : false;

                // create graphic
                flowDisplay = new SiteDisplay2
                {
                    NetworkSite = NetworkSite,

                    ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "ODArrivalLegTemplate_Percent" : "ODArrivalLegTemplate"),
                    SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)TryFindResource("ODArrivalCentreTemplate") : null,
                    ShowIntersectionId = !NetworkSite.Site.HasRunningPedDiagonal,
                    ShowSiteTypeIcon = !NetworkSite.Site.HasRunningPedDiagonal,
                    Site = NetworkSite.Site
                };

                // The display above takes the percent or absolute leg template from IsPercentage,
                // a centre template only when pedestrians are included, and hides the id and type
                // icon for running pedestrian diagonals; the Viewbox scales it uniformly to fit
                // within 810 by 540.
                Viewbox graphicContainer = new Viewbox
                {
                    MaxWidth = 810,
                    MaxHeight = 540,
                    Child = flowDisplay
                };

                // place the diagram in to a wrapper container so that they can be scaled to fit within the page
                BitmappableInlineUIContainer biuic = new BitmappableInlineUIContainer(graphicContainer);

                paragraphContainer.Inlines.Add(biuic);

                // insert the movement table
                if (UserRepTemplateReportFragment != null ? boolSummaryVisible : boolStandardSummaryVisible)
                {
                    // Document is null when the section is not yet inside a FlowDocument;
                    // placement is then skipped, but the table is still filled below.
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && !document.Blocks.Contains(sectionTable))
                    {
                        // The Contains check stops repeated rebuilds from inserting the table
                        // twice; it always goes directly after sectionContainer, which keeps it
                        // ahead of any existing note.
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionTable);
                    }

                    // Refills the table from this site's output set on every rebuild that shows
                    // the summary.
                    ReportCommon.PopulateAllMCVolumesTable(movementTable, NetworkSite, NetworkSite.SiteOutputset, false);
                }
                else
                {
                    // Removes the table only when it is present, so hiding it twice does nothing.
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && document.Blocks.Contains(sectionTable))
                    {
                        document.Blocks.Remove(sectionTable);
                    }
                }

                // insert the arrival capacity constraint note
                if (UserRepTemplateReportFragment != null ? boolFootnotesVisible : boolStandardFootnotesVisible)
                {
                    // The note goes after the table when the table is shown, otherwise straight
                    // after sectionContainer; the blocks stay ordered container, table, note.
                    // Example: summary off and footnotes on puts the note directly after the
                    // container.
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && !document.Blocks.Contains(ArrivalCapConstNoteSection))
                    {
                        if (document.Blocks.Contains(sectionTable))
                        {
                            document.Blocks.InsertAfter(FindName("sectionTable") as Block, ArrivalCapConstNoteSection);
                        }
                        else
                        {
                            document.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
                        }
                    }
                }
                else
                {
                    // Removes the note only when it is present.
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && document.Blocks.Contains(ArrivalCapConstNoteSection))
                    {
                        document.Blocks.Remove(ArrivalCapConstNoteSection);
                    }
                }
            }

            /// <summary>
            /// Fills the note paragraph with the resource text, but only when any site in the whole
            /// network, not just this one, has an output leg with Arrival_flow_flag equal to 1;
            /// otherwise the paragraph keeps its previous inlines.
            /// </summary>
            public void CreateArrivalCapacityConstraintBlueText()
            {
                Run run = null;

                if (Network != null)
                {
                    if (Network.NetworkSites == null)
                    {
                        return;
                    }

                    // FindResource throws when the key is missing, unlike the TryFindResource
                    // lookups elsewhere; the foreground is set before the flag check.
                    ArrivalCapConstNotePara.Foreground = FindResource("brushTextBlockNote") as Brush;

                    // Example: in a network of two sites where only the other site has a leg
                    // flagged 1, the text is still written.
                    if (!Network.NetworkSites.Any(i => i.SiteOutputset != null && i.SiteOutputset.Output_legs.Any(m => m.Arrival_flow_flag == 1)))
                    {
                        return;
                    }

                    if (ArrivalCapConstNotePara != null)
                    {
                        // Clearing first means repeated calls leave a single copy of the text.
                        ArrivalCapConstNotePara.Inlines.Clear();
                        run = null;

                        run = new Run((string)TryFindResource("movementDisplayArrivalCapacityConstraintApplied"));

                        if (run != null)
                        {
                            ArrivalCapConstNotePara.Inlines.Add(run);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets a flag to indicate if the output values should be displayed as 
            /// absolute values or a percentage
            /// </summary>
            public bool IsPercentage
            {
                // With the "same as entry" option on and a site present, the site's own entry
                // method decides; otherwise the global display method does. Example: a site
                // entered as percentages gives true even when the global display method is
                // absolute.
                get
                {
                    if (NetworkSite != null && NetworkSite.Site != null)
                    {
                        if (UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod)
                        {
                            return (NetworkSite.Site.Volume_data_method == enumSIVolumeDataMethods.PERCENTAGES);
                        }
                    }

                    return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.PERCENTAGES;
                }
            }
        }
        #endregion
    }
}
}
