using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class SplitSiteLeg : ObservableObject
    {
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
