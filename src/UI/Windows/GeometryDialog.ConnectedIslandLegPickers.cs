/*
 * Keeps the geometry dialog's connected-island pickers in step across a main tab and the lane
 * disciplines, lane data and by-MC tabs, and drives the display menu and site layout slide panel.
 * The three secondary leg combos forward user choices to cboBoxConnectedIslandLeg. Its handler
 * mirrors the leg to the others and refills all four island lists. For a real change on the island
 * being edited (_currentIsland), it makes or removes a temporary island connection. Island combo
 * handlers are detached during these programmatic updates and reattached before returning.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xceed.Wpf.Toolkit;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for GeometryDialog.xaml
	/// </summary>
	public partial class GeometryDialog
		: MasterSiteBasedDialog
	{
		/// <summary>
		/// With no site, leg or leg item there is nothing to show. When the chosen item is an
		/// island, focus moves to its front-width box, then the leg's CurrentLegItem change is
		/// reported.
		/// </summary>
		private void selectorLaneDisc_SelectionChanged ( object sender, SelectionChangedEventArgs e )
		{
			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			if ( Site.CurrentLeg.CurrentLegItem.Island != null )
			{
				txtbox_StripIslandInLaneDisciplines_FrontWidth.Focus ();
			}

			DataPropertyUpdated ( "Leg", Site.CurrentLeg, "CurrentLegItem" );
		}

		/// <summary>
		/// Same as the lane-discipline handler, for the lane data tab and its front-width box.
		/// </summary>
		private void selectorLaneData_SelectionChanged ( object sender, SelectionChangedEventArgs e )
		{
			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			if ( Site.CurrentLeg.CurrentLegItem.Island != null )
			{
				txtbox_StripIslandInLaneData_FrontWidth.Focus ();
			}

			DataPropertyUpdated ( "Leg", Site.CurrentLeg, "CurrentLegItem" );
		}

		private void MenuItemNoDisplay_Click (
			object sender,
			RoutedEventArgs e )
		{
			siteLayoutSlidePanel.IsSelected = false;
		}

		/// <summary>
		/// Anchors the shared menu to the button on the selected tab: lane config, then lane
		/// disciplines, otherwise the third button.
		/// </summary>
		private void ButtonViewDisplays_Click (
			object sender,
			RoutedEventArgs e )
		{
			(sender as Button).ContextMenu.PlacementTarget = tabitemLaneConfig.IsSelected ? ButtonViewDisplays : tabitemLaneDisciplines.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays2;

			(sender as Button).ContextMenu.IsOpen = true;
		}


		private void MenuItemLayout_Click (
			object sender,
			RoutedEventArgs e )
		{
			siteLayoutSlidePanel.IsSelected = true;
			// Fits the whole layout in view once the panel opens.
			siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit ();
		}

		/// <summary>
		/// Returns early unless the current leg item is an island.
		/// </summary>
		private void cboBoxConnectedIslandLeg_SelectionChanged (
			object sender,
			SelectionChangedEventArgs e )
		{
			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			var island = Site.CurrentLeg.CurrentLegItem.Island;
			if ( island == null )
			{
				return;
			}

			// Detached so the SelectedItem and ItemsSource assignments below don't re-enter the
			// island handlers; both exit paths after this point reattach them.
			cboBoxConnectedIsland.SelectionChanged -= cboBoxConnectedIsland_SelectionChanged;
			cboBoxConnectedIslandInLaneDisciplines.SelectionChanged -= cboBoxConnectedIslandInLaneDisciplines_SelectionChanged;
			cboBoxConnectedIslandInLaneData.SelectionChanged -= cboBoxConnectedIslandInLaneData_SelectionChanged;
			cboBoxConnectedIslandForByMC.SelectionChanged -= cboBoxConnectedIslandForByMC_SelectionChanged;

			// A selection that isn't a Leg gives null. Mirroring into the other leg combos fires
			// their handlers, which only write this same leg back here.
			var leg = cboBoxConnectedIslandLeg.SelectedItem as Leg;
			cboBoxConnectedIslandLegInLaneDisciplines.SelectedItem = leg;
			cboBoxConnectedIslandLegInLaneData.SelectedItem = leg;
			cboBoxConnectedIslandLegForByMC.SelectedItem = leg;

			// Update combo boxes for Connected Island
			if ( leg == null || !leg.SortedIslands.Any () )
			{
				// With no leg or no islands, the island pickers are emptied and hidden rather than
				// left showing stale islands.
				cboBoxConnectedIsland.ItemsSource = null;
				cboBoxConnectedIslandInLaneDisciplines.ItemsSource = null;
				cboBoxConnectedIslandInLaneData.ItemsSource = null;
				cboBoxConnectedIslandForByMC.ItemsSource = null;
				cboBoxConnectedIsland.Visibility = Visibility.Hidden;
				cboBoxConnectedIslandInLaneDisciplines.Visibility = Visibility.Hidden;
				cboBoxConnectedIslandInLaneData.Visibility = Visibility.Hidden;
				cboBoxConnectedIslandForByMC.Visibility = Visibility.Hidden;
			}
			else
			{
				// One materialised list shared by all four pickers so they show the same items.
				var islands = leg.SortedIslands.ToList ();
				cboBoxConnectedIsland.ItemsSource = islands;
				cboBoxConnectedIslandInLaneDisciplines.ItemsSource = islands;
				cboBoxConnectedIslandInLaneData.ItemsSource = islands;
				cboBoxConnectedIslandForByMC.ItemsSource = islands;
				cboBoxConnectedIsland.Visibility = Visibility.Visible;
				cboBoxConnectedIslandInLaneDisciplines.Visibility = Visibility.Visible;
				cboBoxConnectedIslandInLaneData.Visibility = Visibility.Visible;
				cboBoxConnectedIslandForByMC.Visibility = Visibility.Visible;
			}

			// Only a switch from one leg to another (both removed and added items present) on the
			// island being edited counts as an edit; initial fills, clears and other islands just
			// get the handlers back.
			if ( e.RemovedItems.Count <= 0 || e.AddedItems.Count <= 0 || _currentIsland != island )
			{
				cboBoxConnectedIsland.SelectionChanged += cboBoxConnectedIsland_SelectionChanged;
				cboBoxConnectedIslandInLaneDisciplines.SelectionChanged += cboBoxConnectedIslandInLaneDisciplines_SelectionChanged;
				cboBoxConnectedIslandInLaneData.SelectionChanged += cboBoxConnectedIslandInLaneData_SelectionChanged;
				cboBoxConnectedIslandForByMC.SelectionChanged += cboBoxConnectedIslandForByMC_SelectionChanged;
				return;
			}

			DialogEdited = true;

			// A null leg, or one with no orientation, drops any temporary connection instead of
			// making one.
			if ( leg == null || leg.Orientation == enumSILegOrientations.None )
			{
				// Remove temporary connection if one exists
				DeleteIslandConnectionTemporary ( island );
			}
			else
			{
				// Prefers the first island not yet connected, else the first; e.g. sorted islands
				// A (connected), B (free), C gives B, and all connected gives A.
				var candidate = leg.SortedIslands.FirstOrDefault ( o => o.ConnectedIsland == null ) ?? leg.SortedIslands.FirstOrDefault ();

				// Update site
				ConnectIslandsTemporary ( island, candidate );

				// Update CBs
				cboBoxConnectedIsland.SelectedItem = candidate;
				cboBoxConnectedIslandInLaneDisciplines.SelectedItem = candidate;
				cboBoxConnectedIslandInLaneData.SelectedItem = candidate;
				cboBoxConnectedIslandForByMC.SelectedItem = candidate;
			}

			cboBoxConnectedIsland.SelectionChanged += cboBoxConnectedIsland_SelectionChanged;
			cboBoxConnectedIslandInLaneDisciplines.SelectionChanged += cboBoxConnectedIslandInLaneDisciplines_SelectionChanged;
			cboBoxConnectedIslandInLaneData.SelectionChanged += cboBoxConnectedIslandInLaneData_SelectionChanged;
			cboBoxConnectedIslandForByMC.SelectionChanged += cboBoxConnectedIslandForByMC_SelectionChanged;

			// Reached only after a real edit.
			UpdateSlidePanels ();
		}

		/// <summary>
		/// Forwards a lane-data leg choice to the main leg combo, whose handler does the work;
		/// ignored unless it replaces an earlier selection and the current item is the island being
		/// edited.
		/// </summary>
		private void cboBoxConnectedIslandLegInLaneData_SelectionChanged (
			object sender,
			SelectionChangedEventArgs e )
		{
			if ( e.RemovedItems.Count <= 0 || e.AddedItems.Count <= 0 )
			{
				return;
			}

			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			var island = Site.CurrentLeg.CurrentLegItem.Island;
			if ( island == null || _currentIsland != island )
			{
				return;
			}

			cboBoxConnectedIslandLeg.SelectedItem = cboBoxConnectedIslandLegInLaneData.SelectedItem;
		}

		/// <summary>
		/// Same forwarding for the lane disciplines tab.
		/// </summary>
		private void cboBoxConnectedIslandLegInLaneDisciplines_SelectionChanged (
			object sender,
			SelectionChangedEventArgs e )
		{
			if ( e.RemovedItems.Count <= 0 || e.AddedItems.Count <= 0 )
			{
				return;
			}

			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			var island = Site.CurrentLeg.CurrentLegItem.Island;
			if ( island == null || _currentIsland != island )
			{
				return;
			}

			cboBoxConnectedIslandLeg.SelectedItem = cboBoxConnectedIslandLegInLaneDisciplines.SelectedItem;
		}


		/// <summary>
		/// Same forwarding for the by-MC tab.
		/// </summary>
		private void cboBoxConnectedIslandLegForByMC_SelectionChanged (
			object sender,
			SelectionChangedEventArgs e )
		{
			if ( e.RemovedItems.Count <= 0 || e.AddedItems.Count <= 0 )
			{
				return;
			}

			if ( Site == null || Site.CurrentLeg == null || Site.CurrentLeg.CurrentLegItem == null )
			{
				return;
			}

			var island = Site.CurrentLeg.CurrentLegItem.Island;
			if ( island == null || _currentIsland != island )
			{
				return;
			}

			cboBoxConnectedIslandLeg.SelectedItem = cboBoxConnectedIslandLegForByMC.SelectedItem;
		}
	}
}
