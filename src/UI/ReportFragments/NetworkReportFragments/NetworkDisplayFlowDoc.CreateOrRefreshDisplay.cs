/*
 * Rebuilds the network display shown in this flow document, then decides which note, legend and
 * footnote sections of the parent FlowDocument are present. Open popup state is captured from the
 * old display before it is disposed, and handed to the new display later through
 * CreatePopupDisplayBlueText. Display flags come from UserRepTemplateReportFragment when it is
 * set, and otherwise from standard report fragment settings looked up by report ID. Sections are
 * added or removed through the local ShowSection and HideSection helpers. Their anchor lists keep
 * the sections in a fixed relative order across repeated calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments {

  public partial class NetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument {

    #region constructor, flow document population and event handlers

    /// <summary>
    /// Safe to call repeatedly: each call replaces the previous display. When Network is null the
    /// method returns after disposal, so no new display is added and no note section is shown or
    /// hidden.
    /// </summary>
    public void CreateOrRefreshDisplay() {
      List<SimpleDisplayLinkPopupInfo> popupState = null;
      if (display != null)
        popupState = display.CapturePopupState();
      DisposeNetworkDisplay();

      // Returning here leaves every note section exactly as the previous call left it.
      if (Network == null)
        return;

      int movementDisplayId = MovementDisplayInfo.Movementdisplay_id;
      isMovementDisplay = IsMovementDisplay;
      display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, isMovementDisplay);
      display.HorizontalAlignment = HorizontalAlignment.Left;
      display.SelectedNetworkSite = SelectedNetworkSite;
      display.MCClass = MCClass;
      display.MovementDisplayInfo = MovementDisplayInfo;
      display.ShowArrivalValues = ShowArrivalValues;
      display.ShowInputValues = ShowInputValues;
      display.Network = Network;
      // The copy source is four times the on-screen size in each dimension. For example, a 300 by
      // 200 display copies at 300 by 200 from a 1200 by 800 source.
      _bitmappableContainer = new BitmappableBlockUIContainer(display) {
        PreferredCopyWidth = display.Width,
        PreferredCopyHeight = display.Height,
        PreferredCopySourceWidth = display.Width * 4,
        PreferredCopySourceHeight = display.Height * 4
      };

      // MinPageWidth only grows, to the display width plus a 50 unit margin. For example, 400 with
      // a 500-wide display becomes 550. On the first call (NaN) it takes display.Width + 50
      // directly, which stays NaN if the width is NaN.
      if (double.IsNaN(MinPageWidth))
        MinPageWidth = display.Width + 50;
      else if (!double.IsNaN(display.Width))
        MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);

      sectionContainer.Blocks.Add(_bitmappableContainer);

      // Check whether the display has diagrams
      bool hasFnDict = display.fnDict.Count > 0;

      // Check whether a network site has been selected
      bool networkSiteSelected = SelectedNetworkSite != null;

      // Check whether the selected site belongs to a CCG
      bool ccgSiteSelected = networkSiteSelected &&
                             SelectedNetworkSite.Network.NetworkSites.Any(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id);

      // Is the movement class missing from the sites shown?
      bool mcClassMissing;
      // With MCClass 0 (no class filter) nothing is missing. Otherwise the first check is whether
      // the selected site has no movement record of that class. If the selected site does have
      // one, the next check is whether no site in its CCG group has one. Failing both, the flag is
      // true only for display ids 10 and 11.
      if (MCClass != 0 && networkSiteSelected &&
          !SelectedNetworkSite.Site.SortedExistingMovVehODs.Any(s => s.ExistingMovVehODMCs.Any(m => m.MC_class == MCClass)))
        mcClassMissing = true;
      else if (MCClass != 0 && ccgSiteSelected &&
               !SelectedNetworkSite.Network.NetworkSites
                                   .Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id)
                                   .Any(n => n.Site.SortedExistingMovVehODs.Any(s => s.ExistingMovVehODMCs.Any(m => m.MC_class == MCClass))))
        mcClassMissing = true;
      else if (MCClass != 0)
        mcClassMissing = movementDisplayId == 11 || movementDisplayId == 10;
      else
        mcClassMissing = false;

      // Applies only to display 32. The flag is true when the selected site is not USERGIVEN, or
      // when no site in the network is USERGIVEN. In a mixed network where some non-USERGIVEN site
      // carries MCClass, it is true only if no USERGIVEN site has a record of that class. For
      // example, a USERGIVEN site without the class plus another site with it gives true.
      bool sitesWithoutMCClass;
      if (movementDisplayId == 32 && networkSiteSelected &&
          SelectedNetworkSite.Site.Sitecontroltype != enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN)
        sitesWithoutMCClass = true;
      else if (movementDisplayId == 32 &&
               Network.NetworkSites.All(s => s.Site.Sitecontroltype != enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN))
        sitesWithoutMCClass = true;
      else if (movementDisplayId == 32 && MCClass != 0 &&
               Network.NetworkSites.Any(s => s.Site.Sitecontroltype != enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN) &&
               Network.NetworkSites.Where(s => s.Site.Sitecontroltype != enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN)
                      .Any(s => s.Site.SortedExistingMovVehODs.Any(m => m.ExistingMovVehODMCs.Any(v => v.MC_class == MCClass))) &&
               Network.NetworkSites.Any(s => s.Site.Sitecontroltype == enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN))
        sitesWithoutMCClass = Network.NetworkSites.Where(s => s.Site.Sitecontroltype == enumSISiteControlTypes.SISITECONTROLTYPES_USERGIVEN)
                                     .All(s => s.Site.SortedExistingMovVehODs.All(m => m.ExistingMovVehODMCs.All(v => v.MC_class != MCClass)));
      else
        sitesWithoutMCClass = false;

      // Either condition marks the popups as lacking movement class data; the flag is passed to
      // CreatePopupDisplayBlueText below.
      bool noMCClassData = sitesWithoutMCClass || mcClassMissing;

      bool userFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;

      // Takes the first fragment setting of the first standard report whose ReportID matches.
      // Standard (non-template) visibility flags below are all read through this.
      StandardReportFragmentSetting StandardFragmentSetting(int reportId) =>
        UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportId).StandardReportFragmentSettings.FirstOrDefault();

      #region Show/hide notes and legend for particular displays

      // footnote settings of the capacity constrained displays
      bool laneChangesFootnotesVisible = false;
      // Only the flag matching the current display id is read from settings; the others stay
      // false. That is what lets the blue-text branch further down tell the capacity-constrained
      // displays apart.
      bool movementFootnotesVisible = false;
      bool laneFootnotesVisible = false;
      bool approachFootnotesVisible = false;
      bool arrivalFootnotesVisible = false;

      if (movementDisplayId == 31)
        laneChangesFootnotesVisible = StandardFragmentSetting(205).FootnotesVisible;
      else if (movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow33_ApproachFlows_MovementResults_CapacityConstrained)
        movementFootnotesVisible = StandardFragmentSetting(networkSiteSelected ? 128 : 206).FootnotesVisible;
      else if (movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow34_ApproachFlows_LaneResults_CapacityConstrained)
        laneFootnotesVisible = StandardFragmentSetting(networkSiteSelected ? 129 : 207).FootnotesVisible;
      else if (movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow51_ApproachFlow_ArrivalCapacityConstrained)
        arrivalFootnotesVisible = StandardFragmentSetting(networkSiteSelected ? 133 : 217).FootnotesVisible;
      else if (movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow29_Approaches_ApproachResults_CapacityConstrained)
        approachFootnotesVisible = StandardFragmentSetting(208).FootnotesVisible;

      // Four cases: site selected with a movement display reads 105, site selected otherwise reads
      // 130. No site reads 213 or 203 in the same way.
      bool standardFootnotesVisible = networkSiteSelected
                                        ? StandardFragmentSetting(IsMovementDisplay ? 105 : 130).FootnotesVisible
                                        : StandardFragmentSetting(IsMovementDisplay ? 213 : 203).FootnotesVisible;

      // Displays 29, 31, 33, 34 and 51 take their display-level footnote visibility from their own
      // settings instead of the standard one.
      bool isCapacityConstrainedDisplay =
        movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow29_Approaches_ApproachResults_CapacityConstrained ||
        movementDisplayId == 31 ||
        movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow33_ApproachFlows_MovementResults_CapacityConstrained ||
        movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow34_ApproachFlows_LaneResults_CapacityConstrained ||
        movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow51_ApproachFlow_ArrivalCapacityConstrained;
      // Excludes the arrival display (51). That flag decides whether the arrival
      // capacity-constraint blue text is generated in the standard path.
      bool arrivalCapacityConstraintFootnotesVisible = approachFootnotesVisible || laneChangesFootnotesVisible ||
                                                       movementFootnotesVisible || laneFootnotesVisible;
      bool capacityConstrainedFootnotesVisible = arrivalCapacityConstraintFootnotesVisible || arrivalFootnotesVisible;

      // reportFootnotesVisible governs report-wide notes, while displayFootnotesVisible governs
      // notes tied to the display itself (CCG and midblock movement class). The two differ only
      // for capacity-constrained displays without a user template.
      bool reportFootnotesVisible = UserRepTemplateReportFragment != null ? userFootnotesVisible : standardFootnotesVisible;
      bool displayFootnotesVisible = UserRepTemplateReportFragment != null
                                       ? userFootnotesVisible
                                       : (isCapacityConstrainedDisplay ? capacityConstrainedFootnotesVisible : standardFootnotesVisible);

      // Null when sectionContainer is not a direct block of a FlowDocument. In that case
      // ShowSection and HideSection leave the document unchanged.
      FlowDocument parentDocument = sectionContainer.Parent as FlowDocument;

      // Does nothing if the section is already present. Each anchor except the last is tried in
      // order, and the section goes after the first one currently in the document. The last anchor
      // is the unconditional fallback. For example, sectionNAMCInfo goes after sectionCCGInfo when
      // shown, otherwise after sectionMCInfo.
      void ShowSection(Block section, params string[] anchorNames) {
        if (parentDocument == null || parentDocument.Blocks.Contains(section))
          return;
        for (int i = 0; i < anchorNames.Length - 1; i++) {
          Block anchor = FindName(anchorNames[i]) as Block;
          if (anchor != null && parentDocument.Blocks.Contains(anchor)) {
            parentDocument.Blocks.InsertAfter(anchor, section);
            return;
          }
        }
        parentDocument.Blocks.InsertAfter(FindName(anchorNames[anchorNames.Length - 1]) as Block, section);
      }

      void HideSection(Block section) {
        if (parentDocument != null && parentDocument.Blocks.Contains(section))
          parentDocument.Blocks.Remove(section);
      }

      // Display 1 gets the delay control note in black. Every other display gets the lane
      // utilisation note in the note brush, which replaces the black set first.
      void SetDelayControlNote() {
        delayControlNote.Foreground = Brushes.Black;
        if (movementDisplayId == 1)
          delayControlNote.Text = TryFindResource("reportSimpleDisplayNote_DelayControl") as string;
        else {
          delayControlNote.Foreground = TryFindResource("brushTextBlockNote") as SolidColorBrush;
          delayControlNote.Text = TryFindResource("noteLaneUtilisationBlueTextNetworkSite") as string;
        }
      }

      // sites in CCG note
      if (ccgSiteSelected && displayFootnotesVisible) {
        // CCG note is tied to the display's footnote setting and to a selected site whose CCG id
        // other sites share.
        ShowSection(sectionCCGInfo, "sectionMCInfo");
        CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
      }
      else
        HideSection(sectionCCGInfo);

      // movement class note
      if (display.HasNAMovClass && displayFootnotesVisible) {
        ShowSection(sectionNAMCInfo, "sectionCCGInfo", "sectionMCInfo");
        movementClassMessage.Text = TryFindResource("noteMCClassMidblockFlows") as string;
      }
      else
        HideSection(sectionNAMCInfo);

      // short lane note for queue storage ratio displays
      if (reportFootnotesVisible &&
          (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" ||
           MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent")) {
        // The note text depends on whether the network includes short lanes when determining the
        // approach queue storage ratio.
        ShowSection(shortLaneSection, "sectionNAMCInfo", "sectionCCGInfo", "sectionMCInfo");
        Run shortLaneIncluded = (Run)FindName("shortLaneIncluded");
        if (Network.IsShortlaneQueueStorageRatioIncl)
          shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
        else
          shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
      }
      else
        HideSection(shortLaneSection);

      // lane changes note
      if (movementDisplayId == 31 &&
          (UserRepTemplateReportFragment != null ? userFootnotesVisible : laneChangesFootnotesVisible)) {
        ShowSection(sectionLaneChangesInfo, "sectionNAMCInfo", "sectionCCGInfo", "sectionMCInfo");
        laneChangesMessage.Text = TryFindResource("noteApproachValuesLaneChanges") as string;
      }
      else
        HideSection(sectionLaneChangesInfo);

      // diagnostic notes
      if (!MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id) &&
          movementDisplayId == 1 && reportFootnotesVisible) {
        ShowSection(sectionDiagnosticNotes, "sectionContainer");
        footnoteNoColour.Text = TryFindResource("reportSimpleDisplayNote_NoColour") as string;
      }
      else
        HideSection(sectionDiagnosticNotes);

      // legend
      bool userLegendVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;
      bool standardLegendVisible = networkSiteSelected
                                     ? StandardFragmentSetting(IsMovementDisplay ? 105 : 130).LegendVisible
                                     : StandardFragmentSetting(IsMovementDisplay ? 213 : 203).LegendVisible;
      bool legendVisible = UserRepTemplateReportFragment != null ? userLegendVisible : standardLegendVisible;

      // Legend requires both on-display footnotes and a visible legend setting; otherwise
      // sectionLegend is removed.
      if (MovementDisplayHelper.GetShowFootnotes((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id) && legendVisible)
        CreateLegend();
      else
        HideSection(sectionLegend);

      // legend footnotes
      if (reportFootnotesVisible) {
        ShowSection(sectionLegendFootnotes, "sectionLegend", "sectionDiagnosticNotes", "sectionContainer");
        populateLegendFootnotes();
      }
      else
        HideSection(sectionLegendFootnotes);

      // In the standard path, display 51 depends only on its capacity-constrained settings. For
      // example, display 51 with arrivalFootnotesVisible false yields false even if the standard
      // footnotes are on.
      bool popupFootnotesVisible = UserRepTemplateReportFragment != null
                                     ? userFootnotesVisible
                                     : capacityConstrainedFootnotesVisible ||
                                       (movementDisplayId != (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow51_ApproachFlow_ArrivalCapacityConstrained && standardFootnotesVisible);
      // Passes the popup state captured at the start so the new display receives it.
      display.CreatePopupDisplayBlueText(this, popupState, false, popupFootnotesVisible, noMCClassData);

      display.DisplayMC(this);

      // blue text notes for capacity constraint
      if (UserRepTemplateReportFragment != null) {
        // Unlike isCapacityConstrainedDisplay, this set leaves out display 51.
        bool isArrivalCapacityConstraintDisplay =
          movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow29_Approaches_ApproachResults_CapacityConstrained ||
          movementDisplayId == 31 ||
          movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow33_ApproachFlows_MovementResults_CapacityConstrained ||
          movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow34_ApproachFlows_LaneResults_CapacityConstrained;

        if (isArrivalCapacityConstraintDisplay && userFootnotesVisible) {
          ShowSection(sectionDiagnosticNotes, "sectionContainer");
          int reportFragmentId = UserRepTemplateReportFragment.ReportFragmentID;
          // The kind of blue text follows the template fragment ID: 12901 or 20701 give
          // "movement", 12801 or 20601 "lane", 20802 "midblock", any other "lanechanges".
          if (reportFragmentId == 12901 || reportFragmentId == 20701)
            display.CreateArrivalCapacityConstraintBlueText(this, "movement");
          else if (reportFragmentId == 12801 || reportFragmentId == 20601)
            display.CreateArrivalCapacityConstraintBlueText(this, "lane");
          else if (reportFragmentId == 20802)
            display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
          else
            display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
        }
        else
          ArrivalCapConstNotePara.Inlines.Clear();
      }
      else {
        if (arrivalCapacityConstraintFootnotesVisible) {
          ShowSection(sectionDiagnosticNotes, "sectionContainer");
          // Only one capacity flag can be true, so the chain picks by display. For example,
          // display 34 without ShowArrivalValues falls through every test to "lanechanges".
          if (laneFootnotesVisible && ShowArrivalValues)
            display.CreateArrivalCapacityConstraintBlueText(this, "movement");
          else if (movementFootnotesVisible)
            display.CreateArrivalCapacityConstraintBlueText(this, "lane");
          else if (approachFootnotesVisible)
            display.CreateArrivalCapacityConstraintBlueText(this, "midblock");
          else
            display.CreateArrivalCapacityConstraintBlueText(this, "lanechanges");
        }
        else
          ArrivalCapConstNotePara.Inlines.Clear();
      }

      // signal coordination table
      if (movementDisplayId == 32 && legendVisible) {
        // The signal coordination table goes after the nearest present section among legend
        // footnotes, legend and diagnostic notes.
        ShowSection(sectionTableLOS, "sectionLegendFootnotes", "sectionLegend", "sectionDiagnosticNotes", "sectionContainer");
        MovementDisplayHelper.CreateSignalCoordRefTable(this, tableLOSSignalCoord);
      }
      else
        HideSection(sectionTableLOS);

      // constant notes
      if (UserRepTemplateReportFragment != null) {
        // In the template path the section is shown only for displays 1 and 51 with footnotes on
        // and a parent document present.
        if ((movementDisplayId == 1 ||
             movementDisplayId == (int)enumSIResourcesMovementDisplays.mMovementDisplayFlow51_ApproachFlow_ArrivalCapacityConstrained) &&
            userFootnotesVisible && parentDocument != null) {
          ShowSection(sectionConstantNotes, "sectionTableLOS", "sectionLegendFootnotes", "sectionLegend", "sectionDiagnosticNotes", "sectionContainer");
          SetDelayControlNote();
        }
      }
      else if (arrivalFootnotesVisible || (movementDisplayId == 1 && standardFootnotesVisible)) {
        ShowSection(sectionConstantNotes, "sectionTableLOS", "sectionLegendFootnotes", "sectionLegend", "sectionDiagnosticNotes", "sectionContainer");
        SetDelayControlNote();
      }
      else
        HideSection(sectionConstantNotes);

      #endregion Show/hide notes and legend for particular displays

      // footnotes
      if (reportFootnotesVisible && hasFnDict) {
        // Footnotes go at the end of the document rather than after an anchor. Rows are cleared
        // before repopulating so repeated calls do not duplicate them; nothing is shown when the
        // display has no footnote entries.
        if (parentDocument != null && !parentDocument.Blocks.Contains(sectionFootnotes))
          parentDocument.Blocks.InsertAfter(parentDocument.Blocks.LastBlock, sectionFootnotes);
        tablerowgroupFootNote.Rows.Clear();
        PopulateFootnoteTable();
      }
      else
        HideSection(sectionFootnotes);
    }

    #endregion constructor, flow document population and event handlers
  }

}
