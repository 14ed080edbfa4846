using System;
using System.Windows;

namespace AlroVex.SI.Graphics.Layout.Coordinates
{
    /// <summary>
    /// A vector given by its angle in degrees (0 down the screen, where Y runs down, 90 along +X
    /// and 180 up: counter-clockwise as seen on screen) and its length.
    /// </summary>
    public struct AngleVector
    {
        public AngleVector(double angle, double length)
        {
            Angle = angle;
            Length = length;
        }

        public double Angle { get; set; }

        public double Length { get; set; }

        public static implicit operator Vector(AngleVector angleVector)
        {
            double radians = angleVector.Angle * Math.PI / 180.0;
            return new Vector(angleVector.Length * Math.Sin(radians), angleVector.Length * Math.Cos(radians));
        }
    }

    public static class AngleVectorExtensions
    {
        /// <summary>
        /// The angle and length of a screen vector; the inverse of the conversion to Vector.
        /// </summary>
        public static AngleVector ToAngleVector(this Vector vector)
        {
            return new AngleVector(Math.Atan2(vector.X, vector.Y) * 180.0 / Math.PI, vector.Length);
        }

        /// <summary>
        /// Brings a periodic value into the range [min, max) by whole periods.
        /// </summary>
        public static double ToBetween(double value, double min, double max, double period)
        {
            while (value < min)
                value += period;
            while (value >= max)
                value -= period;
            return value;
        }
    }
}
