// Stand-in for Itinero (no package registry here serves it): which OpenStreetMap roads a vehicle
// may drive and in which direction.
using System.Collections.Generic;
using OsmSharp.Tags;

namespace Itinero.Osm.Vehicles
{
    public class Vehicle
    {
        public static readonly Vehicle Car = new Vehicle("car", new HashSet<string>
        {
            "motorway", "motorway_link", "trunk", "trunk_link", "primary", "primary_link",
            "secondary", "secondary_link", "tertiary", "tertiary_link", "unclassified",
            "residential", "living_street", "service", "road",
        });

        private readonly HashSet<string> _highways;

        private Vehicle(string name, HashSet<string> highways)
        {
            Name = name;
            _highways = highways;
        }

        public string Name { get; }

        /// <summary>
        /// Whether the vehicle may drive a way with these tags: a road type it uses, not closed
        /// to it by an access tag.
        /// </summary>
        internal bool CanTraverse(TagsCollectionBase tags)
        {
            if (tags == null || !tags.TryGetValue("highway", out string highway) || !_highways.Contains(highway))
                return false;
            foreach (string key in new[] { "access", "motor_vehicle", Name })
            {
                if (tags.TryGetValue(key, out string access) && (access == "no" || access == "private"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 1 for a road driven only along its nodes, -1 only against them, 0 both ways.
        /// </summary>
        internal int Direction(TagsCollectionBase tags)
        {
            if (tags.TryGetValue("oneway", out string oneway))
            {
                if (oneway == "yes" || oneway == "true" || oneway == "1")
                    return 1;
                if (oneway == "-1" || oneway == "reverse")
                    return -1;
                if (oneway == "no")
                    return 0;
            }
            // Roundabouts and motorways are one-way unless tagged otherwise.
            if (tags.TryGetValue("junction", out string junction) && (junction == "roundabout" || junction == "circular"))
                return 1;
            if (tags.TryGetValue("highway", out string highway) && highway == "motorway")
                return 1;
            return 0;
        }
    }
}
