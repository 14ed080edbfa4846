/*
 * Reacts to changes of the map canvas transform: it picks a precedence value from the horizontal
 * scale, then clamps the scale to between 0.04 and 3 on both axes. A command zooms in or out by a
 * factor of 1.4, and a helper empties five route-selection collections.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using OsmSharp;
using CommunityToolkit.Mvvm.Input;

using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.NetworkGraph;

using Microsoft.Sample.Controls;

namespace AlroVex.SI.UI.Controls
{
    public partial class MimeviaMaps : UserControl
    {
        #region Zooming methods

        private void Transform_Changed(object sender, EventArgs e)
        {
            // Nothing is adjusted before the map is loaded.
            if (!IsMapLoaded)
            {
                return;
            }

            switch (MimeviaMapView.MapCanvas.Scale.ScaleX)
            {
                // The threshold is strict, so a scale of 0.3 gives 6 and a scale of exactly 0.5
                // gives 10.
                case var sx when sx < 0.5:
                {
                    MimeviaMapView.MapCanvas.Precedence = 6;
                    break;
                }
                default:
                {
                    MimeviaMapView.MapCanvas.Precedence = 10;
                    break;
                }
            }


            // Clamping runs after precedence is chosen, so a scale of 5 gets precedence 10 and is
            // then set to 3.
            if (MimeviaMapView.MapCanvas.Scale.ScaleX > 3)
            {
                MimeviaMapView.MapCanvas.Scale.ScaleX = MimeviaMapView.MapCanvas.Scale.ScaleY = 3;
            }

            // A scale of 0.01 gets precedence 6 and is then raised to 0.04.
            if (MimeviaMapView.MapCanvas.Scale.ScaleX < 0.04)
            {
                MimeviaMapView.MapCanvas.Scale.ScaleX = MimeviaMapView.MapCanvas.Scale.ScaleY = 0.04;
            }
        }


        [RelayCommand]
        private void ZoomMap(bool zoomIn = true)
        {
            if (zoomIn)
            {
                zoom.ZoomIn(1.4, 200);
            }
            else
            {
                zoom.ZoomOut(1.4, 200);
            }
        }

        #endregion


        #region Route selection methods

        private void ClearCaches()
        {
            usedNodeIDs.Clear();
            slipNodes.Clear();
            usedLinkIDs.Clear();

            traversedNodes.Clear();
            followedRoundabouts.Clear();
        }

        #endregion
    }
}
