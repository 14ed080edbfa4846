/*
 * Exposes the output of each of two routes and rebuilds a report when either route or its output
 * changes. RoutePropertyChanged and Route2PropertyChanged take the old value from the event args
 * and move the output-changed subscription from that old route to the new one. They populate at
 * once if the new route already has output. Later output-changed events are run on the UI thread
 * before PopulateReport is called. PopulateReport and AddTitleAndType do little here and are meant
 * to be overridden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.TabItems.Route;
using AlroVex.SI.Resources;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls
{
    public class TwoRouteOutputBasedTabItem : TwoRouteBasedTabItem
    {
        public NetworkOutput Output
        {
            get { return Route == null ? null : Route.RouteOutput; }
        }

        public NetworkOutput Output2
        {
            get { return Route2 == null ? null : Route2.RouteOutput; }
        }

        #region Populate Report

        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.RoutePropertyChanged(args);

            // Detaching from the old route first stops a replaced route from still rebuilding this
            // tab's report.
            if (args.OldValue != null)
                (args.OldValue as AlroVex.SI.Data.Route).RouteOutputChanged -= Route_RouteOutputChanged;

            if (Route != null)
            {
                Route.RouteOutputChanged += Route_RouteOutputChanged;
                // A route without output yet is still subscribed; its first output-changed event
                // does the populate.
                if (Route.RouteOutput != null)
                    PopulateReport();
            }
        }

        protected override void Route2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.Route2PropertyChanged(args);

            if (args.OldValue != null)
                (args.OldValue as AlroVex.SI.Data.Route).RouteOutputChanged -= Route2_RouteOutputChanged;

            if (Route2 != null)
            {
                Route2.RouteOutputChanged += Route2_RouteOutputChanged;
                if (Route2.RouteOutput != null)
                    PopulateReport();
            }
        }

        protected virtual void Route_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke is synchronous, so the raising thread waits for the rebuild. Route is
                // checked again inside because it may have been cleared by then. The empty catch
                // discards any exception.
                Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    (Action)
                    (() =>
                    {
                        if (Route != null)
                            PopulateReport();
                    }));
            }
            catch { }
        }

        protected virtual void Route2_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    (Action)
                    (() =>
                    {
                        if (Route2 != null)
                            PopulateReport();
                    }));
            }
            catch { }
        }

        /// <summary>
        /// Empty hook. All three paths above end here, so without an override nothing is drawn.
        /// </summary>
        protected virtual void PopulateReport()
        {

        }

        /// <summary>
        /// Only clears the inlines, so overrides that call it start from an empty paragraph.
        /// </summary>
        protected virtual void AddTitleAndType(Paragraph paragraph)
        {
            paragraph.Inlines.Clear();
        }

        #endregion
    }
}
