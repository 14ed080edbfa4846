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
    }
}
