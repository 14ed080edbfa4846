/*
 * Keeps the Output property in step with the active source: the assign scheme's network output
 * when an AssignScheme is set, otherwise the Network's own output. When Network or AssignScheme
 * changes, the handlers unhook the old object's change event and hook the new one. Instances of
 * BaseNetworkByRoutesOutputFlowDocument skip that wiring. Each output change rebuilds the document
 * on the dispatcher thread through CreateDocumentContent. When a zone OD selection exists, the
 * fixed and assigned route lists are refilled from it before the rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class BaseNetworkOutputFlowDocument : BaseNetworkFlowDocument
    {
        /// <summary>
        /// Class variables
        /// </summary>
        #region
        public static DependencyProperty OutputProperty = DependencyProperty.Register("Output", typeof(NetworkOutput), typeof(BaseNetworkOutputFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkOutputFlowDocument)s).OnOutputChanged(e)));
        /// <summary>
        /// Setting this runs OnOutputChanged through the registered metadata callback, which
        /// rebuilds the document for any non-null value.
        /// </summary>
        public NetworkOutput Output
        {
            get => (NetworkOutput)GetValue(OutputProperty);
            set => SetValue(OutputProperty, value);
        }
        #endregion

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The base handler still runs first, but the by-routes subclass gets no output wiring
            // from here.
            if (this is BaseNetworkByRoutesOutputFlowDocument)
            {
                return;
            }

            // Unhooking the old network stops it from overwriting Output after it has been
            // replaced.
            if (args.OldValue != null)
            {
                ((Network)args.OldValue).NetworkOutputChanged -= NetworkOutputChanged;
            }

            if (Network != null)
            {
                Output = AssignScheme == null ? Network.NetworkOutput : AssignScheme.NetworkOutput;

                // With a scheme set, OutputAssignSchemeChanged drives Output, so the network event
                // is not hooked.
                if (AssignScheme == null)
                {
                    Network.NetworkOutputChanged += NetworkOutputChanged;
                }
            }
            else // Network is null
            {
                Output = null;
            }
        }

        /// <summary>
        /// Behavior for changing NetworkOutput
        /// </summary>
        protected virtual void NetworkOutputChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Invoke runs the update on the dispatcher's thread and waits for it; any
                // exception is swallowed by the empty catch.
                Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    // The conditions are checked inside the delegate, so they reflect the state at
                    // the moment it runs.
                    if (Network != null && AssignScheme == null)
                    {
                        Output = Network.NetworkOutput;
                    }
                }));
            }
            catch
            { }
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (this is BaseNetworkByRoutesOutputFlowDocument)
            {
                return;
            }

            if (args.OldValue != null)
            {
                ((AssignScheme) args.OldValue).OutputAssignSchemeChanged -= AssignSchemeOutputChanged;
            }

            if (AssignScheme != null)
            {
                Output = AssignScheme.NetworkOutput;
                AssignScheme.OutputAssignSchemeChanged += AssignSchemeOutputChanged;
                Network = AssignScheme.Network;
            }
            else
            {
                Output = Network?.NetworkOutput;
                if (Network != null)
                {
                    // Removing before adding leaves exactly one subscription, even if the handler
                    // was already attached.
                    Network.NetworkOutputChanged -= NetworkOutputChanged;
                    Network.NetworkOutputChanged += NetworkOutputChanged;
                }
                // Dropping the scheme also drops every zone and OD selection made against it.
                AssignSchemeZoneOrigin = null;
                AssignSchemeZoneDestination = null;
                AssignZoneODSelection = null;
            }
        }
        protected virtual void AssignSchemeOutputChanged(object sender, System.EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    if (AssignScheme == null)
                    {
                        return;
                    }

                    NetworkOutput output = AssignScheme.NetworkOutput;

                    // With no output, or no OD selection to filter by, the output is simply
                    // forwarded.
                    if (output == null || AssignZoneODSelection == null)
                    {
                        Output = output;
                        return;
                    }

                    // The route lists are refreshed before the redraw so the content uses the
                    // current selection.
                    PopulateODRoutesFromSelection();

                    // Assigning an identical value would not fire the property callback, so the
                    // document is rebuilt directly.
                    if (Output == output)
                    {
                        CreateDocumentContent_Thread();
                    }
                    else
                    {
                        Output = output;
                    }
                }));
            }
            catch
            { }
        }

        protected override void AssignZoneODSelectionPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The routes can only be resolved when a scheme, its OutputAssignScheme and a
            // selection all exist.
            if (AssignScheme != null && AssignScheme.OutputAssignScheme != null && AssignZoneODSelection != null)
            {
                PopulateODRoutesFromSelection();

                if (Output != null)
                {
                    CreateDocumentContent_Thread();
                }
            }

            base.AssignZoneODSelectionPropertyChanged(e);
        }
        protected override void AssignSchemeZoneOriginPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Routes are cleared only when both ends are null; clearing the origin while a
            // destination remains keeps them.
            if (e.NewValue == null && AssignSchemeZoneDestination == null)
            {
                // Clear routes
                AssignSchemeODFixedRoutes.Clear();
                AssignSchemeODAssignedRoutes.Clear();
            }
        }
        protected override void AssignSchemeZoneDestinationPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the origin handler: the lists are cleared only when the origin is also null.
            if (e.NewValue == null && AssignSchemeZoneOrigin == null)
            {
                // Clear routes
                AssignSchemeODFixedRoutes.Clear();
                AssignSchemeODAssignedRoutes.Clear();
            }
        }

        protected virtual void OnOutputChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null output leaves the existing content as it is.
            if (Output != null)
            {
                CreateDocumentContent_Thread();
            }
        }

        private void CreateDocumentContent_Thread()
        {
            try
            {
                // Both callers already run on the dispatcher thread, so this executes inline
                // there.
                Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    if (Output != null)
                    {
                        CreateDocumentContent();
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empty here; derived documents override it to build their content from Output.
        /// </summary>
        protected override void CreateDocumentContent()
        {
        }

        /// <summary>
        /// Populates AssignSchemeODFixedRoutes and AssignSchemeODAssignedRoutes from the current OD selection
        /// </summary>
        private void PopulateODRoutesFromSelection()
        {
            // New lists replace the previous instances rather than clearing them, so any earlier
            // reference keeps the old routes.
            AssignSchemeODFixedRoutes = new List<Route>();
            AssignSchemeODAssignedRoutes = new List<OutputAssignODRoute>();

            // Set routes
            var ods = AssignScheme.OutputAssignScheme.GetOutputAssignODsFromODSelection(AssignZoneODSelection);
            foreach (OutputAssignOD od in ods)
            {
                // Each OD is split in two: a route that is present and valid goes to the fixed
                // list as a Route.
                foreach (OutputAssignODRoute o in od.OutputAssignODRoutes.Where(o => o.Route != null && o.Route.IsValidAssignRoute))
                {
                    AssignSchemeODFixedRoutes.Add(o.Route);
                }

                // Everything else goes to the assigned list, keeping the OutputAssignODRoute. For
                // example, an OD with two valid routes and one null route yields 2 fixed entries
                // and 1 assigned entry.
                List<OutputAssignODRoute> odRoutes = od.OutputAssignODRoutes.Where(o => o.Route == null || !o.Route.IsValidAssignRoute).ToList();

                // Set flows (generic method. Looks for this setter in child classes.)
                foreach (OutputAssignODRoute o in odRoutes)
                {
                    AssignSchemeODAssignedRoutes.Add(o);
                }

            }
        }
    }
}
