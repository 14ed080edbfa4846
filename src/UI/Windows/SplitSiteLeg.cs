using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class SplitSiteLeg : ObservableObject
    {
        /// <summary>
        /// The Segment of an entry: the whole site, or the approach or the exit of its leg.
        /// </summary>
        public const int Whole = 0;
        public const int Approach = 1;
        public const int Exit = 2;

        [ObservableProperty]
        private Site _site;

        [ObservableProperty]
        private Leg _leg;

        [ObservableProperty]
        private int _segment;

        /// <summary>
        /// The constructor only stores the three values; Site, Leg and Segment raise change
        /// notifications when set later.
        /// </summary>
        public SplitSiteLeg(Site site, Leg leg, int segment)
        {
            Site = site;
            Leg = leg;
            Segment = segment;
        }
    }
}
