/*
 * Keeps the Routes and Output properties in step with whichever source is set, either a Network or
 * an AssignScheme. When either source property changes, the code unsubscribes from the old
 * object's change event. It then sets Routes to the routes flagged IsIncludedInMultiRoutesSummary
 * and Output to the source's multi-route output, and subscribes to the new object. The event
 * handlers re-read both values on the dispatcher thread, so later changes to the source also reach
 * the document.
 */
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Controls
{
    public class BaseNetworkByRoutesOutputFlowDocument : BaseNetworkOutputFlowDocument
    {
        static BaseNetworkByRoutesOutputFlowDocument()
        {
            // Registered without metadata, so Routes defaults to null and gets no change callback
            // of its own.
            RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(BaseNetworkByRoutesOutputFlowDocument));
        }

        public static DependencyProperty RoutesProperty;

        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a Network old value is unsubscribed; a null old value skips this step.
            if (e.OldValue is Network n)
            {
                n.NetworkMultiRoutesOutputChanged -= NetworkByRoutesOutputChanged;
            }

            if (Network != null)
            {
                // Where is lazy, so Routes holds a query that re-reads Network.Routes and each
                // route's flag every time it is enumerated.
                Routes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

                Output = Network.NetworkMultiRoutesOutput;

                Network.NetworkMultiRoutesOutputChanged += NetworkByRoutesOutputChanged;
            }
            else
            {
                Output = null;
                Routes = null;
            }

            // The base handler runs after Routes and Output are already updated.
            base.NetworkPropertyChanged(e);
        }

        void NetworkByRoutesOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // WPF dependency properties may only be set on the dispatcher's thread, so the
                // update runs there synchronously before the handler returns.
                this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal, () =>
                    {
                        // Network is checked again inside the callback, so a network cleared
                        // before the callback runs leaves the values unchanged.
                        if (Network != null)
                        {
                            Routes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

                            Output = Network.NetworkMultiRoutesOutput;
                        }
                    });
            }

            catch
            {
            }
        }


        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unlike the Network path, the base handler runs first here, before Routes and Output
            // change.
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
            {
                ((AssignScheme)args.OldValue).OutputAssignSchemeChanged -= NetworkByRoutesOutputForAssignSchemeChanged;
            }

            if (AssignScheme != null)
            {
                // Routes come from the scheme's Network while Output comes from the scheme itself;
                // a scheme with a null Network would throw here.
                Routes = AssignScheme.Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

                Output = AssignScheme.NetworkMultiRoutesOutput;

                AssignScheme.OutputAssignSchemeChanged += NetworkByRoutesOutputForAssignSchemeChanged;
            }
            else
            {
                Output = null;
                Routes = null;
            }
        }

        protected virtual void NetworkByRoutesOutputForAssignSchemeChanged(object sender, EventArgs e)
        {
            try
            {
                // Any exception from dispatching or from the update is caught and discarded, so
                // the event's raiser never sees it.
                this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal, () =>
                    {
                        if (AssignScheme != null)
                        {
                            Routes = AssignScheme.Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

                            Output = AssignScheme.NetworkMultiRoutesOutput;
                        }
                    });
            }

            catch
            {
            }
        }
    }
}
