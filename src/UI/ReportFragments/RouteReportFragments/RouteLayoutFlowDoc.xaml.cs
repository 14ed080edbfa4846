/*
 * Shows the current route's network diagram inside a flow document. Whenever the route changes or
 * the document content is built, PopulateReport discards the previous NetworkLayout and builds a
 * new one. It binds the new layout's arrow and network display flags to user settings and wraps it
 * in a block that can be copied as a bitmap. It also widens the page to fit the diagram and shows
 * the break-symbol paragraph only when it applies.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{

	/// <summary>
	/// FlowDocument containing route diagram
	/// </summary>
	public partial class RouteLayoutFlowDoc : BaseRouteFlowDocument
	{

		private static readonly SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();
		/// <summary>
		/// Holds the layout currently placed in sectionContainer; PopulateReport replaces it on
		/// every rebuild.
		/// </summary>
		private NetworkLayout _networkLayout;

		public RouteLayoutFlowDoc()
		{
			InitializeComponent();
		}

		protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.RoutePropertyChanged(args);
			// PopulateReport dereferences Route, so the content is rebuilt only once a route is
			// set.
			if (Route != null)
			{
				PopulateReport();
			}
		}

		private void ShowRouteMovementsPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (_networkLayout != null)
			{
				_networkLayout.Refresh();
			}
		}

		public NetworkLayout NetworkLayout
		{
			get => _networkLayout;
		}

		private void DisposeNetworkLayout()
		{
			// Because the finally block always clears the field, this loop ends after one pass
			// even when Dispose throws, and that exception is swallowed.
			while (_networkLayout != null)
			{
				try
				{
					_networkLayout.Dispose();
				}
				catch
				{
					// do nothing
				}
				finally
				{
					_networkLayout = null;
				}
			}
		}

		/// <summary>
		/// Creates the FlowDocument content.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			PopulateReport();
		}

		private void PopulateReport()
		{
			// The old layout is disposed before the blocks are cleared and a new one is built, so
			// only one layout is ever held.
			DisposeNetworkLayout();

			sectionContainer.Blocks.Clear();

			_networkLayout = new NetworkLayout(NetworkLayoutStyle.Full, true, true, false);
			_networkLayout.Route = Route;
			_networkLayout.SetBinding(NetworkLayout.ShowRouteArrowsProperty, new System.Windows.Data.Binding("Show_route_movements") { Source = UserSettingsManager.UserOptions });
			_networkLayout.SetBinding(NetworkLayout.ShowRouteAsPartOfNetworkProperty, new System.Windows.Data.Binding("IsRouteShownAsPartOfNetwork") { Source = UserSettingsManager.Options_RouteOutput });
			_networkLayout.AssignScheme = Route.Network?.AssignScheme;
			_networkLayout.IsAssignDisplay = _networkLayout.AssignScheme != null;
			_networkLayout.Network = Route.Network;
			_networkLayout.Background = Brushes.Transparent;
			_networkLayout.HorizontalAlignment = HorizontalAlignment.Left;

			// Each site control that has a network site gets its own context menu.
			foreach (var child in _networkLayout.Children)
			{
				if (child is FullNetworkLayoutControl siteControl)
				{
					var siteLayout = siteControl.Layout;
					var networkSite = siteControl.NetworkSite;
					if (networkSite != null)
					{
						siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
					}
				}
			}

			// make the page at least as wide as the diagram
			if (double.IsNaN(MinPageWidth))
			{
				// With no minimum yet, the page width becomes the diagram width plus 50, so an 800
				// wide diagram gives 850.
				MinPageWidth = _networkLayout.Width + 50;
			}
			else if (!double.IsNaN(_networkLayout.Width))
			{
				// An existing larger minimum is kept: 900 beats 800 + 50.
				MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
			}

			// Copies are made at four times the diagram size, so a 300 by 200 diagram copies as
			// 1200 by 800.
			sectionContainer.Blocks.Add(new Controls.BitmappableBlockUIContainer(_networkLayout)
			{
				PreferredCopySourceWidth = _networkLayout.Width * 4,
				PreferredCopySourceHeight = _networkLayout.Height * 4,
				PreferredCopyWidth = _networkLayout.Width * 4,
				PreferredCopyHeight = _networkLayout.Height * 4
			});

			// The paragraph is removed first so that rebuilding never leaves a stale or duplicate
			// break-symbol paragraph.
			if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
			{
				sectionBlueText.Blocks.Remove(paraBreakSymbolText);
			}

			// the break symbol text is only shown when a leg connection has a break symbol
			if (Route.Network != null && Route.Network.NetworkSites.SelectMany(s => s.NetworkLegs).SelectMany(l => l.NetworkLegConnection1s).Any(i => i.HasBreakSymbol))
			{
				if (!sectionBlueText.Blocks.Contains(paraBreakSymbolText))
				{
					sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
				}
			}
		}

	}

}
