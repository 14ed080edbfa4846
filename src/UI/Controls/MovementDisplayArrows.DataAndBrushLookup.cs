using System.Linq;
using System.Windows.Media;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public partial class MovementDisplayArrows : Grid
    {
        #region Internal methods: these are used elsewhere inside the control
        /// <summary>
        /// Builds the label for a pedestrian crossing from the site-volume-bin source. Returns null
        /// when there is no source, no matching property or a null value, so callers must treat
        /// null as "no label".
        /// </summary>
        internal string GetPedestrianDataSiteVolumeBin(int stage, enumSIPedMovTypes crossingType)
        {
            object pedestrianDataSource = GetPedestrianDataSourceSiteVolumeBin(stage, crossingType);

            // Checked before the main crossing branch, so a missing crossing movement gives null
            // even when the leg holds a main crossing volume.
            if (pedestrianDataSource == null) return null;

            string s = string.Empty;
            PropertyInfo p;

            // If volume is main crossing volume then it is not stored at the crossing movement level
            // and has to be recovered from the leg

            if (crossingType == enumSIPedMovTypes.MainCrossing && SiteVolumeLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.IncludedInTotals)
            {
                // Specific volume...

                p = SiteVolumeLeg.GetType().GetProperty("PedMainCrossingVolume");

                if (p != null)
                {
                    object value = p.GetValue(SiteVolumeLeg, null);

                    if (value != null)
                    {
                        // FormatString is used as a composite format with the value as argument 0,
                        // e.g. "{0:N0}" turns 1234 into "1,234"; when it is null or empty,
                        // ToString() is used instead.
                        s = !string.IsNullOrEmpty(FormatString) ? string.Format(FormatString, value) : value.ToString();
                        return s;
                    }
                }

                // A main crossing with a specific volume never falls back to the movement's own
                // property, even when the leg has no such property or its value is null.
                return null;
            }

            // ...else all other volumes...

            p = pedestrianDataSource.GetType().GetProperty(PedestrianDataPath);

            // PedestrianDataPath is looked up by name on the runtime type, so a renamed or
            // misspelled property silently gives no label rather than an error.
            if (p != null)
            {
                object value = p.GetValue(pedestrianDataSource, null);

                if (value != null)
                {
                    s = !string.IsNullOrEmpty(FormatString) ? string.Format(FormatString, value) : value.ToString();
                    return s;
                }
            }

            return null;
        }

        internal object GetPedestrianDataSource(int stage, enumSIPedMovTypes crossingType)
        {
            /*
             * Can be:
             * - output if output data is available and required
             * - otherwise site/current version data
             */

            switch (DataSourceType)
            {
                case enumSIMovementDisplayDataSource.Input:

                    // SingleOrDefault throws if more than one movement shares the same stage and
                    // crossing type, so that pair must be unique per leg.
                    return Leg.SortedPossibleAndExistingMovementPeds.SingleOrDefault(m => m.Stage_no == stage && m.Type == (int)crossingType);

                case enumSIMovementDisplayDataSource.Output:

                    // An Outputset set on the control wins over the site's most recent one; with
                    // neither, no output data is shown.
                    Outputset outputset = Outputset ?? Leg.Site.Outputset_Mostrecent;

                    if (outputset != null)
                    {
                        return outputset.CurrentVersionOutputMovementPeds.SingleOrDefault(m => m.Stage == stage && m.Pedestriantype == crossingType);
                    }

                    // Any data source type other than these two also gives null.
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as the site-volume-bin version, but the main crossing volume and its option
        /// are read from Leg, and the source follows DataSourceType.
        /// </summary>
        internal string GetPedestrianData(int stage, enumSIPedMovTypes crossingType)
        {
            object pedestrianDataSource = GetPedestrianDataSource(stage, crossingType);

            if (pedestrianDataSource == null) return null;

            string s = string.Empty;
            PropertyInfo p;

            // If volume is main crossing volume then retrieve it from the leg

            if (crossingType == enumSIPedMovTypes.MainCrossing && Leg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.IncludedInTotals)
            {
                // Specific volume...

                p = Leg.GetType().GetProperty("PedMainCrossingVolume");

                if (p != null)
                {
                    object value = p.GetValue(Leg, null);

                    if (value != null)
                    {
                        s = !string.IsNullOrEmpty(FormatString) ? string.Format(FormatString, value) : value.ToString();
                        return s;
                    }
                }

                return null;
            }

            // ...else all other volumes...

            p = pedestrianDataSource.GetType().GetProperty(PedestrianDataPath);

            if (p != null)
            {
                object value = p.GetValue(pedestrianDataSource, null);

                if (value != null)
                {
                    s = !string.IsNullOrEmpty(FormatString) ? string.Format(FormatString, value) : value.ToString();
                    return s;
                }
            }

            return null;
        }

        internal Brush GetBrush(int origin, int destination)
        {
            // Vehicle movements with no data source get no brush, so nothing is drawn for them.
            object dataSource = GetDataSource(origin, destination);

            if (dataSource == null) return null;

            // Try the data source for a brush

            PropertyInfo p = dataSource.GetType().GetProperty(BrushPath);

            // A missing property falls back to the application resource, while a present property
            // holding a non-Brush value gives null; these two cases are deliberately not merged.
            if (p == null)
            {
                // No brush property in data source: use app brushMovementExists

                return (Brush)Application.Current.TryFindResource("brushMovementExists");;
            }

            // Found brush property in data source: retrieve and check it

            object b = p.GetValue(dataSource, null);

            // TryFindResource returns null if the resource key is absent, so the fallback can
            // still be null.
            if (b is Brush) return (Brush)b;

            return null;
        }

        /// <summary>
        /// PedestrianBrush overrides the data source for every crossing, even ones with no data
        /// source.
        /// </summary>
        internal Brush GetPedestrianBrush(int stage, enumSIPedMovTypes crossingType)
        {
            // A brush specified in the control takes precedence

            if (PedestrianBrush != null) return PedestrianBrush;

            object pedestrianDataSource = GetPedestrianDataSource(stage, crossingType);

            if (pedestrianDataSource == null) return null;

            // Try the data source for a brush

            PropertyInfo p = pedestrianDataSource.GetType().GetProperty(PedestrianBrushPath);

            if (p == null)
            {
                // No brush property in data source: use app brushMovementExists

                return (Brush)Application.Current.TryFindResource("brushMovementExists"); ;
            }

            // Found brush property in data source: retrieve and check it

            object b = p.GetValue(pedestrianDataSource, null);

            if (b is Brush) return (Brush)b;

            return null;
        }

        /// <summary>
        /// Same precedence and fallback as GetPedestrianBrush, but it reads from the
        /// site-volume-bin source.
        /// </summary>
        internal Brush GetPedestrianBrushSiteVolumeBin(int stage, enumSIPedMovTypes crossingType)
        {
            // A brush specified in the control takes precedence

            if (PedestrianBrush != null) return PedestrianBrush;

            object pedestrianDataSource = GetPedestrianDataSourceSiteVolumeBin(stage, crossingType);

            if (pedestrianDataSource == null) return null;

            // Try the data source for a brush

            PropertyInfo p = pedestrianDataSource.GetType().GetProperty(PedestrianBrushPath);

            if (p == null)
            {
                // No brush property in data source: use app brushMovementExists

                return (Brush)Application.Current.TryFindResource("brushMovementExists"); ;
            }

            // Found brush property in data source: retrieve and check it

            object b = p.GetValue(pedestrianDataSource, null);

            if (b is Brush) return (Brush)b;

            return null;
        }
        #endregion
    }
}
