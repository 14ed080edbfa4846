using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.TabItems;
public partial class UserReportTabItem : ProjectBasedTabItem
{
  /// <summary>
  /// Detect any update to the AssignSchemes property
  /// </summary>
  /// <param name="args"></param>
  private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs args)
  {
    //If necessary, detach any existing assignscheme event handlers
    if (args.OldValue is IEnumerable<AssignScheme> assignSchemesOld)
    {
      if (assignSchemesOld.Any())
      {
        // Both scheme events are released whatever the template holds now, since its fragments
        // may have changed since the handlers were added.
        foreach (var ass in assignSchemesOld)
        {
          ass.OutputAssignSchemeChanged -= UserReport_AssignSchemeOutputChanged;
          ass.ChangesSubmitted -= UserReport_SchemeInputChanged;
        }

        //Detach any global option changed handler
        UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_AssignNetworkReportMCsChanged;
      }
    }

    // An empty or null new set leaves the global options handler detached, because it was removed
    // together with the old scheme handlers.
    if (AssignSchemes == null)
      return;
    if (!AssignSchemes.Any())
      return;

    // Attach assignscheme handlers
    if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportDataType == enumSIReportDataType.Output))
    {
      foreach (var ass in AssignSchemes)
        ass.OutputAssignSchemeChanged += UserReport_AssignSchemeOutputChanged;
    }
    else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
    {
      foreach (var ass in AssignSchemes)
        ass.ChangesSubmitted += UserReport_SchemeInputChanged;
    }

    //Detach other networkoutput handlers
    if (Networks != null)
      if (Networks.Any())
      {
        // Network, route and site handlers are only ever removed here, so a report bound to
        // schemes stops refreshing on those sources.
        foreach (var n in Networks)
        {
          n.NetworkMultiRoutesOutputChanged -= UserReport_NetworkMultiRoutesOutputChanged;
          n.NetworkOutputChanged -= UserReport_NetworkOutputChanged;
        }
      }

    //Detach route output handlers
    if (Routes != null)
      if (Routes.Any())
        foreach (var r in Routes)
          r.RouteOutputChanged -= UserReport_RouteOutputChanged;

    //Detach network site output changed handlers
    if (NetworkSites != null)
      if (NetworkSites.Any())
        foreach (var site in NetworkSites)
          site.OutputsetChanged -= UserReport_NetworkSiteOutputChanged;

    // Attached only after the new schemes are confirmed non-empty, matching the detach that
    // happens only when the old set was non-empty.
    UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_AssignNetworkReportMCsChanged;
  }

  /// <summary>
  /// Close all popups and store the popup state list, and any other visual
  /// effects that are only appropriate while the content control has the focus.
  /// </summary>
  /// <param name="bSaving">True if we are about to save the current state.</param>
  private void HandleDisplayPopups(bool bSaving)
  {
    foreach (var block in document.Blocks)
    {
      if (block is Section)
      {
        foreach (var subBlock in ((Section)block).Blocks)
        {
          if (!(subBlock is BitmappableBlockUIContainer)) continue;
          var container = (BitmappableBlockUIContainer)subBlock;
          var visual = container.ContentVisual;
          if (visual is not NetworkDisplay) continue;
          var disp = (NetworkDisplay)visual;

          if (bSaving)
          {
            // Each network display adds one entry, so the list length equals the number of
            // displays found in this pass.
            var c = disp.CapturePopupState();
            if (sPopupStates == null)
              sPopupStates = new List<List<SimpleDisplayLinkPopupInfo>>();
            sPopupStates.Add(c);
          }
          else
          {
            // Restoring stops at the first display once the saved list is null or empty, so
            // displays beyond the saved count keep their current popups.
            if (sPopupStates == null) return;
            if (sPopupStates.Count == 0) return;
            // States are consumed in document order, so the restore walk must visit displays in
            // the same order as the save walk that built the list.
            var states = sPopupStates.First();
            disp.RestorePopups(states);
            sPopupStates.RemoveAt(0);
            if (sPopupStates.Count != 0) continue;
            // Once every saved state has been used, the list is reset to null so the next save
            // starts a fresh list rather than appending to old entries.
            sPopupStates = null;
            disp.SetOpenPopupsButtonState();
          }
        }
      }
    }
  }

  private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
  {
    FocusOnContent();
    return;
  }
}
