/*
 * Keeps a WPF report tab in step with a network's multi-routes output. When the bound network
 * changes, the tab moves its output-changed handler from the old network to the new one. Whenever
 * output is present or changes, the report is rebuilt on the control's dispatcher. The title area
 * also gets a subtitle chosen by the network's summary option.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class NetworkRouteOutputBasedTabItem : NetworkOutputBasedTabItem
    {
        /// <summary>
        /// Yields null while no network is bound.
        /// </summary>
        public NetworkOutput MultiRoutesOutput
        {
            get
            {
                if (Network == null) return null;
                return Network.NetworkMultiRoutesOutput;
            }
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Unhooking the old network stops its later output changes from rebuilding this tab's
            // report.
            if (args.OldValue != null)
            {
                (args.OldValue as Network).NetworkMultiRoutesOutputChanged -= Network_NetworkMultiRoutesOutputChanged;
            }

            if (Network != null)
            {
                Network.NetworkMultiRoutesOutputChanged += Network_NetworkMultiRoutesOutputChanged;
            }

            // Builds the report at once when the new network already has output, since no change
            // event will announce it.
            if ( Network != null &&  Network.NetworkMultiRoutesOutput != null )
            {
                PopulateReport();
	        }
        }

        /// <summary>
        /// Invoke marshals the rebuild onto the UI thread synchronously; Network is checked again
        /// inside because it may be cleared before the delegate runs.
        /// </summary>
        protected virtual void Network_NetworkMultiRoutesOutputChanged(object sender, EventArgs e)
        {
            try
            {
                (Dispatcher).Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (Network == null)
                    {
                        return;
                    }

                    PopulateReport();
                }));
            }
            catch
            {
            }
        }

        protected override void PopulateReport()
        {
        }

        protected override void AddTitleAndType(System.Windows.Documents.Paragraph paragraph)
        {
            base.AddTitleAndType(paragraph);
            paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());

            string st;

            // Option 2 picks the approaches subtitle, option 3 the sites subtitle, and any other
            // value adds an empty string after the line break.
            if (Network != null)
            {
                if (Network.MultiRoutesSummaryOption == 2)
                {
                    st = TryFindResource("networkroute_outputreport_subtitle_approaches") as string;
                }
                else if (Network.MultiRoutesSummaryOption == 3)
                {
                    st = TryFindResource("networkroute_outputreport_subtitle_sites") as string;
                }
                else
                {
                    st = "";
                }

                paragraph.Inlines.Add(st);
            }
        }
    }
}
