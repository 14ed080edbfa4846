using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CommunityToolkit.Mvvm.Input;
using OsmSharp.Complete;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.Layout;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Resources;
using Color = System.Windows.Media.Color;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Project = AlroVex.SI.Data.Project;
using Rectangle = System.Windows.Shapes.Rectangle;
using UserControl = System.Windows.Controls.UserControl;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    ///     Interaction logic for MimeviaMaps.xaml
    /// </summary>
    public partial class MimeviaMaps : UserControl
    {
        #region Private or Internal Declarations

        private ContextMenu _canvasContextMenu;
        private Coordinate rightClickCoordinate;

        /// <summary>
        /// context menu window; set off by right-clicking somewhere in the canvas
        /// </summary>
        private ContextMenu canvasContextMenu
        {
            get => _canvasContextMenu;
            init => _canvasContextMenu = value;
        }

        /// <summary>
        /// last right-clicked coordinate, geographically transformed
        /// </summary>
        private Coordinate RightClickCoordinate
        {
            get => rightClickCoordinate;
            set => rightClickCoordinate = value;
        }

        /// <summary>
        /// initialize context menu when it gets clicked. Handles all set commands and
        /// location indicator.
        /// </summary>
        /// <returns></returns>
        private ContextMenu InitializeRightClickContextMenu()
        {
            _locationMenuItem.Command = CopyLocationCommand;
            MenuItem resetViewMenuItem = new()
            {
                Header = "Reset View",
                Command = ResetViewCommand,
                CommandParameter = true
            };
            ContextMenu newMenu = new() { Items = { _locationMenuItem, resetViewMenuItem } }; ;
            return newMenu;
        }

        #endregion


        /// <summary>
        ///  Follow a network link around a closed chain of links to create a virtual intersection.
        /// </summary>
        private VirtualIntersectionRegion? FollowRoundabout(Mapping.NetworkGraph.NetworkLink link)
        {
            var virtualLinks = new List<Mapping.NetworkGraph.NetworkLink> { link };

            // Nodes of this link
            var linkNodes = link.Nodes;

            // The two end nodes of this link
            var (fromNode, nextNode) = (linkNodes.First(), linkNodes.Last());

            // To move along a connected chain, we examine the last node reached and
            // look for a connecting link that is not yet part of the chain, until
            // we arrive back at the first node.
            while (fromNode.Node.Id != nextNode.Node.Id)
            {
                // Take the first roundabout link at the node reached that is not already in the
                // chain (the roads that meet the roundabout there are not part of it). This
                // includes the link just walked along, so the walk never turns back on itself.
                Mapping.NetworkGraph.NetworkLink? currentLink = nextNode.Links
                        .FirstOrDefault(l => !virtualLinks.Contains(l) && l.Way.IsRoundabout());

                // the chain does not close
                if (currentLink is null)
                    return null;

                // The next node is the other end of the link we have just moved along.
                if (nextNode == currentLink.Nodes.First())
                    nextNode = currentLink.Nodes.Last();
                else if (nextNode == currentLink.Nodes.Last())
                    nextNode = currentLink.Nodes.First();

                virtualLinks.Add(currentLink);
            }

            // Add all the link ids to the set of used link ids.
            foreach (Mapping.NetworkGraph.NetworkLink l in virtualLinks)
            {
                // Way ids are stored as strings, so the set is keyed by the text of each id.
                usedLinkIDs.Add(l.Way.Id.ToString()); 
            }

            IEnumerable<CompleteWay> virtualOsmNodes = virtualLinks.Select(l => l.Way);

            // The region is anchored at the first link's starting node, which is also where the
            // closed walk ends.
            var region = new VirtualIntersectionRegion(Map, virtualOsmNodes, fromNode, MimeviaMapView);
            // Only the starting link is recorded here, and only when the chain closes; a chain
            // that does not close returns null before this point.
            followedRoundabouts.Add(link);
            return region;
        }
        
        #region Private methods

        /// <summary>
        /// Handles canvas mouse-down events.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void OnCanvasMouseDown(object sender, RoutedEventArgs e) => Focus();

        /// <summary>
        /// Handles canvas mouse-up events.
        /// </summary>
        /// <remarks>Clears any drawn virtual nodes. With the Ctrl key held down and
        /// auto-detection off, the clicked nodes are added to or removed from the selection;
        /// otherwise the clicked site, or the current node selection, is previewed.</remarks>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void OnCanvasMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Copy the ellipses to an array first, because removing from Children while
            // enumerating it would throw.
            Ellipse[] virtualNodes = MimeviaMapView.MapCanvas.ContentCanvas.Children.OfType<Ellipse>().ToArray();
            for (int i = 0; i < virtualNodes.Length; i++)
            {
                Ellipse ellipse = virtualNodes[i];
                MimeviaMapView.MapCanvas.ContentCanvas.Children.Remove(ellipse);
            }

            // Only rectangle shapes carry a node or site tag; clicks on anything else only clear
            // the virtual nodes.
            if (e.OriginalSource is not Rectangle shape)
                return;

            // if Ctrl key is down, toggle the node selection
            if (!AutoDetect && (Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                // In this branch the tag is expected to be a list of network nodes.
                List<NetworkNode>? networkNodeList = shape.Tag as List<NetworkNode>;
                // If any clicked node is already selected, all of the clicked nodes are
                // deselected. Otherwise all of them are added, so one click never leaves a partial
                // overlap.
                if (!SelectedNodes.Intersect(networkNodeList!).Any())
                {
                    // draw this new node selection
                    SelectedNodes.AddRange(networkNodeList!);
                    // Semi-transparent purple (alpha 150) marks a selected shape.
                    shape.Fill = new SolidColorBrush(Color.FromArgb(150, 0x66, 0x00, 0xCC));
                }
                else
                {
                    foreach (NetworkNode networkNode in networkNodeList!)
                    {
                        SelectedNodes.Remove(networkNode);
                    }
                    // Fainter red (alpha 96) marks a shape that is not selected.
                    shape.Fill = new SolidColorBrush(Color.FromArgb(96, 0xFF, 0x00, 0x00));
                }
                return;
            }

            try
            {
                // A manual selection takes priority over the clicked shape, but only when
                // auto-detection is off.
                if (!AutoDetect && SelectedNodes.Count > 0)
                    RaiseEvent(new MapViewRoutedEventArgs(PreviewSiteEvent, SelectedNodes));
                else
                    //sites should already be populated, don't recreate them.
                    RaiseEvent(new MapViewRoutedEventArgs(PreviewSiteEvent, shape.Tag));
            }
            catch (Exception ex)
            {
                // Preview failures are shown to the user instead of escaping the mouse handler.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// handle right-click context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCanvasPreviewMouseRightButtonUp(object sender, RoutedEventArgs e)
        {
            Point point = ((MouseEventArgs)e).GetPosition(MimeviaMapView.MapCanvas.ContentCanvas);

            // Canvas point to map coordinate, then through the data transform to the coordinate
            // shown in the menu.
            Coordinate coordinate = Map.CoordinateFromPoint(point);

            Coordinate transformedCoordinate = Map.DataTransform(coordinate.X, coordinate.Y);

            // Kept so the copy command can use the last right-clicked location after the menu
            // opens.
            RightClickCoordinate = transformedCoordinate;

            // mutate our menu item accordingly
            _locationMenuItem.Header = $"Copy Location ({RightClickCoordinate.Y}, {RightClickCoordinate.X})";

        }

        public Site? CreateSite(object tag, Model siteModel, int? forceSiteType = null, Dictionary<double,int>? moveLeg = null)
        {
            // A roundabout tag is a list of ways; an at-grade tag is a list of nodes. Any other
            // tag yields no site.
            if (tag is List<CompleteWay> roundaboutWays)
            {
                // The increment is computed before each site is created, so it reflects the sites
                // already in the project.
                return Roundabout.CreateRoundabout(Map, roundaboutWays, siteModel,
                    GetNewSiteIncrement(), moveLeg);
            }
            
            if (tag is List<NetworkNode> selectedNodes)
            {
                return AtGrade.CreateAtGrade(Map, selectedNodes, siteModel, GetNewSiteIncrement(),
                    forceSiteType, moveLeg);
            }

            return null;

        }

        private int GetNewSiteIncrement()
        {
            int current = 0;
            string placeholderDefaultName = SIResourceManager.GetStringResource("stringNewSiteNamePrefix");
            // Only site numbers that contain the localized new-site prefix are considered.
            IEnumerable<string> ids = Project.AllSites.Where(x => x.Intersectionid.Contains(placeholderDefaultName)).Select(x => x.Intersectionid);
            foreach (string siteNo in ids)
            {
                int val = 0;
                if (siteNo.Contains("(From Map)"))
                {
                    // The "(From Map)" suffix is stripped before parsing, so map-created sites are
                    // counted along with the others.
                    int.TryParse(siteNo.Replace(placeholderDefaultName, "").Replace("(From Map)",""), out val);
                }
                else
                {
                    // A failed TryParse leaves val at 0, so an unparsable number never raises or
                    // lowers the result.
                    int.TryParse(siteNo.Replace(placeholderDefaultName, ""), out val);
                }

                if (val > current)
                    current = val;
            }

            // Returns the largest number parsed, or 0 when there are no matching sites. For
            // example, parsed values 3 and 7 give 7. This is the current maximum, not maximum plus
            // one.
            return current;
            
        }

        /// <summary>
        /// Handles canvas mouse-move events.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void OnCanvasMouseMove(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
