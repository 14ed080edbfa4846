/*
 * Builds a standard report into the tab's flow document. It refreshes the tab's name, header and
 * icon, then shows a wait cursor and a busy status on the main window. It fills the title block
 * with the report title, a timestamp and a line naming the producing version, removes the optional
 * title paragraphs that do not apply, and passes the body to a fragment builder chosen by
 * StandardReportOption. The option number decides which project object (Site, Network, Route,
 * NetworkSite or AssignScheme) supplies output data, so the matching property must be set before
 * the call. Afterwards the page is widened to fit the first bitmappable visual, and the cursor and
 * Ready status are restored whether or not building throws.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.TabItems
{
  public partial class StandardReportTabItem : ProjectBasedTabItem
  {
    #region Public methods

    /// <summary>
    /// Rebuilds the whole report for the current Project. Several title paragraphs are removed from
    /// their block collections along the way, so the document's title layout depends on the option
    /// and report IDs present at the time of the call.
    /// </summary>
    public void CreateReport()
    {
      // Declared outside the try block so the finally block can reset the status on the same
      // window that was set busy.
      MainWindow MyMainWindow = null;
      // Holds the first bitmappable visual found after the fragments are built; it stays null when
      // there is none, and page width sizing is then skipped.
      FrameworkElement document_visual = null;

      // Without a project nothing is changed: the tab, cursor and status are left untouched, so no
      // cleanup is needed.
      if (Project == null) return;

      UpdateTabName();
      UpdateHeader();
      UpdateTabIcon();

      // Removing the handler before adding it keeps a single subscription however many times the
      // report is rebuilt, instead of stacking duplicate handlers.
      document.MouseDown -= Document_MouseButtonDown;
      document.MouseDown += Document_MouseButtonDown;

      // The `as` cast yields null when the application's main window is not a MainWindow, and
      // every status update below is then skipped.
      MyMainWindow = Application.Current.MainWindow as MainWindow;

      if (MyMainWindow != null)
      {
        // The busy code and its text are set here, before the try block; only the code is put back
        // to Ready in the finally block.
        MyMainWindow.ApplicationStatus = 19;
        MyMainWindow.ApplicationStatusText = TryFindResource("reportUserGenerating") as string;
      }

      // OverrideCursor applies across the whole application until it is cleared in the finally
      // block.
      Mouse.OverrideCursor = Cursors.Wait;

      try
      {
        updateLicenceCategoryTitle();

        TryFindResource("reportValueNAText");

        // The resource key is built from ReportID, so ReportID 202 looks up
        // "reportStandardUppercaseTitle_202"; a missing resource makes the `as string` cast return
        // null and leaves the title run empty.
        runReportTitle.Text = TryFindResource(string.Format("reportStandardUppercaseTitle_{0}", ReportID)) as string;

        DateTime dtTimestamp = System.DateTime.Now;
        // The default timestamp is the local creation time, filled into the "reportFooterCreated"
        // format string; output reports may overwrite it below with the output's processing
        // timestamp.
        runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, dtTimestamp.ToLongDateString() + " " + dtTimestamp.ToLongTimeString());

        // Prefix for the version subtitle; each branch below appends either a short version string
        // or a status text to it.
        string runVersionNumberSubtitleText = "Output produced by MIMEVIA INTERSECTION Version: ";
        // The default "0.0" never equals "9.0", so the version line stays unhighlighted unless an
        // output supplies its version.
        string currentVersion = "0.0";

        #region Version number
        // For output reports, the timestamp and version come from the output behind the selected
        // option. When that output does not exist, the creation timestamp and the subtitle's
        // existing text are kept, and the background is set to white.
        if (IsOutputReport)
        {
          switch (StandardReportOption)
          {
            case 1:
              if (Site.HasOutputset)
              {
                Outputset outputSet = Site.Outputset_Mostrecent;
                runTimestamp.Text = outputSet.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + outputSet.GetShortGeneratedByVersion();
                // Only the first three characters are compared later: a GeneratedByVersion of
                // "9.0.12" becomes "9.0", while a shorter value such as "9" is used as it stands.
                currentVersion = outputSet.GeneratedByVersion.Length >= 3 ? outputSet.GeneratedByVersion.Substring(0, 3) : outputSet.GeneratedByVersion;
              }
              break;

            case 2:
              if (this.Network.HasNetworkOutput)
              {
                NetworkOutput networkOutput = this.Network.NetworkOutput;
                runTimestamp.Text = networkOutput.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + networkOutput.GetShortGeneratedByVersion();
                currentVersion = networkOutput.GeneratedByVersion.Length >= 3 ? networkOutput.GeneratedByVersion.Substring(0, 3) : networkOutput.GeneratedByVersion;
              }
              break;

            case 3:
              if (this.Route.HasRouteOutput)
              {
                NetworkOutput routeOutput = this.Route.RouteOutput;
                runTimestamp.Text = routeOutput.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + routeOutput.GetShortGeneratedByVersion();
                currentVersion = routeOutput.GeneratedByVersion.Length >= 3 ? routeOutput.GeneratedByVersion.Substring(0, 3) : routeOutput.GeneratedByVersion;
              }
              break;

            case 4:
              if (this.Network.HasNetworkMultiRoutesOutput)
              {
                NetworkOutput networkMultiRoutesOutput = this.Network.NetworkMultiRoutesOutput;
                runTimestamp.Text = networkMultiRoutesOutput.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + networkMultiRoutesOutput.GetShortGeneratedByVersion();
                currentVersion = networkMultiRoutesOutput.GeneratedByVersion.Length >= 3 ? networkMultiRoutesOutput.GeneratedByVersion.Substring(0, 3) : networkMultiRoutesOutput.GeneratedByVersion;
              }
              break;

            case 5:
            case 6:
              if (NetworkSite.Network.HasNetworkOutput)
              {
                NetworkOutput networkSiteOutput = NetworkSite.Network.NetworkOutput;
                runTimestamp.Text = networkSiteOutput.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + networkSiteOutput.GetShortGeneratedByVersion();
                currentVersion = networkSiteOutput.GeneratedByVersion.Length >= 3 ? networkSiteOutput.GeneratedByVersion.Substring(0, 3) : networkSiteOutput.GeneratedByVersion;
              }
              break;

            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
              if (AssignScheme.HasOutputAssignScheme)
              {
                OutputAssignScheme ndps = AssignScheme.OutputAssignScheme;
                runTimestamp.Text = ndps.ProcessingTimestampString;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + ndps.GetShortGeneratedByVersion();
                currentVersion = ndps.GeneratedByVersion.Length >= 3 ? ndps.GeneratedByVersion.Substring(0, 3) : ndps.GeneratedByVersion;
              }
              break;
          }

          // A version prefix of "9.0" paints the subtitle yellow; any other value, including the
          // default "0.0", paints it white.
          runVersionNumberSubtitle.Background = currentVersion == "9.0" ? System.Windows.Media.Brushes.Yellow : System.Windows.Media.Brushes.White;
        }
        else if (FragmentList.Any(f => f.ReportFragmentID == 12501 || f.ReportFragmentID == 21501 || f.ReportFragmentID == 41501))
        {
          // Non-output reports show the version line only when the fragment list holds one of the
          // listed fragment IDs. The timestamp remains the creation time. When no output exists,
          // options 1, 2, 5 and 7 fall back to a status text for Warning or Processed, and all
          // other options leave the subtitle text unchanged.
          switch (StandardReportOption)
          {
            case 1:
              if (Site.HasOutputset)
              {
                Outputset outputSet = Site.Outputset_Mostrecent;
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + outputSet.GetShortGeneratedByVersion();
                currentVersion = outputSet.GeneratedByVersion.Length >= 3 ? outputSet.GeneratedByVersion.Substring(0, 3) : outputSet.GeneratedByVersion;
              }
              else if (Site.DiagnosticStatus == enumSIDiagnosticStatus.Warning)
              {
                // Warning maps to the "_1" status resource and Processed to the "_2" one; if the
                // resource is missing, `?.ToString()` yields null and the subtitle shows only the
                // prefix.
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_1")?.ToString();
              }
              else if (Site.DiagnosticStatus == enumSIDiagnosticStatus.Processed)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_2")?.ToString();
              }
              break;

            case 2:
              if (this.Network.HasNetworkOutput)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + this.Network.NetworkOutput.GetShortGeneratedByVersion();
                currentVersion = this.Network.NetworkOutput.GeneratedByVersion.Length >= 3 ? this.Network.NetworkOutput.GeneratedByVersion.Substring(0, 3) : this.Network.NetworkOutput.GeneratedByVersion;
              }
              else if (this.Network.DiagnosticStatus == enumSIDiagnosticStatus.Warning)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_1")?.ToString();
              }
              else if (this.Network.DiagnosticStatus == enumSIDiagnosticStatus.Processed)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_2")?.ToString();
              }
              break;

            case 5:
              if (NetworkSite.Network.HasNetworkOutput)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + NetworkSite.Network.NetworkOutput.GetShortGeneratedByVersion();
                currentVersion = NetworkSite.Network.NetworkOutput.GeneratedByVersion.Length >= 3 ? NetworkSite.Network.NetworkOutput.GeneratedByVersion.Substring(0, 3) : NetworkSite.Network.NetworkOutput.GeneratedByVersion;
              }
              else if (NetworkSite.DiagnosticStatus == enumSIDiagnosticStatus.Warning)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_1")?.ToString();
              }
              else if (NetworkSite.DiagnosticStatus == enumSIDiagnosticStatus.Processed)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_2")?.ToString();
              }
              break;

            case 7:
              if (AssignScheme.HasOutputAssignScheme)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + AssignScheme.OutputAssignScheme.GetShortGeneratedByVersion();
                currentVersion = AssignScheme.OutputAssignScheme.GeneratedByVersion.Length >= 3 ? AssignScheme.OutputAssignScheme.GeneratedByVersion.Substring(0, 3) : AssignScheme.OutputAssignScheme.GeneratedByVersion;
              }
              else if (AssignScheme.DiagnosticStatus == enumSIDiagnosticStatus.Warning)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_1")?.ToString();
              }
              else if (AssignScheme.DiagnosticStatus == enumSIDiagnosticStatus.Processed)
              {
                runVersionNumberSubtitle.Text = runVersionNumberSubtitleText + TryFindResource("stringMIMEVIAVersionProcessedStatus_2")?.ToString();
              }
              break;
          }

          runVersionNumberSubtitle.Background = currentVersion == "9.0" ? System.Windows.Media.Brushes.Yellow : System.Windows.Media.Brushes.White;
        }
        else
        {
          // When the report neither is an output report nor contains a listed fragment, the
          // version paragraph is removed from the left title cell, together with its paired
          // paragraph in the right title cell.
          tcReportTitle.Blocks.Remove(paraVersionNumber);
          tcReportTitleRight.Blocks.Remove(extraParagraph);
        }
        #endregion

        #region Reprocess
        // A reprocess message needs two matches: some fragment must carry one of these ReportIDs,
        // and each case below also checks the tab's own ReportID against the subset that case
        // handles.
        if (FragmentList.Any(f => f.ReportID == 202 || f.ReportID == 302 || f.ReportID == 213 || f.ReportID == 103 || f.ReportID == 303 || f.ReportID == 105 || f.ReportID == 107 || f.ReportID == 309))
        {
          switch (StandardReportOption)
          {
            case 1:
              // If the output is missing or ReportID is not one of 103, 105 or 107, neither branch
              // runs, and the reprocess paragraph stays in the document with its existing content.
              if (Site.HasOutputset && (ReportID == 107 || ReportID == 103 || ReportID == 105))
              {
                Outputset mostRecentOutputSet = Site.Outputset_Mostrecent;
                currentVersion = mostRecentOutputSet.GeneratedByVersion.Length >= 3 ? mostRecentOutputSet.GeneratedByVersion.Substring(0, 3) : mostRecentOutputSet.GeneratedByVersion;

                // A version prefix of "9.0" fills in the yellow reprocess message; any other
                // version removes the reprocess paragraph and its right-hand partner.
                if (currentVersion == "9.0")
                {
                  runReprocessMessageSubtitle.Text = (TryFindResource("reportIntersectionSummaryReprocessMessage")) as string;
                  runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                  tcReportTitle.Blocks.Remove(paraReprocessMessage);
                  tcReportTitleRight.Blocks.Remove(extraParagraph2);
                }
              }
              break;

            case 2:
              if (this.Network.HasNetworkOutput && (ReportID == 202 || ReportID == 213))
              {
                currentVersion = this.Network.NetworkOutput.GeneratedByVersion.Length >= 3 ? this.Network.NetworkOutput.GeneratedByVersion.Substring(0, 3) : this.Network.NetworkOutput.GeneratedByVersion;

                if (currentVersion == "9.0")
                {
                  runReprocessMessageSubtitle.Text = (TryFindResource("reportNetworkSummaryReprocessMessage")) as string;
                  runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                  tcReportTitle.Blocks.Remove(paraReprocessMessage);
                  tcReportTitleRight.Blocks.Remove(extraParagraph2);
                }
              }
              break;

            case 3:
              if (this.Route.HasRouteOutput && (ReportID == 302 || ReportID == 303 || ReportID == 309))
              {
                currentVersion = this.Route.RouteOutput.GeneratedByVersion.Length >= 3 ? this.Route.RouteOutput.GeneratedByVersion.Substring(0, 3) : this.Route.RouteOutput.GeneratedByVersion;

                if (currentVersion == "9.0")
                {
                  // For routes, the message depends on ReportID: 302 and 309 share the network
                  // summary message, and 303 gets the route travel performance message.
                  if (ReportID == 302 || ReportID == 309)
                  {
                    runReprocessMessageSubtitle.Text = (TryFindResource("reportNetworkSummaryReprocessMessage")) as string;
                    runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                  }
                  else if (ReportID == 303)
                  {
                    runReprocessMessageSubtitle.Text = (TryFindResource("reportRouteTravelPerformanceReprocessMessage")) as string;
                    runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                  }
                }
                else
                {
                  tcReportTitle.Blocks.Remove(paraReprocessMessage);
                  tcReportTitleRight.Blocks.Remove(extraParagraph2);
                }
              }
              break;

            case 4:
              if (this.Network.HasNetworkMultiRoutesOutput && (ReportID == 202 || ReportID == 213))
              {
                currentVersion = this.Network.NetworkMultiRoutesOutput.GeneratedByVersion.Length >= 3 ? this.Network.NetworkMultiRoutesOutput.GeneratedByVersion.Substring(0, 3) : this.Network.NetworkMultiRoutesOutput.GeneratedByVersion;

                if (currentVersion == "9.0")
                {
                  runReprocessMessageSubtitle.Text = (TryFindResource("reportNetworkSummaryReprocessMessage")) as string;
                  runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                  tcReportTitle.Blocks.Remove(paraReprocessMessage);
                  tcReportTitleRight.Blocks.Remove(extraParagraph2);
                }
              }
              break;

            case 5:
            case 6:
              // Options 5 and 6 read the output of the NetworkSite's parent network rather than
              // this.Network, which is only reassigned further down.
              if (NetworkSite.Network.HasNetworkOutput && (ReportID == 107 || ReportID == 103 || ReportID == 105))
              {
                currentVersion = NetworkSite.Network.NetworkOutput.GeneratedByVersion.Length >= 3 ? NetworkSite.Network.NetworkOutput.GeneratedByVersion.Substring(0, 3) : NetworkSite.Network.NetworkOutput.GeneratedByVersion;

                if (currentVersion == "9.0")
                {
                  runReprocessMessageSubtitle.Text = (TryFindResource("reportNetworkSummaryReprocessMessage")) as string;
                  runReprocessMessageSubtitle.Background = System.Windows.Media.Brushes.Yellow;
                }
                else
                {
                  tcReportTitle.Blocks.Remove(paraReprocessMessage);
                  tcReportTitleRight.Blocks.Remove(extraParagraph2);
                }
              }
              break;

            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
              // Assign-scheme and volume-store options always drop the reprocess paragraph pair,
              // whatever their version.
              tcReportTitle.Blocks.Remove(paraReprocessMessage);
              tcReportTitleRight.Blocks.Remove(extraParagraph2);
              break;
          }
        }
        else
        {
          // With no matching fragment, the reprocess paragraph pair is removed for every option.
          tcReportTitle.Blocks.Remove(paraReprocessMessage);
          tcReportTitleRight.Blocks.Remove(extraParagraph2);
        }
        #endregion

        // These reports start with a minimum page width of 1100; the sizing step at the end can
        // raise this value but never lower it.
        if (FragmentList.Any(f => f.ReportID == 201 || f.ReportID == 301 || f.ReportID == 204 || f.ReportID == 305))
          document.MinPageWidth = 1100;

        // The popup call with true and the later call with false bracket the fragment building.
        // Existing tables and inner objects are cleared before the new fragments are added.
        HandleDisplayPopups(true);
        RemoveAllTables();
        DisposeInnerObjects();

        // Options 1 to 5, 12 and 13 drop extraParagraph3 from the right title cell; options 6 to
        // 11 keep it.
        switch (StandardReportOption)
        {
          case 1:
          case 2:
          case 3:
          case 4:
          case 5:
          case 12:
          case 13:
            tcReportTitleRight.Blocks.Remove(extraParagraph3);
            break;
        }

        // Chooses the fragment builder. Options 2, 4, 7 and 9 also remove extraParagraph4 and the
        // network name. Options 1, 12 and 13 remove only the network name. Options 3, 5, 6, 8, 10
        // and 11 keep both. A value outside 1 to 13 builds no fragments at all.
        switch (StandardReportOption)
        {
          case 1:
            tcReportTitle.Blocks.Remove(paraNetworkName);
            CreateSiteReportFragments();
            break;

          case 2:
            tcReportTitleRight.Blocks.Remove(extraParagraph4);
            tcReportTitle.Blocks.Remove(paraNetworkName);
            CreateNetworkReportFragments();
            break;

          case 3:
            CreateRouteReportFragments();
            break;

          case 4:
            tcReportTitleRight.Blocks.Remove(extraParagraph4);
            tcReportTitle.Blocks.Remove(paraNetworkName);
            CreateNetworkByRoutesReportFragments();
            break;

          case 5:
          case 6:
            // Options 5 and 6 point Network at the site's parent network, so the network-based
            // fragment builders see the right network.
            this.Network = NetworkSite.Network;
            CreateNetworkSiteReportFragments();
            break;

          case 7:
          case 9:
            tcReportTitleRight.Blocks.Remove(extraParagraph4);
            tcReportTitle.Blocks.Remove(paraNetworkName);
            // As with options 5 and 6, Network is pointed at the scheme's network before building,
            // so the shared builders work on the correct network.
            this.Network = AssignScheme.Network;
            createAssignReportFragments();
            break;

          case 8:
            createAssignNetworkReportFragments();
            break;

          case 10:
            createAssignNetworkByRoutesReportFragments();
            break;

          case 11:
            createAssignNetworkSitesReportFragments();
            break;

          case 12:
            tcReportTitle.Blocks.Remove(paraNetworkName);
            CreateSiteVolumeStoreReportFragments();
            break;

          case 13:
            tcReportTitle.Blocks.Remove(paraNetworkName);
            CreateAssignVolumeStoreReportFragments();
            break;
        }

        HandleDisplayPopups(false);

        // Scans the top-level Sections in document order and takes the ContentVisual of the first
        // BitmappableBlockUIContainer. The inner break leaves the current section and the outer
        // break stops the scan; blocks that are not Sections are skipped.
        foreach (Block block in document.Blocks)
        {
          if (!(block is Section)) continue;

          foreach (var item in ((Section)block).Blocks)
          {
            if (item is BitmappableBlockUIContainer)
            {
              document_visual = ((BitmappableBlockUIContainer)item).ContentVisual;
              break;
            }
          }

          if (document_visual != null) break;
        }

        if (document_visual != null)
        {
          // With no minimum width set yet (NaN), the page takes the visual's width plus a 50-unit
          // margin, so a visual 1200 wide gives 1250.
          if (double.IsNaN(document.MinPageWidth))
          {
            document.MinPageWidth = document_visual.Width + 50;
          }
          else if (!double.IsNaN(document_visual.Width))
          {
            // With a width already set, the larger value wins: starting from 1100, a visual 980
            // wide leaves it at 1100, while a visual 1200 wide raises it to 1250.
            document.MinPageWidth = Math.Max(document.MinPageWidth, document_visual.Width + 50);
          }
        }
      }
      finally
      {
        // Runs even when a builder throws, so the cursor does not stay on wait and the status code
        // returns to Ready; the status text set earlier is not reset here.
        Mouse.OverrideCursor = null;

        if (MyMainWindow != null)
          MyMainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
      }
    }
    #endregion
  }
}
