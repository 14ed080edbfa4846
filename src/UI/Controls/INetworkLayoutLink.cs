/*
 * Describes a drawn link in a network layout: start and end points with their angles, exit and
 * approach points, a brush for each side, stroke thickness, and selection state with a
 * configuration link and a selected end.
 */
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


namespace AlroVex.SI.UI.Controls
{
    interface INetworkLayoutLink
    {
        bool AllowSelection { get; set; }
        Brush ApproachBrush { get; set; }
        NetworkConfigurationLink ConfigurationLink { get; set; }
        Point End { get; set; }
        double EndAngle { get; set; }
        Point EndApproach { get; set; }
        Brush ExitBrush { get; set; }
        bool IsSelected { get; set; }
        NetworkLegLinkPoint SelectedEnd { get; set; }
        Point Start { get; set; }
        double StartAngle { get; set; }
        Point StartExit { get; set; }
        double StrokeThickness { get; set; }
    }
}
