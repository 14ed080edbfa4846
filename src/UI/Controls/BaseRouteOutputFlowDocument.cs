/*
 * Keeps the document's Output dependency property in step with its route and optional assign
 * scheme, and rebuilds the content whenever a non-null output is set. With no scheme, output is
 * read from the route and refreshed on RouteOutputChanged. With a scheme, output comes from the
 * scheme's lookup for the route and is refreshed on OutputAssignSchemeChanged. Handlers marshal
 * through the dispatcher before reading state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.GUIResources;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
	public class BaseRouteOutputFlowDocument : BaseRouteFlowDocument
	{
		public BaseRouteOutputFlowDocument()
		{
		}

		public static DependencyProperty OutputProperty;

		public NetworkOutput Output
		{
			get	{ return (NetworkOutput) GetValue(OutputProperty); }
			set	{ SetValue(OutputProperty, value); }
		}

		static BaseRouteOutputFlowDocument()
		{
			OutputProperty = DependencyProperty.Register(nameof(Output), typeof(NetworkOutput), typeof(BaseRouteOutputFlowDocument),
				new PropertyMetadata((s, e) => ((BaseRouteOutputFlowDocument)s).OnOutputChanged(e)));
		}

		protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// Detach from the old route first so a replaced route stops pushing output into this
			// document.
			if (args.OldValue != null)
				(args.OldValue as Route).RouteOutputChanged -= RouteOutputChanged;

			if (Route == null) {
				Output = null;
				return;
			}

			if (AssignScheme == null)
			{
				Output = Route.RouteOutput;

				Route.RouteOutputChanged += RouteOutputChanged;
			}
			else
			{
				Output = AssignScheme.GetRouteOutput(Route);
			}
		}

		private void RouteOutputChanged(Object sender, System.EventArgs e)
		{
			try
			{
				// Invoke runs the update on the document's dispatcher thread whichever thread
				// raised the event; any exception is swallowed.
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					if (Route == null)
						return;

					if (AssignScheme == null)
						Output = Route.RouteOutput;
				}));
			}
			catch
			{ }
		}

		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.AssignSchemePropertyChanged(args);

			if (args.OldValue != null)
				(args.OldValue as AssignScheme).OutputAssignSchemeChanged -= AssignSchemeOutputChanged;

			if (Route == null)
			{
				if (AssignScheme != null)
					AssignScheme.OutputAssignSchemeChanged += AssignSchemeOutputChanged;
				Output = null;
				return;
			}

			if (AssignScheme == null)
			{
				Output = Route.RouteOutput;
				// Removing before adding leaves exactly one subscription even if the route was
				// already hooked, so the handler never fires twice per change.
				Route.RouteOutputChanged -= RouteOutputChanged;
				Route.RouteOutputChanged += RouteOutputChanged;
				return;
			}

			Output = AssignScheme.GetRouteOutput(Route);

			AssignScheme.OutputAssignSchemeChanged += AssignSchemeOutputChanged;

			// Once a scheme supplies the output, route changes are ignored and only the scheme's
			// event refreshes it.
			Route.RouteOutputChanged -= RouteOutputChanged;
		}

		protected virtual void AssignSchemeOutputChanged(Object sender, EventArgs e)
		{
			try
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					if (AssignScheme == null)
						return;

					if (Route == null)
						return;

					Output = AssignScheme.GetRouteOutput(Route);
				}));
			}
			catch 
			{   }
		}

		private void OnOutputChanged(DependencyPropertyChangedEventArgs e)
		{
			// Setting Output to null keeps the current content; only a non-null value starts a
			// rebuild.
			if (Output == null)
				return;

			CreateDocumentContent_Thread();
		}

		private void CreateDocumentContent_Thread()
		{
			try
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					if (Output == null)
						return;

					CreateDocumentContent();
				}));
			}
			catch 
			{   }
		}

		/// <summary>
		/// Builds nothing at this level; it is the hook that the rebuild path calls.
		/// </summary>
		protected override void CreateDocumentContent()
		{
		}
	}
}
