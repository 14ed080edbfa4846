/*
 * Handles changes to the report option, site and network dependency properties of
 * StandardReportTabItem. A new report option narrows the stored fragment settings to the visible
 * fragment for that option, but only for the report IDs listed in its switch. A new site or
 * network has this tab's handlers removed from the previous object and added to the new one. Which
 * change events are watched depends on the report ID, the report type and whether FragmentList
 * holds output fragments. Both choices read FragmentList as it stands at the moment the property
 * changes.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for StandardReportTabItem.xaml
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {

        private void ReportOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Zero means no option is chosen, and FragmentList is then left as it was.
            if (ReportOption == 0)
            {
                return;
            }
            // Integer division drops the last two digits to give the report ID: an option of 10203
            // gives 102. The full option value is still used as the fragment ID below.
            int tempID = ReportOption / 100; // Can use the regions created to define their IDs for the switch statement
            switch (tempID)
            {
                // Only these report IDs rebuild FragmentList. For any other ID, FragmentList stays
                // unchanged.
                case 102:
                case 105:
                case 106:
                case 118:
                case 129:
                case 130:
                case 203:
                case 204:
                case 207:
                case 208:
                case 213:
                case 216:
                case 304:
                case 305:
                case 307:
                case 308:
                case 309:
                case 407:
                case 408:
                case 409:
                case 411:
                case 412:

                    // Finds the settings of the report whose ID was derived above. It keeps only
                    // those fragment settings whose ReportFragmentID equals the full option and
                    // that are marked visible.
                    FragmentList = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == tempID)
                        .StandardReportFragmentSettings.Where(s =>
                    {
                        if (s.ReportFragmentID != ReportOption)
                        {
                            return false;
                        }
                        return s.Visible; // Get the FragmentSettings out
                    });
                    break;
            }
        }

        private void MovementClassPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        // Site/Network property changed functions; Switch statement on the selected tab item; Removes the previous events, adds the new ones
        private void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old value is unhooked first, so a tab moved to another site stops reacting to
            // the previous one.
            AlroVex.SI.Data.Site _Site = args.OldValue as AlroVex.SI.Data.Site;
            if (_Site != null)
            {
                // The settings handler is removed here and added again below, so moving from one
                // site to another leaves a single subscription rather than two.
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                // Report 125 listens for both output changes and submitted input changes. Other
                // reports get one event, with output taking precedence over input. An empty
                // FragmentList subscribes to no site event at all.
                if (ReportID == 125)
                {
                    _Site.OutputsetChanged -= StandardReport_SiteOutputChanged;
                    _Site.ChangesSubmitted -= StandardReport_SiteInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                {
                    _Site.OutputsetChanged -= StandardReport_SiteOutputChanged;
                }
                else if (FragmentList.Any())
                {
                    _Site.ChangesSubmitted -= StandardReport_SiteInputChanged;
                }
            }

            if (Site != null)
            {
                UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;
                // These are the same tests as in the removal above. The handlers attached here
                // therefore match those later detached, as long as ReportID and FragmentList have
                // not changed in between.
                if (ReportID == 125)
                {
                    Site.OutputsetChanged += StandardReport_SiteOutputChanged;
                    Site.ChangesSubmitted += StandardReport_SiteInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                {
                    Site.OutputsetChanged += StandardReport_SiteOutputChanged;
                }
                else if (FragmentList.Any())
                {
                    Site.ChangesSubmitted += StandardReport_SiteInputChanged;
                }
            }
        }
        private void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            SI.Data.Network _Network = args.OldValue as SI.Data.Network;
            if (_Network != null) // Remove from old network
            {
                UserSettingsManager.StandardReportSettings_Changed -= StandardReport_FragmentListChanged;
                // Reports 215 and 415 take both the output handler and the input handler, as
                // report 125 does for sites.
                if (ReportID == 215 || ReportID == 415)
                {
                    _Network.NetworkOutputChanged -= StandardReport_NetworkOutputChanged;
                    _Network.ChangesSubmitted -= StandardReport_NetworkInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                {
                    // Network-by-routes reports use the multi-routes output event and its handler
                    // in place of the plain network output event.
                    if (StandardReportOption == StandardReportType.NetworkByRoutes)
                    {
                        _Network.NetworkMultiRoutesOutputChanged -= StandardReport_NetworkMultiRoutesOutputChanged;
                    }
                    else
                    {
                        _Network.NetworkOutputChanged -= StandardReport_NetworkOutputChanged;
                    }
                }
                else if (FragmentList.Any())
                {
                    // For network-by-routes reports, submitted changes go to a handler specific to
                    // routes.
                    if (StandardReportOption == StandardReportType.NetworkByRoutes)
                    {
                        _Network.ChangesSubmitted -= StandardReport_NetworkMultiRoutesInputChanged;
                    }
                    else
                    {
                        _Network.ChangesSubmitted -= StandardReport_NetworkInputChanged;
                    }
                }
            }

            if (Network != null) // Add to new network
            {
                // The settings handler is added back after being removed above, which keeps a
                // single subscription when switching between networks.
                UserSettingsManager.StandardReportSettings_Changed += StandardReport_FragmentListChanged;
                // Mirrors the removal branches for the new network, so the same tests choose the
                // same events and handlers.
                if (ReportID == 215 || ReportID == 415)
                {
                    Network.NetworkOutputChanged += StandardReport_NetworkOutputChanged;
                    Network.ChangesSubmitted += StandardReport_NetworkInputChanged;
                }
                else if (FragmentList.Any(o => o.ReportDataType == enumSIReportDataType.Output))
                {
                    if (StandardReportOption == StandardReportType.NetworkByRoutes)
                    {
                        Network.NetworkMultiRoutesOutputChanged += StandardReport_NetworkMultiRoutesOutputChanged;
                    }
                    else
                    {
                        Network.NetworkOutputChanged += StandardReport_NetworkOutputChanged;
                    }
                }
                else if (FragmentList.Any())
                {
                    if (StandardReportOption == StandardReportType.NetworkByRoutes)
                    {
                        Network.ChangesSubmitted += StandardReport_NetworkMultiRoutesInputChanged;
                    }
                    else
                    {
                        Network.ChangesSubmitted += StandardReport_NetworkInputChanged;
                    }
                }
            }
        }
    }
}
