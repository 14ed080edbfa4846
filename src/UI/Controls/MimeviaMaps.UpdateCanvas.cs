/*
 * Rebuilds the intersection regions whenever visuals are added to or removed from the map canvas.
 * Highway ways drawn as paths are gathered into a new network. Candidate nodes and roundabout
 * links are passed to Traverse and FollowRoundabout, skipping any already recorded in the class's
 * shared sets. Existing Line elements are then removed and the new regions are added as virtual
 * children.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Sample.Controls;
using Newtonsoft.Json;
using OsmSharp.Complete;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Linq;
using Path = System.Windows.Shapes.Path;

namespace AlroVex.SI.UI.Controls
{
  public partial class MimeviaMaps
  {
    private void canvas_VisualsChanged(object sender, VisualChangeEventArgs e)
    {
      // Only additions or removals trigger a rebuild; other visual changes, or a null Map, leave
      // the canvas as it is.
      if (Map != null && (e.Added || e.Removed)) UpdateCanvas();
    }


    public void UpdateCanvas()
    {
      // When this guard returns, the selection and canvas stay untouched.
      if (!IsMapLoaded || Project == null || !MimeviaMapView.IsMapExtractEnabled)
      {
        return;
      }

      SelectedNodes.Clear();
      List<VirtualIntersectionRegion> added = new();

      // Distinct keeps one entry when the same way object tags more than one path.
      var ways = MimeviaMapView.MapCanvas.ContentCanvas.Children
        .OfType<Path>()
        .Where(p => p.Tag is CompleteWay && ((CompleteWay)p.Tag).Tags.ContainsKey("highway"))
        .Select(p => (CompleteWay)p.Tag)
        .Distinct()
        .ToArray();

      // A new network is built on each call, so ways that are no longer drawn drop out.
      visibleNetwork = new NetworkMap(Map);
      foreach (var w in ways)
      {
        visibleNetwork.AddWay(w);
      }

      // Get new nodes
      foreach (var node in visibleNetwork.Nodes.Values.Where(n =>
                 !n.Links.Any(l => l.Way.IsRoundabout())
                 && n.Links.Count(l => !l.Way.IsLink()) > 1
                 && n.Links.Any(l => l.Way.Tags.ContainsKey("name"))))
      {
        // Node IDs are compared as strings against usedNodeIDs.
        if (usedNodeIDs.Contains(node.Node.Id.ToString())) continue;
        if (traversedNodes.Contains(node.Node)) continue;
        VirtualIntersectionRegion r = Traverse(node.Node);
        if (r != null) added.Add(r);
      }

      // Get new link (and follow roundabouts)
      foreach (var link in visibleNetwork.Links.Values.Where(l => l.Way.IsRoundabout()))
      {
        if (usedLinkIDs.Contains(link.Way.Id.ToString())) continue;
        if (followedRoundabouts.Contains(link)) continue;
        VirtualIntersectionRegion r = FollowRoundabout(link);
        if (r != null) added.Add(r);
      }

      // ToArray takes a snapshot, because removing from Children while enumerating it would throw.
      foreach (var l in MimeviaMapView.MapCanvas.ContentCanvas.Children.OfType<Line>().ToArray())
      {
        MimeviaMapView.MapCanvas.ContentCanvas.Children.Remove(l);
      }

      foreach (var r in added)
      {
        MimeviaMapView.MapCanvas.AddVirtualChild(r);
      }
    }
  }
}
