/*
 * Shows a preview of an intersection site, drawn as a SiteLayout inside a zoom-and-pan control.
 * The user can change the site's control type, the direction of its major road and the orientation
 * of single legs. Each such change sets the pending SiteType or edits OrientationMapping, then
 * UpdateSite asks Mapview to build a fresh Site from Tag, the current model and those values.
 * Assigning the Site dependency property runs OnSiteChanged, which disposes the old layout, draws
 * the new one and resets the radios through UpdateControls. The radio handlers then write approach
 * controls and pedestrian crossings on the current legs in place and redraw with RefreshLayout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MapSnipPreviewDialog.xaml
    /// </summary>
    public partial class MapSnipPreviewDialog : MasterSIProjectDBBasedDialog
    {
        #region Variables
        // Editor variables
        private SiteLayout layout = null;
        /// <summary>
        /// Passed unchanged to Mapview.CreateSite on every rebuild; it is kept in this class's own
        /// field.
        /// </summary>
        private object _Tag;
        /// <summary>
        /// Builds each replacement Site in UpdateSite; only the signals and all-way stop branches
        /// check it for null before rebuilding.
        /// </summary>
        private MimeviaMaps _Mapview;
        /// <summary>
        /// Orientation of a leg with Approach_control 1, found by UpdateControls and used to
        /// preselect the matching major road radio when give-way or two-way stop is chosen.
        /// </summary>
        private int majorRoadOrientation;
        /// <summary>
        /// Read from the first Site only, while it is still null, so later rebuilt sites do not
        /// change it; when false, the control handlers reset every leg's main pedestrian crossing
        /// to none after each change.
        /// </summary>
        private bool? hasPeds = null;
        private bool supressChangedEvent = false;
        /// <summary>
        /// Maps a heading, the double key, to a leg orientation value; UpdateLegOrientations
        /// rewrites the value for the selected leg and UpdateSite passes the whole map to
        /// CreateSite.
        /// </summary>
        Dictionary<double, int> _OrientationMapping;
        /// <summary>
        /// Intersection type that the next UpdateSite call asks for; it is copied from each new
        /// Site in OnSiteChanged and changed by the radio handlers just before they rebuild.
        /// </summary>
        private enumSIIntersectionTypes SiteType;
        #endregion

        #region Dependency properties
        /// <summary>
        /// WPF runs the callback only when the new value is not equal to the old one, so each
        /// rebuild through UpdateSite redraws the preview and resets the radios.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(MapSnipPreviewDialog),
            new PropertyMetadata((s, e) => ((MapSnipPreviewDialog)s).OnSiteChanged(e)));
        #endregion

        #region Properties
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        public MimeviaMaps Mapview
        {
            get { return _Mapview; }
            set { _Mapview = value; }
        }


        public Dictionary<double, int> OrientationMapping
        {
            get { return _OrientationMapping; }
            set { _OrientationMapping = value; }
        }

        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        #endregion

        // ---------------------------------------------------------------
        #region Constructors and destructors

        public MapSnipPreviewDialog() : base()
        {
            InitializeComponent();
        }

        // ---------------------------------------------------------------
        #endregion

        // ---------------------------------------------------------------
        #region Methods
        protected override bool DoValidateChanges()
        {
            // No checks are made, so the dialog always accepts its changes.
            return true;
        }
        
        /// <summary>
        /// The old layout is detached from zoomAndPanControl before it is disposed, so the control
        /// never holds a disposed element. With a null Site the preview stays empty and the radios
        /// keep their current state.
        /// </summary>
        private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            if (layout != null)
            {
                zoomAndPanControl.Content = null;
                layout.Dispose();
                layout = null;
            }

            if (Site != null)
            {
                layout = SiteLayout.Create(Site);
                
                zoomAndPanControl.Content = layout;

                if (!hasPeds.HasValue)
                {
                    hasPeds = Site.HasRunningMovementPeds; 
                }

                SiteType = Site.Sitetype;
                supressChangedEvent = true;
                UpdateControls();
                supressChangedEvent = false;
            }
        }

        /// <summary>
        /// Same teardown and redraw as OnSiteChanged, but it leaves hasPeds and SiteType alone. The
        /// handlers call it after editing legs of the current Site in place, which does not change
        /// the property and so would not fire the callback.
        /// </summary>
        private void RefreshLayout()
        {
            if (layout != null)
            {
                zoomAndPanControl.Content = null;
                layout.Dispose();
                layout = null;
            }

            if (Site != null)
            {
                layout = SiteLayout.Create(Site);
                
                zoomAndPanControl.Content = layout;

                UpdateControls();
            }
        }


        /// <summary>
        /// Works from the legs in Site.SortedLegs order. All-way stop stays enabled only for three
        /// or four legs whose orientation differs from the first by an even step: values 0 and 2
        /// differ by 2 and pass, 0 and 3 differ by 3 and fail, and a negative odd difference leaves
        /// remainder -1 and fails too.
        /// </summary>
        private void UpdateControls()
        // Enable / disable major road direction based on current traffic conditions
        {
            radioAWSC.IsEnabled = true;
            Leg[] sortedLegs = Site.SortedLegs.ToArray();
            for (int i = 1; i < sortedLegs.Length; i++)
            {
                // All-way stop only allows legs at right angles to each other
                if (((int)sortedLegs[i].Orientation - (int)sortedLegs[0].Orientation) % 2 != 0)
                {
                    radioAWSC.IsEnabled = false;
                }

                // The major road follows the legs with priority
                if (sortedLegs[i - 1].Approach_control == 1)
                {
                    // Index i-1 never reaches the last sorted leg, so that leg is not checked; the
                    // last priority leg before it wins, and if none has priority the field keeps
                    // its previous value.
                    majorRoadOrientation = (int)sortedLegs[i - 1].Orientation;
                }
            }

            if (Site.Legs.Count < 3 || Site.Legs.Count > 4)
            {
                radioAWSC.IsEnabled = false;  // Not really an intersection...
            }

            // Hide major road directions without legs
            if (!Site.Legs.Any(l => l.Orientation == enumSILegOrientations.South || l.Orientation == enumSILegOrientations.North))
            {
                // Radios are only hidden here; EnableGWRadios and EnableTWSCRadios make them
                // visible again when a leg in that direction exists.
                radioNS_GW.IsEnabled = false;
                radioNS_TWSC.IsEnabled = false;
                radioNS_GW.Visibility = Visibility.Hidden;
                radioNS_TWSC.Visibility = Visibility.Hidden;
            }
            if (!Site.Legs.Any(l => l.Orientation == enumSILegOrientations.SouthEast || l.Orientation == enumSILegOrientations.NorthWest))
            {
                radioNWSE_GW.IsEnabled = false;
                radioNWSE_TWSC.IsEnabled = false;
                radioNWSE_GW.Visibility = Visibility.Hidden;
                radioNWSE_TWSC.Visibility = Visibility.Hidden;
            }
            if (!Site.Legs.Any(l => l.Orientation == enumSILegOrientations.East || l.Orientation == enumSILegOrientations.West))
            {
                radioEW_GW.IsEnabled = false;
                radioEW_TWSC.IsEnabled = false;
                radioEW_GW.Visibility = Visibility.Hidden;
                radioEW_TWSC.Visibility = Visibility.Hidden;
            }
            if (!Site.Legs.Any(l => l.Orientation == enumSILegOrientations.NorthEast || l.Orientation == enumSILegOrientations.SouthWest))
            {
                radioNESW_GW.IsEnabled = false;
                radioNESW_TWSC.IsEnabled = false;
                radioNESW_GW.Visibility = Visibility.Hidden;
                radioNESW_TWSC.Visibility = Visibility.Hidden;
            }

            // Set up the first selection radio combo based on the Site.SiteType
            if (Site.IsSignals)
            {
                // Checking a radio that was not already checked raises its Checked event just as a
                // click would.
                radioSignals.IsChecked = true;
            }
            else if (Site.isGivewayYield)
            {
                radioGiveway.IsChecked = true;
            }
            else if (Site.isTwoWayStop)
            {
                radioTWSC.IsChecked = true;
            }
            else if (Site.IsAWS)
            {
                radioAWSC.IsChecked = true;
            }
        }

        /// <summary>
        /// Closes the hosting window with a true result; when the dialog is not the direct content
        /// of a Window nothing happens.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        // Helper function to close the dialog
        {
            Window window = Parent as Window;
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }

        /// <summary>
        /// Same as OK_Click but closes with a false result.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        // Helper function to close the dialog
        {
            Window window = Parent as Window;
            if (window != null)
            {
                window.DialogResult = false;
                window.Close();
            }
        }

        /// <summary>
        /// Shared Checked handler for the four control type radios, told apart by their x:Name.
        /// Signals and all-way stop rebuild the site here. Give-way and two-way stop only check a
        /// direction radio, whose own handler rebuilds; if majorRoadOrientation matches no case, no
        /// direction is checked and the site stays as it was until the user picks one.
        /// </summary>
        private void radioSiteControl_Checked(object sender, RoutedEventArgs e)
        {
            string name = (sender as RadioButton).Name;
            switch (name)
            {
                case "radioSignals":
                    // Skipped when the site is already signalised, avoiding a needless rebuild,
                    // and when Mapview is unset, since UpdateSite needs it.
                    if (!Site.IsSignals && Mapview != null)
                    {
                        SiteType = enumSIIntersectionTypes.Signalised;
                        this.UpdateSite();
                    }

                    if (hasPeds == false)
                    {
                        IncludePeds(false);
                    }
                    RefreshLayout();
                    break;
                case "radioGiveway":
                    // Unchecking first makes the following IsChecked = true a real change, so its
                    // Checked event fires even when the same direction was selected before.
                    ClearGWRadios();
                    EnableGWRadios(true);

                    // Select the major road matching the current priority legs
                    switch (majorRoadOrientation)
                    {
                        // Both legs of one road map to the same radio, so either orientation
                        // stored in majorRoadOrientation selects it.
                        case (int)enumSILegOrientations.East:
                        case (int)enumSILegOrientations.West:
                            radioEW_GW.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.North:
                        case (int)enumSILegOrientations.South:
                            radioNS_GW.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.NorthEast:
                        case (int)enumSILegOrientations.SouthWest:
                            radioNESW_GW.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.NorthWest:
                        case (int)enumSILegOrientations.SouthEast:
                            radioNWSE_GW.IsChecked = true;
                            break;
                    }
                    break;
                case "radioAWSC":
                    // Repeats the checks from UpdateControls. The exception text comes from
                    // application resources, and TryFindResource yields null when the key is
                    // missing; nothing in this handler catches the exception.
                    var sortedLegs = Site.SortedLegs.ToArray();
                    for (int i = 1; i < sortedLegs.Length; i++)
                    {
                        if (((int)sortedLegs[i].Orientation - (int)sortedLegs[0].Orientation) % 2 != 0)
                        {
                            throw new Exception(Application.Current.TryFindResource("msgboxtextAWSCDiagonalLegNotAllowed") as string);
                        }
                    }

                    if (Site.Legs.Count < 3 || Site.Legs.Count > 4)
                    {
                        throw new Exception(Application.Current.TryFindResource("msgboxtextAWSCWrongLegsCount") as string);  // Not really an intersection...
                    }

                    if (!Site.IsAWS && Mapview != null)
                    {
                        SiteType = enumSIIntersectionTypes.AllWayStop;
                        this.UpdateSite();
                    }
                    RefreshLayout();
                    break;
                case "radioTWSC":
                    ClearTWSCRadios();
                    EnableTWSCRadios(true);

                    // Select the major road matching the current priority legs
                    switch (majorRoadOrientation)
                    {
                        case (int)enumSILegOrientations.East:
                        case (int)enumSILegOrientations.West:
                            radioEW_TWSC.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.North:
                        case (int)enumSILegOrientations.South:
                            radioNS_TWSC.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.NorthEast:
                        case (int)enumSILegOrientations.SouthWest:
                            radioNESW_TWSC.IsChecked = true;
                            break;
                        case (int)enumSILegOrientations.NorthWest:
                        case (int)enumSILegOrientations.SouthEast:
                            radioNWSE_TWSC.IsChecked = true;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each two-way stop direction switches the site to two-way stop if needed before
        /// priorities are written, because SetMajorRoadOrientation edits the legs of whatever Site
        /// is current. Only one orientation of each road is passed; its opposite is found inside
        /// SetMajorRoadOrientation.
        /// </summary>
        private void radioMajorTWSC_Checked(object sender, RoutedEventArgs e)
        {
            string name = (sender as RadioButton).Name;
            switch (name)
            {
                case "radioEW_TWSC":
                    if (!Site.isTwoWayStop)
                    {
                        SiteType = enumSIIntersectionTypes.TwoWayStop;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.East);
                    break;
                case "radioNS_TWSC":
                    if (!Site.isTwoWayStop)
                    {
                        SiteType = enumSIIntersectionTypes.TwoWayStop;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.South);
                    break;
                case "radioNESW_TWSC":
                    if (!Site.isTwoWayStop)
                    {
                        SiteType = enumSIIntersectionTypes.TwoWayStop;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.NorthEast);
                    break;
                case "radioNWSE_TWSC":
                    if (!Site.isTwoWayStop)
                    {
                        SiteType = enumSIIntersectionTypes.TwoWayStop;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.SouthEast);
                    break;
            }

            // Crossings are cleared on every leg when the first site had none, and the redraw
            // follows because these edits change legs in place.
            if (hasPeds == false)
            {
                IncludePeds(false);
            }
            RefreshLayout();
        }

        /// <summary>
        /// Give-way counterpart of radioMajorTWSC_Checked, passing the same orientation for each
        /// direction.
        /// </summary>
        private void radioMajorGW_Checked(object sender, RoutedEventArgs e)
        {
            string name = (sender as RadioButton).Name;
            switch (name)
            {
                case "radioEW_GW":
                    if (!Site.isGivewayYield)
                    {
                        SiteType = enumSIIntersectionTypes.GivewayYield;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.East);
                    break;
                case "radioNS_GW":
                    if (!Site.isGivewayYield)
                    {
                        SiteType = enumSIIntersectionTypes.GivewayYield;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.South);
                    break;
                case "radioNESW_GW":
                    if (!Site.isGivewayYield)
                    {
                        SiteType = enumSIIntersectionTypes.GivewayYield;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.NorthEast);
                    break;
                case "radioNWSE_GW":
                    if (!Site.isGivewayYield)
                    {
                        SiteType = enumSIIntersectionTypes.GivewayYield;
                        this.UpdateSite();
                    }
                    SetMajorRoadOrientation(enumSILegOrientations.SouthEast);
                    break;
            }

            if (hasPeds == false)
            {
                IncludePeds(false);
            }
            RefreshLayout();
        }

        /// <summary>
        /// Legs on the given orientation or its opposite, four steps round the eight values, get
        /// control 1: for 1 the opposite is 5, and for 6 it is (6+4)%8 = 2. Every other leg gets 2
        /// on a give-way site and 3 otherwise, read from the Site as the caller just rebuilt it.
        /// </summary>
        private void SetMajorRoadOrientation(enumSILegOrientations orientation)
        {
            foreach (var leg in Site.Legs)
            {
                // Both legs of the major road get priority, all others are controlled
                if (leg.Orientation == orientation || (int)leg.Orientation == ((int)orientation + 4) % 8)
                {
                    leg.Approach_control = 1;
                }
                else
                {
                    leg.Approach_control = this.Site.isGivewayYield ? 2 : 3;
                }
            }
            // The priorities follow the signs, as the Intersection dialog's OK makes them.
            Site.ResetSitePrioritiesData();
        }


        /// <summary>
        /// Shows the two-way stop radios for directions that have at least one leg and sets their
        /// IsEnabled, undoing the hiding in UpdateControls; radios without legs are left as they
        /// are.
        /// </summary>
        private void EnableTWSCRadios(bool enable = true)
        {
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.South || l.Orientation == enumSILegOrientations.North))
            {
                radioNS_TWSC.IsEnabled = enable;
                radioNS_TWSC.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.SouthEast || l.Orientation == enumSILegOrientations.NorthWest))
            {
                radioNWSE_TWSC.IsEnabled = enable;
                radioNWSE_TWSC.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.East || l.Orientation == enumSILegOrientations.West))
            {
                radioEW_TWSC.IsEnabled = enable;
                radioEW_TWSC.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.NorthEast || l.Orientation == enumSILegOrientations.SouthWest))
            {
                radioNESW_TWSC.IsEnabled = enable;
                radioNESW_TWSC.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Leaves every two-way stop direction unchecked, so the next IsChecked = true raises
        /// Checked again.
        /// </summary>
        private void ClearTWSCRadios()
        {
            radioEW_TWSC.IsChecked = false;
            radioNS_TWSC.IsChecked = false;
            radioNESW_TWSC.IsChecked = false;
            radioNWSE_TWSC.IsChecked = false;
        }

        /// <summary>
        /// Give-way counterpart of EnableTWSCRadios.
        /// </summary>
        private void EnableGWRadios(bool enable = true)
        {
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.South || l.Orientation == enumSILegOrientations.North))
            {
                radioNS_GW.IsEnabled = enable;
                radioNS_GW.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.SouthEast || l.Orientation == enumSILegOrientations.NorthWest))
            {
                radioNWSE_GW.IsEnabled = enable;
                radioNWSE_GW.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.East || l.Orientation == enumSILegOrientations.West))
            {
                radioEW_GW.IsEnabled = enable;
                radioEW_GW.Visibility = Visibility.Visible;
            }
            if (Site.Legs.Any(l => l.Orientation == enumSILegOrientations.NorthEast || l.Orientation == enumSILegOrientations.SouthWest))
            {
                radioNESW_GW.IsEnabled = enable;
                radioNESW_GW.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Leaves every give-way direction unchecked, for the same reason as ClearTWSCRadios.
        /// </summary>
        private void ClearGWRadios()
        {
            radioEW_GW.IsChecked = false;
            radioNS_GW.IsChecked = false;
            radioNESW_GW.IsChecked = false;
            radioNWSE_GW.IsChecked = false;
        }


        /// <summary>
        /// With include true every leg gets main crossing type 1; with false each gets the None
        /// value. The handlers here only call it with false.
        /// </summary>
        private void IncludePeds(bool include = true)
        {
            if (include)
            {
                foreach (var leg in Site.Legs)
                {
                    leg.PedMainCrossingType = 1;
                }
            }
            else
            {
                foreach (var leg in Site.Legs)
                {
                    leg.PedMainCrossingType = (int)enumSIPedMainCrossingTypes.None;
                }
            }
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Fits the whole layout into view once the dialog has loaded.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            zoomAndPanControl.ScaleToFit();
        }

        // ---------------------------------------------------------------
        #endregion

        // ---------------------------------------------------------------
        #region Events

        private void cbNewOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, as when legSelector_SelectionChanged replaces the item list,
            // moves no leg.
            if (cbNewOrientation.SelectedItem != null)
            {
                this.UpdateLegOrientations();
            }
        }

        /// <summary>
        /// Moves the selected leg by finding its OrientationMapping entry through the old
        /// orientation, writing the new one into that entry and rebuilding the whole site from the
        /// map. Picking the leg's own orientation returns at once. legSelector must have a Leg
        /// selected.
        /// </summary>
        private void UpdateLegOrientations()
        {
            Leg selectedLeg = legSelector.SelectedItem as Leg;
            int oldO = (int)selectedLeg.Orientation;
            int newO = (int)cbNewOrientation.SelectedItem;

            if (oldO == newO)
            {
                return;
            }

            KeyValuePair<double, int> o = OrientationMapping.FirstOrDefault(o => o.Value == oldO);

            double heading = o.Key;
            OrientationMapping[heading] = newO;

           this.UpdateSite();

            // Then update controls based on new values
            ClearGWRadios();
            // Each direction radio that has a leg is shown and enabled again, since the new
            // orientations can give a road to a direction that had none.
            EnableGWRadios();
            ClearTWSCRadios();
            EnableTWSCRadios();

            this.RefreshLayout();

            // Rebuilding replaced every Leg object, so the selection is restored by finding the
            // leg now at newO on the new Site.
            legSelector.SelectedItem = Site.Legs.FirstOrDefault(l => (int)l.Orientation == newO);

        }

        /// <summary>
        /// Offers the orientations the selected leg can reach without passing another leg: its own,
        /// then free ones stepping up, then free ones stepping down. With legs at 0, 2, 4 and 6 and
        /// the leg at 2 selected, the list is 2, 3, 1. Each scan stops at an occupied value, at the
        /// latest when it wraps back to the selected leg, so both loops end.
        /// </summary>
        private void legSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<int> orientations = new();
            int currentOrientation;
            if (legSelector.SelectedItem == null)
            {
                return;
            }

            currentOrientation = (int)(legSelector.SelectedItem as Leg).Orientation;
            orientations.Add(currentOrientation);

            // Free orientations turning one way up to the next leg...
            int newOrientation = (currentOrientation + 1) % 8;
            while (!Site.Legs.Any(l => (int)l.Orientation == newOrientation))
            {
                orientations.Add(newOrientation);
                newOrientation = (newOrientation + 1) % 8;
            }

            // ...and turning the other way up to the previous leg
            newOrientation = (currentOrientation - 1) % 8;
            // C# keeps the sign of the left operand, so (0 - 1) % 8 is -1; adding 8 turns it into
            // 7.
            if (newOrientation < 0)
            {
                newOrientation += 8;
            }
            while (!Site.Legs.Any(l => (int)l.Orientation == newOrientation))
            {
                orientations.Add(newOrientation);
                newOrientation = (newOrientation - 1) % 8;
                if (newOrientation < 0)
                {
                    newOrientation += 8;
                }
            }

            // Selecting the current orientation raises cbNewOrientation_SelectionChanged, where
            // old and new values match and nothing changes.
            cbNewOrientation.ItemsSource = orientations;
            cbNewOrientation.SelectedItem = currentOrientation;
        }

        /// <summary>
        /// Builds a new Site through Mapview from Tag, the current model, SiteType and
        /// OrientationMapping. The assignment runs OnSiteChanged, which redraws the layout and
        /// resets the radios from the new site.
        /// </summary>
        private void UpdateSite()
        {
            Site = Mapview.CreateSite(Tag, Site.Model, (int)SiteType, OrientationMapping);
        }


        #endregion
    }

}
