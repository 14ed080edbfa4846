/*
 * Declares small types for time-distance diagrams: an outline entry with level, description and
 * target, the four drawing directions, and the segment kinds of a signal timing bar.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// An unset OutlineItem has Level 0 and null Description and Target.
    /// </summary>
    internal struct OutlineItem
    {
        public int Level;
        public string? Description;
        public string? Target;
    }
    internal enum TimeDistanceDiagramDirection
    {
        Up,
        Down,
        LeftToRight,
        RightToLeft
    }


    public enum SignalTimingBarSegmentType
    {
        Undefined,
        Green,
        Yellow,
        Red,
        FlashingRed,
        FlashingRedClearance2,
        AveragedIntergreen,
        SlipLaneIntergreen,
        SlipLaneRed
    }


}
