/*
 * Registers the tab's dependency properties and builds the site and assigned volume-store report
 * bodies. Each builder styles the title paragraphs, stops if its data is null, writes header info
 * and a subtitle taken from the first fragment, then walks FragmentList in order, adding each
 * fragment into the document through ReportCommon. A page break goes before any fragment after the
 * first whose setting both requests and allows one. FragmentList must hold at least one item,
 * because First() throws on an empty sequence.
 */
#nullable disable

#region Using directives

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

#endregion

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for StandardReportTabItem.xaml
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Runs once per type before first use. Most properties get a change callback that casts
        /// the sender back to this tab and forwards the event arguments to the matching instance
        /// handler. The defaults are -1 for StandardReportOption, 0 for ReportID and ReportOption,
        /// -3 for MovementClass and null for the object-typed properties.
        /// </summary>
        static StandardReportTabItem()
        {
            StandardReportOptionProperty = DependencyProperty.Register("StandardReportOption", typeof(int), typeof(StandardReportTabItem),
                new UIPropertyMetadata(-1, (s, e) => ((StandardReportTabItem)s).StandardReportOptionPropertyChanged(e)));
            ReportIDProperty = DependencyProperty.Register("ReportID", typeof(int), typeof(StandardReportTabItem),
                new UIPropertyMetadata(0, (s, e) => ((StandardReportTabItem)s).ReportIDPropertyChanged(e)));
            ReportOptionProperty = DependencyProperty.Register("ReportOption", typeof(int), typeof(StandardReportTabItem),
                new UIPropertyMetadata(0, (s, e) => ((StandardReportTabItem)s).ReportOptionPropertyChanged(e)));
            MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(int), typeof(StandardReportTabItem),
                new UIPropertyMetadata(-3, (s, e) => ((StandardReportTabItem)s).MovementClassPropertyChanged(e)));
            SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).SitePropertyChanged(e)));
            // Registered without metadata, so setting it runs no handler here;
            // CreateSiteVolumeStoreReportFragments reads it when the report is built.
            SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(StandardReportTabItem));
            AssignVolumeBinProperty = DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).AssignVolumeBinPropertyChanged(e)));
            // Like SiteVolumeBin, this has no change callback;
            // CreateAssignVolumeStoreReportFragments returns early while it is null.
            AssignVolumeSetProperty = DependencyProperty.Register("AssignVolumeSet", typeof(AssignVolumeSet), typeof(StandardReportTabItem));
            NetworkProperty = DependencyProperty.Register("Network", typeof(AlroVex.SI.Data.Network), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).NetworkPropertyChanged(e)));
            RouteProperty = DependencyProperty.Register("Route", typeof(SI.Data.Route), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).RoutePropertyChanged(e)));
            NetworkSiteProperty = DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).NetworkSitePropertyChanged(e)));
            AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((StandardReportTabItem)s).AssignSchemePropertyChanged(e)));
            ODSelectionProperty = DependencyProperty.Register("ODSelection", typeof(AssignZoneODSelection), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null));
            AssignSchemeZoneOriginProperty = DependencyProperty.Register("AssignSchemeZoneOrigin", typeof(AssignSchemeZone), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null));
            AssignSchemeZoneDestinationProperty = DependencyProperty.Register("AssignSchemeZoneDestination", typeof(AssignSchemeZone), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null));
            MultipleMCCLassesTableForReportProperty = DependencyProperty.Register("MultipleMCCLassesTableForReport", typeof(IEnumerable<int>), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null));
            TripMatrixTypeProperty = DependencyProperty.Register("TripMatrixType", typeof(enumSITripMatrixDialogTypes), typeof(StandardReportTabItem),
                new UIPropertyMetadata(null));
        }

        private void CreateSiteVolumeStoreReportFragments()
        {
            #region CreateSiteVolumeStoreReportFragments

            // The title style is applied before the null check, so the title is restyled even when
            // no bin is set and no content is added.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitle") as Style;

            if (SiteVolumeBin is null)
            {
                return;
            }
            else
            {
                // Clears the paragraph margin before ReportCommon writes the bin details into it.
                paraSiteName.Margin = new(0);

                ReportCommon.AddVolumeBinInfo(SiteVolumeBin, paraSiteName);
                // The subtitle depends on the first fragment's ID, which is read before the loop
                // begins.
                AddSubtitleToReport(FragmentList.First().ReportFragmentID);

                // Manual enumeration with Dispose in finally, which matches what a foreach loop
                // does.
                var enumerator = FragmentList.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        StandardReportFragmentSetting fragment = enumerator.Current;
                        // The check against FragmentList.First() leaves out the first fragment, so
                        // no break comes before the opening content. First() is evaluated again on
                        // each pass.
                        if (fragment.HasReportFragmentPageBreak && fragment.PageBreakAllowed && fragment != FragmentList.First())
                        {
                            AddPageBreak();
                        }

                        // The document and dispose list are passed by ref, so the callee can add
                        // to or replace them. MovementClass is the single class passed for the
                        // site report.
                        ReportCommon.InsertSiteVolumeStoreFragment(fragment.ReportFragmentID, SiteVolumeBin, ref document, ref _objectToDisposeList, MovementClass, false);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            #endregion
            return;
        }

        private void CreateAssignVolumeStoreReportFragments()
        {
            #region CreateAssignVolumeStoreReportFragments

            // The network-flavoured title, subtitle and brush resources are applied before the
            // null checks below, so they take effect even when nothing else is built.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
            paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameScheme") as Style;
            runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
            paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameScheme") as Style;
            runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
            runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;

            // AssignVolumeBin is only checked here; the content itself comes from AssignVolumeSet.
            if (AssignVolumeBin is null)
            {
                return;
            }

            if (AssignVolumeSet is null)
            {
                return;
            }
            else
            {
                // The header info comes from the volume set rather than from a bin, and it goes
                // into the same paraSiteName paragraph that the site report uses.
                ReportCommon.AddAssignVolumeSetInfo(AssignVolumeSet, paraSiteName);
                AddSubtitleToReport(FragmentList.First().ReportFragmentID);

                var enumerator = FragmentList.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        StandardReportFragmentSetting fragment = enumerator.Current;
                        if (fragment.HasReportFragmentPageBreak && fragment.PageBreakAllowed && fragment != FragmentList.First())
                        {
                            AddPageBreak();
                        }

                        // Unlike the site report, this passes the multi-class table instead of one
                        // MovementClass, plus the trip matrix type. The two Show flags are read
                        // from the user options at the moment each fragment is inserted.
                        ReportCommon.InsertAssignVolumeStoreFragment(
                            fragment.ReportFragmentID, AssignVolumeSet, ref document, ref _objectToDisposeList, MultipleMCCLassesTableForReport, false,
                            tripMatrixType: TripMatrixType,
                            ShowAssignTrips: UserSettingsManager.Options_AssignBinODVolumes.IsSelected_AssignRoutes,
                            ShowFixedTrips: UserSettingsManager.Options_AssignBinODVolumes.IsSelected_FixedRoutes);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            return;
            #endregion
        }
    }
}
