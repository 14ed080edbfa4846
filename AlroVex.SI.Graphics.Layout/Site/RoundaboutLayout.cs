// Stand-in for the site layout renderer (see SiteLayout).
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Graphics.Layout.Site;

namespace AlroVex.SI.Graphics.Layout.Roundabout
{
    /// <summary>
    /// The stand-in drawing of a roundabout site: legs as for any site.
    /// </summary>
    public class RoundaboutLayout : SiteLayout
    {
        internal RoundaboutLayout(ISite site, double laneWidth, double displayScale)
            : base(site, laneWidth, displayScale)
        {
        }

        /// <summary>
        /// The roundabout can be drawn when it has legs and each of them can be; otherwise reason
        /// tells why not.
        /// </summary>
        public bool IsValid(ref string reason)
        {
            if (SiteLegs.Count == 0)
            {
                reason = "The roundabout has no legs.";
                return false;
            }
            foreach (SiteLeg leg in SiteLegs)
            {
                if (!leg.IsValid(ref reason))
                    return false;
            }
            return true;
        }
    }
}
