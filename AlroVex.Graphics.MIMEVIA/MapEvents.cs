using System;
using System.Windows;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// How far the reading of a map file has gone.
    /// </summary>
    public class FilterProgressChangedEventArgs : EventArgs
    {
        public FilterProgressChangedEventArgs(long objectsRead)
        {
            ObjectsRead = objectsRead;
        }

        /// <summary>
        /// Nodes, ways and relations read so far.
        /// </summary>
        public long ObjectsRead { get; }
    }

    /// <summary>
    /// A click on a drawn intersection of the map: SiteData is what the site is made from (the
    /// region's ways or nodes).
    /// </summary>
    public class MapViewRoutedEventArgs : RoutedEventArgs
    {
        public MapViewRoutedEventArgs(RoutedEvent routedEvent, object siteData)
            : base(routedEvent)
        {
            SiteData = siteData;
        }

        public object SiteData { get; }
    }
}

namespace AlroVex.SI.Mapping.OSMStreamFilterProgress
{
    public delegate void FilterProgressChangedEventHandler(object sender, FilterProgressChangedEventArgs e);
}
