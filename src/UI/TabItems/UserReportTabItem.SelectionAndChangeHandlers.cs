/*
 * Regenerates the user report when a site, network, scheme, network site or route is selected or
 * its computed output changes, but only if that event fits the report type held in
 * UserReportOption. Selection handlers call CreateReport directly when the option matches. Change
 * handlers first check whether the output that report needs exists. If it does, they show
 * DocumentViewer, hide ProcessMessage and rebuild. If not, they hide the viewer and show
 * ProcessMessage, with its style and text taken from resources. Visibility is always switched
 * before CreateReport runs, so the viewer is already visible when the new report is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.GUIResources;
using System.Windows.Threading;

using AlroVex.SI.Mapping;
using Microsoft.Win32;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for UserReportTabItem.xaml
    /// </summary>
	public partial class UserReportTabItem : ProjectBasedTabItem
    {
		#region Site-related methods

		/// <summary>
		/// Event handler for Site selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void Site_Selected(object sender, RoutedEventArgs e)
        {
            // Events from other senders are ignored. The handler is async but awaits nothing, so
            // CreateReport runs synchronously on the raising thread.
            if (sender is Site)
            {
                // Report options 1, 5 and 6 all depend on the selected site, so any of them
                // rebuilds on site selection.
                if (UserReportOption == 6 || UserReportOption == 1 || UserReportOption == 5)
                    CreateReport();
            }
        }

		/// <summary>
		/// Event handler for Site Output sets change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Site_Outputsets_Changed(object sender, EventArgs e)
        {
            // A sender that is not a Site yields null here. The null check below then leaves both
            // the viewer and the message untouched.
            Site site = sender as Site;

            // Only option 1 reacts to site output set changes. Every other option falls out of the
            // switch with no visible change.
            switch (UserReportOption)
            {
                case 1:

                    // Outputset_Mostrecent decides the outcome. With a recent output set the
                    // report is rebuilt; without one, the user sees a message instead of a stale
                    // report.
                    if (site != null)
                        if (site.Outputset_Mostrecent != null)
                        {
                            DocumentViewer.Visibility = Visibility.Visible;
                            ProcessMessage.Visibility = Visibility.Collapsed;
                            CreateReport();
                        }
                        else
                        {
                            DocumentViewer.Visibility = Visibility.Collapsed;

                            ProcessMessage.Visibility = Visibility.Visible;
                            // TryFindResource returns null for a missing key, and the as-casts
                            // then assign null style or text rather than throwing.
                            ProcessMessage.Style = TryFindResource("styleTextBlockMessageSite") as Style;
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Site") as String;
                        }

                    break;
            }
        }

        #endregion

        #region Network-related methods

        /// <summary>
        /// Event handler for Network selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Network_Selected(object sender, RoutedEventArgs e)
        {
            if (sender is SI.Data.Network)
            {
                // Only option 2 is built from a selected network.
                if (UserReportOption == 2)
                    CreateReport();
            }
        }

		/// <summary>
		/// Event handler for Network Output change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Network_NetworkOutput_Changed(object sender, EventArgs e)
        {
            SI.Data.Network network = sender as SI.Data.Network;

            switch (UserReportOption)
            {
                case 2:
                    // Same pattern as the site handler, keyed on NetworkOutput. A null sender or
                    // any option other than 2 changes nothing.
                    if (network != null)
                        if (network.NetworkOutput != null)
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
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as String;
                        }

                    break;
            }
        }
        #endregion

        #region Scheme-related methods

        /// <summary>
        /// Event handler for Scheme selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Scheme_Selected(object sender, RoutedEventArgs e)
        {
            if (sender is AssignScheme)
            {
                // Only option 7 is built from a selected scheme.
                if (UserReportOption == 7)
                    CreateReport();
            }
        }

		/// <summary>
		/// Event handler for Scheme Routes changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void Scheme_Routes_Changed(object sender, EventArgs e)
		{
			AssignScheme scheme = sender as AssignScheme;
			// All three flags start false. A null scheme or an option outside 8 to 11 leaves them
			// unchanged, and the combined test below decides the result.
			bool networkOutputExists = false;
			bool routeOutputMissing = false;
			bool networkSiteOutputMissing = false;

			if (scheme != null)
			{
				// Options 8 and 9 need whole-network output from the scheme: single-route output
				// for 8, multi-route output for 9.
				if (UserReportOption == 8 && scheme.HasNetworkOutput)
					networkOutputExists = true;
				else if (UserReportOption == 9 && scheme.HasNetworkMultiRoutesOutput)
					networkOutputExists = true;
				else if (UserReportOption == 11)
				{
					// The loop does not stop at the first route without output. Any single null
					// result marks the whole set as missing.
					foreach (SI.Data.Route route in this.Routes)
						if (scheme.GetRouteOutput(route) == null)
							routeOutputMissing = true;
				}
				else if (UserReportOption == 10)
				{
					// Option 10 needs an output set for every network site. A single missing one
					// keeps the report hidden.
					foreach (NetworkSite networkSite in this.NetworkSites)
						if (scheme.GetNetworkSiteOutputset(networkSite) == null)
							networkSiteOutputMissing = true;
				}
			}

			// Options 10 and 11 pass when nothing was found missing. With an empty Routes or
			// NetworkSites, or a null scheme, the flags stay false and the report is built. For
			// example, option 11 with zero routes rebuilds the report.
			if (((UserReportOption == 8 || UserReportOption == 9) && networkOutputExists)
				|| (UserReportOption == 11 && !routeOutputMissing)
				|| (UserReportOption == 10 && !networkSiteOutputMissing))
			{
				DocumentViewer.Visibility = Visibility.Visible;
				ProcessMessage.Visibility = Visibility.Collapsed;
				CreateReport();
			}
			else
			{
				// This branch also runs for any option other than 8 to 11. For example, with
				// option 1 a scheme route change hides the viewer and shows the scheme message.
				DocumentViewer.Visibility = Visibility.Collapsed;

				ProcessMessage.Visibility = Visibility.Visible;
				ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
				ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Scheme") as String;
			}
		}


		#endregion

        #region Network Multi-Routes-related methods

		/// <summary>
		/// Event handler for Network Multi-Routes Output change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Network_NetworkMultiRoutesOutput_Changed(object sender, EventArgs e)
        {
            SI.Data.Network network = sender as SI.Data.Network;

            switch (UserReportOption)
            {
                case 4:
                    // Option 4 is driven by NetworkMultiRoutesOutput. When it is absent, the
                    // network message and style are shown, the same ones used for plain network
                    // output.
                    if (network != null)
                        if (network.NetworkMultiRoutesOutput != null)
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
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as String;
                        }

                    break;
            }
        }

        #endregion

        #region NetworkSite-related methods

		/// <summary>
		/// Event handler for Network Site Output set change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NetworkSite_SiteOutputset_Changed(object sender, EventArgs e)
        {
            NetworkSite networkSite = sender as NetworkSite;

            switch (UserReportOption)
            {
                // Options 5 and 6 share this body through case fall-through, so both react to a
                // network site's output set.
                case 5:
                case 6:
                    // A null sender, or a network site without SiteOutputset, leads to different
                    // results. Null leaves the display as it was; a missing output set shows the
                    // network message.
                    if (networkSite != null)
                        if (networkSite.SiteOutputset != null)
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
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as String;
                        }

                    break;
            }
        }

        #endregion

        #region Route-related methods

        /// <summary>
        /// Event handler for Route selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Route_Selected(object sender, RoutedEventArgs e)
        {
            if (sender is SI.Data.Route)
            {
                // Only option 3 is built from a selected route. Unlike the other selection
                // handlers, this one is not async.
                if (UserReportOption == 3)
                    CreateReport();
            }
        }

        #endregion
	}
}
