/*
 * Drives the map's search box. Each text change looks up the lowercased query in the map's trie
 * and gathers exact matches and autocomplete suggestions, both ranked by distance from the centre
 * of the visible map. The combined list is published through SearchResults with its first entry
 * preselected. Pressing Enter takes the selected result, moves the map to it and replaces the
 * typed text with its label.
 */
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop;
using OsmSharp;
using OsmSharp.Complete;
using OsmSharp.Streams.Filters;
using AlroVex.GUIResources;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Mapping.TrieSearch;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for MimeviaMaps.xaml
    /// </summary>
    public partial class MimeviaMaps : UserControl
    {
        void searchBox_TextChanged(object sender, SearchTextChangedEventArgs e)
        {
            // Return before using Map or the trie when no map is loaded.
            if(!IsMapLoaded) return;

            Rect visibleRect = MimeviaMapView.MapCanvas.GetVisibleRect();
            // The ranking reference point is the midpoint of the visible area: left 0, right 100,
            // top 0, bottom 50 gives (50, 25).
            Point mapCenter = new Point((visibleRect.Right + visibleRect.Left) / 2, (visibleRect.Top + visibleRect.Bottom) / 2);

            List<TrieResult> results = new List<TrieResult>();
            List<TrieResult> autoComplete = new List<TrieResult>();

            //start at matchedNode and traverse down recursively to find every leaf node
            TrieNode matchedNode = Map.TrieSearch.GetMatchedNode(searchBox.Text.ToLower(), Map.RootNode);

            // With no matching node, both lists stay empty, so SearchResults becomes empty.
            if (matchedNode != null)
            {
                Map.TrieSearch.GetMatchedList(matchedNode, searchBox.Text.ToLower(), results, mapCenter);
                Map.TrieSearch.GetAutoCompleteList(matchedNode, searchBox.Text.ToLower(), autoComplete, mapCenter);
            }

            // Exact matches are kept first, up to the 200 nearest.
            IEnumerable<TrieResult> x = results.OrderBy(x => x.DistanceFromView).Take(200);
            // Autocomplete only fills the remaining slots: 150 matches leave room for 50
            // suggestions.
            IEnumerable<TrieResult> y = autoComplete.OrderBy(x => x.DistanceFromView).Take(200 - x.Count());

            // Union also drops duplicate entries, so the total never exceeds 200.
            IEnumerable<TrieResult> z = x.Union(y);

            // Preselecting the first entry lets Enter act on the top result without extra
            // navigation.
            searchBox.SelectedIndex = 0;
            SearchResults = z;
        }

        void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter)
            {
                if (searchBox.SelectedItem != null)
                {
                    TrieResult searchResult = (TrieResult)searchBox.SelectedItem;

                    if (searchResult.Node != null)
                    {
                        LocateSearchResult(searchResult.Node);
                        searchBox.Text = searchResult.Label;
                    } else if (searchResult.Way != null)
                    {
                        // A way is located by its first node.
                        LocateSearchResult(searchResult.Way.Nodes.First());
                        searchBox.Text = searchResult.Label;
                    } else
                    {
                        // With neither a node nor a way, only the text is replaced and the map
                        // stays put.
                        searchBox.Text = searchResult.Label;
                    }
                }
            }
        }
    }
}
