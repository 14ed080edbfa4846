using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// A movement display of the resource database: its names, the output properties its arrows
    /// show and colour by, and its notes.
    /// </summary>
    public partial class Res_movementdisplay : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay>
    {
        private static readonly char[] LineBreaks = { '\r', '\n' };

        public Res_movementdisplay(global::AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay entity)
            : base(entity)
        {
        }

        public int Movementdisplay_id
        {
            get { return Entity.Movementdisplay_id; }
        }

        public int Movementdisplay_group_id
        {
            get { return Entity.Movementdisplay_group_id; }
        }

        public int Lanedisplay_id
        {
            get { return Entity.Lanedisplay_id; }
        }

        public string Resource_name
        {
            get { return Entity.Resource_name; }
        }

        /// <summary>
        /// The display's name: the string resource of its resource name, else its stored name.
        /// </summary>
        public string Name
        {
            get { return SIResourceManager.GetStringResource(Entity.Resource_name) ?? Entity.Name; }
        }

        public string Name_Approach
        {
            get { return Entity.Name_approach ?? Name; }
        }

        public string Name_Lane
        {
            get { return Entity.Name_lane ?? Name; }
        }

        public string DisplayShortName
        {
            get { return Entity.Display_short_name ?? Name; }
        }

        public string Property_arrowtext_vehicle
        {
            get { return Entity.Property_arrowtext_vehicle; }
        }

        public string Property_arrowcolor_vehicle
        {
            get { return Entity.Property_arrowcolor_vehicle; }
        }

        public string Property_arrowtext_ped
        {
            get { return Entity.Property_arrowtext_ped; }
        }

        /// <summary>
        /// True when some movement classes have no value in this display (shown as N/A).
        /// </summary>
        public bool HasNAMovClass
        {
            get { return Entity.Has_na_mov_class; }
        }

        /// <summary>
        /// True when the display shows a value that does not change with the results.
        /// </summary>
        public bool isConstant
        {
            get { return Entity.Is_constant; }
        }

        /// <summary>
        /// The display's footnotes (one a line of the stored notes), none when footnotes are not
        /// shown. The movement and route name flags say what the diagram labels show; the stored
        /// notes hold for both.
        /// </summary>
        public IEnumerable<string> GetFootnotes(bool ShowFootnotes, bool movementName, bool routeName)
        {
            if (!ShowFootnotes || string.IsNullOrEmpty(Entity.Footnotes))
                return Enumerable.Empty<string>();
            return Entity.Footnotes.Split(LineBreaks, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The legend of the method versions the display's values come from, by version number:
        /// each stored line is "number text".
        /// </summary>
        public SortedDictionary<int, string> GetVersionsLegendSortedDictionary()
        {
            var legend = new SortedDictionary<int, string>();
            if (string.IsNullOrEmpty(Entity.Versions_legend))
                return legend;
            foreach (string line in Entity.Versions_legend.Split(LineBreaks, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Split(new[] { ' ' }, 2);
                if (int.TryParse(parts[0], out int version))
                    legend[version] = parts.Length > 1 ? parts[1] : string.Empty;
            }
            return legend;
        }
    }
}
