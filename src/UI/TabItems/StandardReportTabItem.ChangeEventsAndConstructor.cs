/*
 * Rebuilds the standard report in this tab when the project data it depends on changes, switching
 * between the document viewer and a message text. Each change handler runs on the UI dispatcher at
 * ContextIdle priority and either shows DocumentViewer, hides ProcessMessage and calls
 * CreateReport, or hides the viewer and shows the message, depending on StandardReportOption and
 * ReportID. Output-changed handlers always rebuild; input-changed handlers rebuild only for the
 * report options tied to that input. UpdateSchemeOutputBasedReport makes the same choice by
 * checking that the matching output exists on a given AssignScheme.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using System.Windows.Controls.Ribbon;
namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem: ProjectBasedTabItem
    {
        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes any mouse button press on the document to FocusOnContent; Dispose detaches
            // this handler from document.MouseDown again.
            FocusOnContent();
        }

        private void StandardReport_FragmentListChanged(object sender, EventArgs e)
        {
            // A fragment list change only rebuilds the report; unlike the other handlers it leaves
            // the visibility of DocumentViewer and ProcessMessage as it is.
            try
            {
                // Dispatcher.Invoke is synchronous: the raising thread waits until CreateReport
                // has run on the UI thread, queued behind work of higher priority such as layout
                // and input. Any exception from it is caught below and discarded, so the event
                // raiser never sees it.
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () => CreateReport());
            }
            catch (Exception)
            {
            }
        }

        private void StandardReport_SiteInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // The report is built when the option is AssignScheme or AssignNetworkSites,
                    // unless ReportID is 415, which the next branch takes instead; both branches
                    // do the same steps.
                    if ((StandardReportOption == StandardReportType.AssignScheme || StandardReportOption == StandardReportType.AssignNetworkSites) && ReportID != 415)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else if (StandardReportOption == StandardReportType.AssignNetwork || StandardReportOption == 9 || StandardReportOption == StandardReportType.AssignNetworkByRoutes || ReportID == 415)
                    {
                        // Reached for AssignNetwork, option 9, AssignNetworkByRoutes, or ReportID
                        // 415 with any option; for example ReportID 415 with option AssignScheme
                        // fails the first test but passes here, so the report is still built.
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        // Any other option hides the report; the message keeps whatever Style and
                        // Text an earlier handler gave it, since none are set here.
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_SiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Site output changes rebuild the report for every option, with no check of
                    // StandardReportOption or ReportID.
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_NetworkInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Only AssignScheme and AssignNetwork reports are rebuilt on network input;
                    // any other option shows the network message instead.
                    if (StandardReportOption == StandardReportType.AssignScheme || StandardReportOption == StandardReportType.AssignNetwork)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                        // Style and text are looked up as resources; TryFindResource returns null
                        // when a key is missing, and the as-casts then leave Style or Text null
                        // rather than throwing.
                        ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
                        ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as string;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_NetworkOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_NetworkMultiRoutesOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Multi-route output rebuilds the report whatever option is selected, the same
                    // as the other output handlers.
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_NetworkMultiRoutesInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Only AssignNetworkByRoutes reports are rebuilt on multi-route input; the
                    // fallback uses the same message style and text as the network input handler.
                    if (StandardReportOption == StandardReportType.AssignNetworkByRoutes)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                        ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
                        ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as string;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_NetworkSiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }

        private void StandardReport_RouteInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Route input rebuilds only AssignNetworkSites reports; other options hide the
                    // viewer without setting the message text.
                    if (StandardReportOption == StandardReportType.AssignNetworkSites)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_AssignSchemeInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Rebuilds only when StandardReportOption is 9, the same value that
                    // UpdateSchemeOutputBasedReport pairs with a route output check.
                    if (StandardReportOption == 9)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_AssignVolumeBinInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    // Volume-bin input follows the same rule as scheme input: rebuild for option
                    // 9, otherwise hide the report behind the message.
                    if (StandardReportOption == 9)
                    {
                        DocumentViewer.Visibility = Visibility.Visible;
                        ProcessMessage.Visibility = Visibility.Collapsed;
                        CreateReport();
                    }
                    else
                    {
                        DocumentViewer.Visibility = Visibility.Collapsed;
                        ProcessMessage.Visibility = Visibility.Visible;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }
        private void StandardReport_AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.ContextIdle, () =>
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                });
            }
            catch (Exception)
            {
            }
        }

        #region Contructors
        public StandardReportTabItem()
        {
            InitializeComponent();
            // An infinite ColumnWidth keeps flow content in one column as wide as the viewer
            // instead of splitting it into several narrow columns; it is set after
            // InitializeComponent because document exists only once the markup has been loaded.
            document.ColumnWidth = Double.PositiveInfinity; 
        }
        #endregion
        /// <summary>
        /// Unlike the event handlers this runs directly on the calling thread, with no dispatcher
        /// call and no exception handling. A null scheme leaves the display unchanged.
        /// </summary>
        private void UpdateSchemeOutputBasedReport(AssignScheme scheme)
        {
            if (scheme == null)
            {
                return;
            }
            // Each of the first five branches pairs an option with the output it needs, and the
            // report is built only when that output exists on the scheme.
            if (StandardReportOption == StandardReportType.AssignScheme && scheme.OutputAssignScheme != null)
            {
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Collapsed;
                CreateReport();
            }
            else if (StandardReportOption == StandardReportType.AssignNetwork && scheme.NetworkOutput != null)
            {
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Collapsed;
                CreateReport();
            }
            else if (StandardReportOption == 9 && Route != null && scheme.GetRouteOutput(Route) != null)
            {
                // Reached only with a current Route whose output the scheme holds; Route is tested
                // first, so GetRouteOutput is never called with null.
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Collapsed;
                CreateReport();
            }
            else if (StandardReportOption == StandardReportType.AssignNetworkSites && NetworkSite != null && scheme.GetNetworkSiteOutputset(NetworkSite) != null)
            {
                // As with Route, NetworkSite is checked for null before GetNetworkSiteOutputset is
                // called.
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Collapsed;
                CreateReport();
            }
            else if (StandardReportOption == StandardReportType.AssignNetworkByRoutes && Network.HasRoute && scheme.HasNetworkMultiRoutesOutput)
            {
                // Needs both a network that has a route and multi-route output on the scheme.
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Collapsed;
                CreateReport();
            }
            else if (StandardReportOption == StandardReportType.AssignScheme || StandardReportOption == StandardReportType.AssignNetwork || StandardReportOption == 9 || StandardReportOption == StandardReportType.AssignNetworkSites || StandardReportOption == StandardReportType.AssignNetworkByRoutes)
            {
                // Reached when the option is one of the five but its output is missing. ReportID
                // 415 is built anyway; for example AssignNetwork with a null NetworkOutput and
                // ReportID 415 still calls CreateReport. An option outside these five leaves the
                // display as it was.
                if (ReportID == 415)
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;
                    CreateReport();
                }
                else
                {
                    // Otherwise the report is hidden and the network message is shown in its
                    // place.
                    DocumentViewer.Visibility = Visibility.Collapsed;
                    ProcessMessage.Visibility = Visibility.Visible;
                    ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
                    ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as string;
                }
            }
        }

        public override void Dispose()
        {
            // The base class is disposed first, then this tab's inner objects, before the click
            // handler is detached and the data references are cleared.
            base.Dispose();
            DisposeInnerObjects();
            document.MouseDown -= Document_MouseButtonDown;
            // Clearing Site, Network, Route and NetworkSite drops this tab's references to the
            // project data it reported on.
            Site = null;
            Network = null;
            Route = null;
            NetworkSite = null;
        }

        private void StandardReportOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }
        /// <summary>
        /// Only the first settings entry whose ReportID matches is used, and only its fragments
        /// marked Visible are kept in FragmentList.
        /// </summary>
        private void ReportIDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            //Get the StandardReport fragment settings for the current report.

            FragmentList = UserSettingsManager.StandardReportSettings.FirstOrDefault(
                r => r.ReportID == ReportID).StandardReportFragmentSettings.Where(s => s.Visible);


        }

    }
}
