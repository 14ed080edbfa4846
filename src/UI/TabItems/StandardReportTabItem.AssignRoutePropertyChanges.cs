/*
 * Keeps this report tab's event subscriptions in step with whichever assign scheme, volume bin,
 * route or network site is currently bound. Each handler receives the old and new values of a
 * dependency property change. It first detaches the settings handler and the data-event handlers
 * from the old object, then, if the new value is not null, attaches them to the new one. ReportID
 * and FragmentList choose which events are hooked: output fragments hook output-change events,
 * input-only fragments hook submit events, and an empty list hooks only the settings event. The
 * detach branches mirror the attach branches, so FragmentList must yield the same branch at detach
 * time as it did at attach time, or a handler stays attached.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for StandardReportTabItem. This tabitem combines all standardreports except doublestandardreportTabitem.
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// The handlers below read this through Any, so it must be non-null before they run, except
        /// where a ReportID check of 215, 415 or 125 decides the branch first.
        /// </summary>
        private IEnumerable<StandardReportFragmentSetting> FragmentList;


        #region "Changed events SI data handling"

        private void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is AssignScheme)
            {
                // Paired with the add further down, so replacing one scheme with another leaves a
                // single settings subscription rather than two.
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                AssignScheme scheme = ((AssignScheme)args.OldValue);

                // Reports 215 and 415 listen to both output and submit events whatever the
                // fragments are, and this branch must match the attach branch below.
                if (ReportID == 215 || ReportID == 415)
                {
                    scheme.OutputAssignSchemeChanged -= StandardReport_AssignSchemeOutputChanged;
                    scheme.ChangesSubmitted -= StandardReport_AssignSchemeInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                    scheme.OutputAssignSchemeChanged -= StandardReport_AssignSchemeOutputChanged;
                else if (FragmentList.Any())
                    scheme.ChangesSubmitted -= StandardReport_AssignSchemeInputChanged;
            }

            // With a null scheme the tab stays detached from every event, including settings
            // changes.
            if (AssignScheme == null)
                return;

            // Hooked before the branch, so it is attached even when FragmentList is empty and no
            // data event is hooked.
            UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;

            if (ReportID == 215 || ReportID == 415)
            {
                AssignScheme.OutputAssignSchemeChanged += StandardReport_AssignSchemeOutputChanged;
                AssignScheme.ChangesSubmitted += StandardReport_AssignSchemeInputChanged;

            }
            else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                AssignScheme.OutputAssignSchemeChanged += StandardReport_AssignSchemeOutputChanged;
            else if (FragmentList.Any())
                AssignScheme.ChangesSubmitted += StandardReport_AssignSchemeInputChanged;

        }

        private void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is AssignVolumeBin)
            {
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                // A volume bin has only a submit event here, so any non-empty list qualifies; for
                // 215 or 415 the short-circuit skips reading FragmentList.
                if (ReportID == 215 || ReportID == 415 || FragmentList.Any())
                    ((AssignVolumeBin)args.OldValue).ChangesSubmitted -= StandardReport_AssignVolumeBinInputChanged;

            }

            if (AssignVolumeBin == null)
                return;

            UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;

            if (ReportID == 215 || ReportID == 415 || FragmentList.Any())
            {
                AssignVolumeBin.ChangesSubmitted += StandardReport_AssignVolumeBinInputChanged;

            }
        }

        private void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is SI.Data.Route)
            {
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                // Routes have no report-specific case, and output fragments take precedence over
                // input ones exactly as in the attach code below.
                if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                    ((SI.Data.Route)args.OldValue).RouteOutputChanged -= StandardReport_RouteOutputChanged;

                else if (FragmentList.Any())
                    ((SI.Data.Route)args.OldValue).ChangesSubmitted -= StandardReport_RouteInputChanged;
            }

            if (Route == null)
                return;

            UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;

            if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                Route.RouteOutputChanged += StandardReport_RouteOutputChanged;

            else if (FragmentList.Any())
                Route.ChangesSubmitted += StandardReport_RouteInputChanged;
        }

        private void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is NetworkSite)
            {
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                // Report 125 hooks the network site's output event and the submit events of both
                // its Site and Network members.
                if (ReportID == 125)
                {
                    ((NetworkSite)args.OldValue).OutputsetChanged -= StandardReport_NetworkSiteOutputChanged;
                    ((NetworkSite)args.OldValue).Site.ChangesSubmitted -= StandardReport_SiteInputChanged;
                    ((NetworkSite)args.OldValue).Network.ChangesSubmitted -= StandardReport_NetworkInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                    ((NetworkSite)args.OldValue).OutputsetChanged -= StandardReport_NetworkSiteOutputChanged;

                else if (FragmentList.Any())
                {
                    ((NetworkSite)args.OldValue).Site.ChangesSubmitted -= StandardReport_SiteInputChanged;
                    ((NetworkSite)args.OldValue).Network.ChangesSubmitted -= StandardReport_NetworkInputChanged;
                }
            }

            if (NetworkSite == null)
                return;

            UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;

            // Detaching above uses the same three-way split, so the branch taken here decides what
            // must later be removed.
            if (ReportID == 125)
            {
                NetworkSite.OutputsetChanged += StandardReport_NetworkSiteOutputChanged;
                NetworkSite.Site.ChangesSubmitted += StandardReport_SiteInputChanged;
                NetworkSite.Network.ChangesSubmitted += StandardReport_NetworkInputChanged;
            }
            else if(FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                NetworkSite.OutputsetChanged += StandardReport_NetworkSiteOutputChanged;

            else if (FragmentList.Any())
            {
                // Input submits come from two separate objects, each with its own handler, so both
                // must be hooked for the input-only case.
                NetworkSite.Site.ChangesSubmitted += StandardReport_SiteInputChanged;
                NetworkSite.Network.ChangesSubmitted += StandardReport_NetworkInputChanged;
            }


        }
        #endregion
    }
}
