/*
 * Builds a page showing a network's route layout graphic for the routes flagged for the
 * multi-route summary, and rebuilds it whenever the network or the route output or movement
 * settings change. Each rebuild disposes the previous layout, builds a new one, adds a context
 * menu to each site control and widens the minimum page width to fit. The layout is then wrapped
 * in a container with fourfold copy sizes, and the break-symbol note paragraph is shown only when
 * some leg connection has a break symbol.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesLayoutFlowDoc : BaseNetworkFlowDocument
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Replaced on every rebuild; disposed and cleared before each replacement.
        /// </summary>
        private NetworkLayout _networkLayout;

        public NetworkRoutesLayoutFlowDoc()
        {
            InitializeComponent();
        }

        public NetworkLayout NetworkLayout => _networkLayout;

        #region Event handling

        /// <summary>
        /// Unsubscribing for the old network before subscribing for the new one keeps a single
        /// handler registered when one network replaces another.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_NetworkRoute_Output_Changed;
                UserSettingsManager.ShowRouteMovementsChanged -= UserSettingsManager_NetworkRoute_Output_Changed;
            }

            if (e.NewValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_NetworkRoute_Output_Changed;
                UserSettingsManager.ShowRouteMovementsChanged += UserSettingsManager_NetworkRoute_Output_Changed;
            }

            base.NetworkPropertyChanged(e);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Clearing the field in finally means a later call returns at once, even if Dispose threw.
        /// </summary>
        private void DisposeNetworkLayout()
        {
            if (_networkLayout == null)
                return;

            try
            {
                _networkLayout.Dispose();
            }
            catch
            {
                // Disposal failures are ignored; the layout is discarded anyway
            }
            finally
            {
                _networkLayout = null;
            }
        }

        /// <summary>
        /// The new thread only marshals back to the application dispatcher at Render priority, so
        /// the rebuild itself runs on the UI thread with the wait cursor shown.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            new Thread(() =>
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Reset in finally so the wait cursor is cleared even if the rebuild
                        // throws.
                        Mouse.OverrideCursor = null;
                    }
                }));
            })
            {
                Priority = ThreadPriority.Normal
            }.Start();
        }

        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            DisposeNetworkLayout();

            // This query is deferred and is evaluated once by ToList below.
            var routes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

            _networkLayout = new NetworkLayout(NetworkLayoutStyle.Routes, true, true, false)
            {
                Routes = routes.ToList(),
                Network = Network,
                ShowRouteArrows = UserSettingsManager.UserOptions.Show_route_movements,
                ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork
            };
            _networkLayout.Background = Brushes.Transparent;
            _networkLayout.HorizontalAlignment = HorizontalAlignment.Left;

            // Only FullNetworkLayoutControl children with a site get a context menu; all other
            // children are left unchanged.
            foreach (var child in _networkLayout.Children)
            {
                if (child is FullNetworkLayoutControl fullNetworkLayoutControl)
                {
                    var siteLayout = fullNetworkLayoutControl.Layout;
                    var networkSite = fullNetworkLayoutControl.NetworkSite;

                    if (networkSite != null)
                        siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
                }
            }

            // Unset width takes layout width plus a 50 margin; otherwise it only grows, e.g. 600
            // with a 700-wide layout becomes 750, but 800 stays 800.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = _networkLayout.Width + 50;
            }
            else if (!double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
            }

            // Copies render at four times the layout size, so a 200 by 100 layout copies at 800 by
            // 400.
            var container = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width * 4,
                PreferredCopySourceHeight = _networkLayout.Height * 4,
                PreferredCopyWidth = _networkLayout.Width * 4,
                PreferredCopyHeight = _networkLayout.Height * 4
            };

            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(container);

            // The paragraph is removed first so that it never appears twice and disappears when
            // the current network has no break symbols.
            if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
                sectionBlueText.Blocks.Remove(paraBreakSymbolText);

            var hasBreakSymbol = Network.NetworkSites
                .SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s))
                .Any(i => i.HasBreakSymbol);

            // InsertAfter puts the note directly after the blue text paragraph.
            if (hasBreakSymbol && !sectionBlueText.Blocks.Contains(paraBreakSymbolText))
                sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
        }

        #endregion
    }
}
