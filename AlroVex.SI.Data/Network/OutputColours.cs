using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The colour scales of the output displays (movement arrows and lanes): by level of service,
    /// by degree of saturation and by bands of other results.
    /// </summary>
    internal static class OutputColours
    {
        private static readonly Brush[] Scale =
        {
            Brushes.Green, Brushes.LimeGreen, Brushes.Gold, Brushes.Orange, Brushes.Red, Brushes.DarkRed,
        };

        /// <summary>
        /// The number of bands of the scale. The band of a value (0 the best) is also the line
        /// thickness of the arrows drawn in its colour.
        /// </summary>
        private const int Bands = 6;

        /// <summary>
        /// The limits of the bands of each result the displays colour (ascending: upper limits;
        /// descending, where high values are good: lower limits). A class of its own, so that
        /// reading them draws no brush.
        /// </summary>
        internal static class BandLimits
        {
            internal static readonly float[] DegSatn = { 0.6f, 0.7f, 0.8f, 0.9f, 1.0f };
            internal static readonly float[] Delay = { 10f, 20f, 35f, 55f, 80f };
            internal static readonly float[] Proportion = { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f };
            internal static readonly float[] QueueStorage = { 0.5f, 0.7f, 0.85f, 1.0f, 1.2f };
            internal static readonly float[] SpeedEfficiency = { 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
            internal static readonly float[] PlatoonRatio = { 1.5f, 1.2f, 1.0f, 0.8f, 0.5f };
        }

        /// <summary>
        /// The colour of a level of service (1 = A ... 6 = F); none for 0 (not applicable).
        /// </summary>
        internal static Brush ByLevelOfService(int levelOfService)
        {
            if (levelOfService <= 0)
                return Brushes.Gray;
            return Scale[LevelOfServiceBand(levelOfService)];
        }

        /// <summary>
        /// The band of a level of service (A and not applicable 0).
        /// </summary>
        internal static int LevelOfServiceBand(int levelOfService)
        {
            return levelOfService <= 0 ? 0 : System.Math.Min(levelOfService, Bands) - 1;
        }

        /// <summary>
        /// The colour of a value by the upper limits of the bands of the scale (low values first).
        /// </summary>
        internal static Brush ByBands(float value, params float[] upperLimits)
        {
            return Scale[Band(value, upperLimits)];
        }

        internal static int Band(float value, params float[] upperLimits)
        {
            for (int i = 0; i < upperLimits.Length && i < Bands - 1; i++)
            {
                if (value < upperLimits[i])
                    return i;
            }
            return Bands - 1;
        }

        /// <summary>
        /// As ByBands, for results where high values are good (speeds, ratios of speeds).
        /// </summary>
        internal static Brush ByBandsDescending(float value, params float[] lowerLimits)
        {
            return Scale[BandDescending(value, lowerLimits)];
        }

        internal static int BandDescending(float value, params float[] lowerLimits)
        {
            for (int i = 0; i < lowerLimits.Length && i < Bands - 1; i++)
            {
                if (value >= lowerLimits[i])
                    return i;
            }
            return Bands - 1;
        }

        internal static Brush None
        {
            get { return Brushes.Black; }
        }

        /// <summary>
        /// The letter of a level of service, as the resources name it.
        /// </summary>
        internal static string LevelOfServiceText(int levelOfService)
        {
            return SIResourceManager.GetStringResource("enumLOS_" + levelOfService);
        }
    }
}
