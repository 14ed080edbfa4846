using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>Control that displays a grid of either vehicle movements or pedestrian movements, with arrow buttons starting at each origin approach leg and ending at each destination exit leg. Clicking on any button generates an event that enables a containing window to handle that event.</summary>
    /// <seealso cref="System.Windows.Controls.Grid" />
    public partial class MovementDisplayArrows : Grid
    {
        /// <summary>The data source type property</summary>
        public static DependencyProperty DataSourceTypeProperty;

        /// <summary>The data path property</summary>
        public static DependencyProperty DataPathProperty;

        /// <summary>The pedestrian data path property</summary>
        public static DependencyProperty PedestrianDataPathProperty;

        /// <summary>The data template property</summary>
        public static DependencyProperty DataTemplateProperty;

        /// <summary>The pedestrian data template property</summary>
        public static DependencyProperty PedestrianDataTemplateProperty;

        /// <summary>The brush property</summary>
        public static DependencyProperty BrushProperty;

        /// <summary>The brush path property</summary>
        public static DependencyProperty BrushPathProperty;

        /// <summary>The selected brush property</summary>
        public static DependencyProperty SelectedBrushProperty;

        /// <summary>The pedestrian brush property</summary>
        public static DependencyProperty PedestrianBrushProperty;

        /// <summary>The pedestrian brush path property</summary>
        public static DependencyProperty PedestrianBrushPathProperty;

        /// <summary>The format string property</summary>
        public static DependencyProperty FormatStringProperty;

        /// <summary>The show vehicles property</summary>
        public static DependencyProperty ShowVehiclesProperty;

        /// <summary>The show pedestrians property</summary>
        public static DependencyProperty ShowPedestriansProperty;

        /// <summary>The show movement i ds property</summary>
        public static DependencyProperty ShowMovementIDsProperty;

        /// <summary>The show movement o d names property</summary>
        public static DependencyProperty ShowMovementODNamesProperty;

        /// <summary>The font size property</summary>
        public static DependencyProperty FontSizeProperty;

        /// <summary>The leg property</summary>
        public static DependencyProperty LegProperty;

        /// <summary>The site volume leg property</summary>
        public static DependencyProperty SiteVolumeLegProperty;

        /// <summary>The site volume bin property</summary>
        public static DependencyProperty SiteVolumeBinProperty;

        /// <summary>The outputset property</summary>
        public static DependencyProperty OutputsetProperty;

        /// <summary>The show all pedestrians for volume bin property</summary>
        public static DependencyProperty ShowAllPedestriansForVolumeBinProperty;

        /// <summary>Initializes a new instance of the <see cref="MovementDisplayArrows"/> class using default settings.</summary>
        public MovementDisplayArrows()
        {
            InitializeComponent();
        }

        /// <summary>Gets or sets the Enum specifying the data source type.</summary>
        /// <value>The data source type.</value>
        public enumSIMovementDisplayDataSource DataSourceType
        {
            // Defaults to VOD. Changing it goes through DataChanged, not straight to Refresh, so
            // it only redraws when the data guard there passes.
            get => (enumSIMovementDisplayDataSource)GetValue(DataSourceTypeProperty);
            set => SetValue(DataSourceTypeProperty, value);
        }

        /// <summary>Gets or sets the path to the vehicle data source.</summary>
        /// <value>The data path.</value>
        public string DataPath
        {
            get => (string)GetValue(DataPathProperty);
            set => SetValue(DataPathProperty, value);
        }

        /// <summary>Gets or sets the path to the pedestrian data source.</summary>
        /// <value>The pedestrian data path.</value>
        public string PedestrianDataPath
        {
            get => (string)GetValue(PedestrianDataPathProperty);
            set => SetValue(PedestrianDataPathProperty, value);
        }

        /// <summary>Gets or sets the data template.</summary>
        /// <value>The data template.</value>
        public DataTemplate DataTemplate
        {
            get => (DataTemplate)GetValue(DataTemplateProperty);
            set => SetValue(DataTemplateProperty, value);
        }

        /// <summary>Gets or sets the pedestrian data template.</summary>
        /// <value>The pedestrian data template.</value>
        public DataTemplate PedestrianDataTemplate
        {
            get => (DataTemplate)GetValue(PedestrianDataTemplateProperty);
            set => SetValue(PedestrianDataTemplateProperty, value);
        }

        /// <summary>Gets or sets the brush.</summary>
        /// <value>The brush.</value>
        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }

        /// <summary>Gets or sets the data path, from the vehicle data source type, used to obtain the <see cref="Brush"/> for each button/arrow.</summary>
        /// <value>The brush path.</value>
        public string BrushPath
        {
            get => (string)GetValue(BrushPathProperty);
            set => SetValue(BrushPathProperty, value);
        }

        /// <summary>Gets or sets the selected brush.</summary>
        /// <value>The brush.</value>
        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        /// <summary>Gets or sets the pedestrian brush.</summary>
        /// <value>The pedestrian brush.</value>
        public Brush PedestrianBrush
        {
            get => (Brush)GetValue(PedestrianBrushProperty);
            set => SetValue(PedestrianBrushProperty, value);
        }

        /// <summary>Gets or sets the data path, from the pedestrian data source type, used to obtain the <see cref="PedestrianBrush"/> for each button/arrow.</summary>
        /// <value>The pedestrian brush path.</value>
        public string PedestrianBrushPath
        {
            get => (string)GetValue(PedestrianBrushPathProperty);
            set => SetValue(PedestrianBrushPathProperty, value);
        }

        /// <summary>Gets or sets the format string.</summary>
        /// <value>The format string.</value>
        public string FormatString
        {
            get => (string)GetValue(FormatStringProperty);
            set => SetValue(FormatStringProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether to show vehicles.</summary>
        /// <value><c>true</c> if show vehicles; otherwise, <c>false</c>.</value>
        public bool ShowVehicles
        {
            // Defaults to true. Every change triggers Refresh directly, without the data checks in
            // DataChanged.
            get => (bool)GetValue(ShowVehiclesProperty);
            set => SetValue(ShowVehiclesProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether to show pedestrians.</summary>
        /// <value><c>true</c> if show pedestrians; otherwise, <c>false</c>.</value>
        public bool? ShowPedestrians
        {
            // Nullable with no registered default, so it starts as null rather than false. Any
            // change, including to null, triggers Refresh.
            get => (bool?)GetValue(ShowPedestriansProperty);
            set => SetValue(ShowPedestriansProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether to show movement ids.</summary>
        /// <value><c>true</c> if show movement ids; otherwise, <c>false</c>.</value>
        public bool ShowMovementIDs
        {
            // Starts false. Every change triggers Refresh directly.
            get => (bool)GetValue(ShowMovementIDsProperty);
            set => SetValue(ShowMovementIDsProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether to show movement od names.</summary>
        /// <value><c>true</c> if show movement od names; otherwise, <c>false</c>.</value>
        public bool ShowMovementODNames
        {
            // Starts false. Every change triggers Refresh directly.
            get => (bool)GetValue(ShowMovementODNamesProperty);
            set => SetValue(ShowMovementODNamesProperty, value);
        }

        /// <summary>Gets or sets the size of the font.</summary>
        /// <value>The size of the font.</value>
        public double FontSize
        {
            // The registration gives no default value, so this starts at 0 until it is set. Every
            // change triggers Refresh.
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>Gets or sets the leg.</summary>
        /// <value>The leg.</value>
        public Leg Leg
        {
            // Changing the leg goes through DataChanged. It is also the orientation used to pick
            // SiteVolumeLeg from SiteVolumeBin.
            get => (Leg)GetValue(LegProperty);
            set => SetValue(LegProperty, value);
        }

        /// <summary>Gets or sets the site volume leg.</summary>
        /// <value>The site volume leg.</value>
        public SiteVolumeLeg SiteVolumeLeg
        {
            // May be set by DataChanged from SiteVolumeBin instead of by a binding. Pedestrian
            // lookups require it to be non-null.
            get => (SiteVolumeLeg)GetValue(SiteVolumeLegProperty);
            set => SetValue(SiteVolumeLegProperty, value);
        }

        /// <summary>Gets or sets the site volume bin.</summary>
        /// <value>The site volume bin.</value>
        public SiteVolumeBin SiteVolumeBin
        {
            get => (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
            set => SetValue(SiteVolumeBinProperty, value);
        }

        /// <summary>Gets or sets the outputset.</summary>
        /// <value>The outputset.</value>
        public Outputset Outputset
        {
            get => (Outputset)GetValue(OutputsetProperty);
            set => SetValue(OutputsetProperty, value);
        }

        /// <summary>Gets or sets a value indicating whether to show all pedestrians for volume bin.</summary>
        /// <value><c>true</c> if show all pedestrians for volume bin; otherwise, <c>false</c>.</value>
        public bool ShowAllPedestriansForVolumeBin
        {
            // When true, a Leg alone is no longer enough to redraw. DataChanged then requires both
            // SiteVolumeLeg and SiteVolumeBin.
            get => (bool)GetValue(ShowAllPedestriansForVolumeBinProperty);
            set => SetValue(ShowAllPedestriansForVolumeBinProperty, value);
        }

        /// <summary>
        /// Runs whenever DataSourceType, Leg, SiteVolumeLeg, SiteVolumeBin, Outputset or
        /// ShowAllPedestriansForVolumeBin changes. It may derive a missing SiteVolumeLeg, then
        /// calls Refresh only when there is enough data to draw.
        /// </summary>
        private void DataChanged(DependencyPropertyChangedEventArgs e)
        {
            // Fills in SiteVolumeLeg only while it is null, using the bin leg whose Orientation
            // matches Leg. A leg already set is kept even if Leg or SiteVolumeBin changes later.
            // If no orientation matches, FirstOrDefault gives null and the property stays null.
            // Setting a new value raises this callback again, so the nested call can run Refresh
            // before this one does.
            if (SiteVolumeBin is not null && Leg is not null && SiteVolumeLeg is null)
                SiteVolumeLeg = SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == Leg.Orientation);

            // Stops unless either a Leg is set without ShowAllPedestriansForVolumeBin, or both
            // SiteVolumeLeg and SiteVolumeBin are set. For example, Leg set and the flag false
            // reaches Refresh even with no bin. The flag true with no SiteVolumeLeg returns here.
            if ((Leg is null || ShowAllPedestriansForVolumeBin) && (SiteVolumeLeg is null || SiteVolumeBin is null))
                return;

            Refresh();
        }

        /// <summary>
        /// Returns the vehicle movement record for one grid cell, or null when the source type has
        /// no lookup or nothing matches. For VOD, origin and destination are matched against the
        /// movement's origin and destination legs. For Output, only the destination is compared.
        /// SingleOrDefault throws if more than one record matches.
        /// </summary>
        internal object GetDataSource(int origin, int destination)
        {
            // The output set is only resolved for the Output source type. When the Outputset
            // property is null it falls back to the most recent one on Leg.Site, so Leg must be
            // set in that case.
            Outputset os = DataSourceType switch
            {
                enumSIMovementDisplayDataSource.Output => Outputset ?? Leg.Site.Outputset_Mostrecent,
                _ => null,
            };

            // Input reads from Leg, so Leg must not be null here. For Output, a null output set
            // gives null rather than an exception.
            return DataSourceType switch
            {
                enumSIMovementDisplayDataSource.Input => Leg.SortedExistingMovVehODs.SingleOrDefault(vod => vod.Orig_leg == origin && vod.Dest_leg == destination),
                enumSIMovementDisplayDataSource.Output => os?.Output_movement_vehicle_ods.SingleOrDefault(vod => (int)vod.Destination == destination),
                _ => null
            };
        }

        /// <summary>
        /// Looks up the pedestrian volume for one crossing on SiteVolumeLeg by parent stage and
        /// crossing type. SiteVolumeLeg must be set before this is called. It gives null when no
        /// entry matches and throws when two entries share the same stage and crossing type.
        /// </summary>
        internal object GetPedestrianDataSourceSiteVolumeBin(int stage, enumSIPedMovTypes crossingType) => SiteVolumeLeg.SortedPossibleExistingVolPeds
            .SingleOrDefault(pv => pv.StageNo == stage && pv.Type == (int)crossingType);

    }
}
