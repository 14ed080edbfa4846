using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Mapping.Features;
using Microsoft.Sample.Controls;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// The map's drawing on a map view.
    /// </summary>
    public partial class Map
    {
        public Map(MimeviaMapView mapView)
        {
            MapView = mapView;
        }

        public MimeviaMapView MapView { get; }

        /// <summary>
        /// The drawn ways, one child each; the land shapes are drawn apart (StaticChildren).
        /// </summary>
        public IList<IVirtualChild> VirtualChildren { get; private set; } = new List<IVirtualChild>();

        partial void CreateVirtualChildren()
        {
            // Areas first, so roads are drawn over them.
            VirtualChildren = Ways.Values.Where(w => !IsLand(w))
                .Select(w => new VirtualWay(this, w))
                .OrderBy(w => w.IsArea ? 0 : 1)
                .Cast<IVirtualChild>()
                .ToList();
        }

        partial void ClearVirtualChildren()
        {
            VirtualChildren = new List<IVirtualChild>();
        }
    }
}
