/*
 * Sets up a geometry dialog that works on one site. The constructor first takes the leg and lane
 * lookup dictionaries from ApplyToButton and ApplyToComboBox, then builds the controls from the
 * markup, then creates empty collections for leg items keyed by orientation and for island
 * connections. The three colour collections are WPF dependency properties, so bindings in the
 * markup can observe them. Changes to the edited state pass straight through to
 * MasterSiteBasedDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using AlroVex.SI.UI.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System.Collections.ObjectModel;

using AlroVex.SI.UI.Controls;
using Xceed.Wpf.Toolkit;

using System.Printing;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows {
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog {

        // ********************************************************
        //new property to store all movement control data
        // ********************************************************
        private StructMovVehODControlDataForPriorities[,] _movControls;

        private System.Collections.Generic.Dictionary<Lane_approach, GeoDialogLaneApproachData> _oldLaneApprDataDict;
        /// <summary>
        /// These three maps are keyed by leg orientation and each holds a list of Leg_item. The
        /// constructor creates them empty, so an orientation has no entry until a list is stored
        /// for it, and the indexer throws for an orientation that has no entry.
        /// </summary>
        private System.Collections.Generic.Dictionary<enumSILegOrientations, List<Leg_item>> _addedItemLists;
        private System.Collections.Generic.Dictionary<enumSILegOrientations, List<Leg_item>> _removedItemLists;
        private System.Collections.Generic.Dictionary<enumSILegOrientations, List<Leg_item>> _initialItemLists;

        /// <summary>
        /// Added connections are kept as IslandConnection objects, while removed ones are kept as
        /// GeoDialogIslandConnectionData, so the two lists hold different types.
        /// </summary>
        private List<IslandConnection> _addedIslandConnections;
        private List<GeoDialogIslandConnectionData> _removedIslandConnections;
        List<IslandConnection> _initialIslandConnections;

        private bool _areArrowsUpdated;
        /// <summary>
        /// Each of these four fields is set once in the constructor. The plain pair comes from
        /// ApplyToButton and the ForComboBox pair comes from ApplyToComboBox.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> allSitesAllLegsList;
        private System.Collections.Generic.Dictionary<string, object> allSitesAllLegsListForComboBox;
        private System.Collections.Generic.Dictionary<string, object> allSitesAllLanesList;
        private System.Collections.Generic.Dictionary<string, object> allSitesAllLanesListForComboBox;

        private Island _currentIsland;

        /// <summary>
        /// A property that stores the list of dropdown colours available for the current graphicsThingy.
        /// </summary>
        public ObservableCollection<ColorItem> AvailableColours {
            get { return (ObservableCollection<ColorItem>)GetValue(AvailableColoursProperty); }
            set { SetValue(AvailableColoursProperty, value); }
        }
        /// <summary>
        /// The property is registered without metadata, so its default is null and the getter's
        /// cast returns null until a collection is assigned. The same holds for StandardColours and
        /// SiteColours.
        /// </summary>
        public static DependencyProperty AvailableColoursProperty = DependencyProperty.Register("AvailableColours", typeof(ObservableCollection<ColorItem>), typeof(GeometryDialog));

        /// <summary>
        /// A property that stores the standard colours for the colour dropdown.
        /// </summary>
        public ObservableCollection<ColorItem> StandardColours {
            get { return (ObservableCollection<ColorItem>)GetValue(StandardColoursProperty); }
            set { SetValue(StandardColoursProperty, value); }
        }
        public static DependencyProperty StandardColoursProperty = DependencyProperty.Register("StandardColours", typeof(ObservableCollection<ColorItem>), typeof(GeometryDialog));

        /// <summary>
        /// A property that stores the site colours for the colour dropdown.
        /// </summary>
        public ObservableCollection<ColorItem> SiteColours {
            get { return (ObservableCollection<ColorItem>)GetValue(SiteColoursProperty); }
            set { SetValue(SiteColoursProperty, value); }
        }
        public static DependencyProperty SiteColoursProperty = DependencyProperty.Register("SiteColours", typeof(ObservableCollection<ColorItem>), typeof(GeometryDialog));

        public bool IsLayoutEditing {
            get { return (bool)GetValue(IsLayoutEditingProperty); }
            set { SetValue(IsLayoutEditingProperty, value); }
        }

        public GeometryDialog() {
            // These lookups are assigned before InitializeComponent runs, so they are already in
            // place when the controls defined in the markup are created.
            allSitesAllLegsList = ApplyToButton.list_AllSitesAllLegs;

            allSitesAllLegsListForComboBox = ApplyToComboBox.list_AllSitesAllLegs;

            allSitesAllLanesList = ApplyToButton.list_AllSitesAllLanes;

            allSitesAllLanesListForComboBox = ApplyToComboBox.list_AllSitesAllLanes;

            // InitializeComponent creates selectorLane, so it must run before the LayoutUpdated
            // subscription below.
            InitializeComponent();
            _addedItemLists = new Dictionary<enumSILegOrientations, List<Leg_item>>();
            _removedItemLists = new Dictionary<enumSILegOrientations, List<Leg_item>>();
            _initialItemLists = new Dictionary<enumSILegOrientations, List<Leg_item>>();
            // The handler is attached to LayoutUpdated, so it runs on every layout pass of
            // selectorLane rather than once after rendering.
            this.selectorLane.LayoutUpdated += GeometryDialog_ContentRendered;

            _addedIslandConnections = new List<IslandConnection>();
            _removedIslandConnections = new List<GeoDialogIslandConnectionData>();
        }

        void GeometryDialog_ContentRendered(object sender, EventArgs e) {
        }

        /// <summary>
        /// This override adds no behaviour of its own, so all handling of edited-state changes
        /// stays in MasterSiteBasedDialog.
        /// </summary>
        protected override void DialogEditedPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.DialogEditedPropertyChanged(args);
        }

    }

}
