/*
 * Sweeps many roundabout lane configurations on a background thread, finds for each one the
 * largest island reduction that still gives a valid layout, and shows the chosen results in the
 * dialog. Button_Click clears the result panel and starts CreateLayouts on an STA thread.
 * CreateLayouts reads Parameters through the Dispatcher and walks every permutation of the ranges,
 * dropping lane combinations that fail its rules. For each one left, it builds mock legs and a
 * site, probes SiteLayout.Create over the island-reduction range, stores the result in
 * LookupTables and sends the display and progress updates back to the UI thread. The worker and
 * the UI handlers share _layoutDisplayOption, and displayed layouts stay in roundaboutLayout and
 * layoutsToDispose until DisposeLayouts runs at the start of the next sweep or when the window
 * closes.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Graphics.Layout.Roundabout;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Test.Mock;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Leg = AlroVex.SI.Graphics.Layout.Test.Mock.Leg;
using Site = AlroVex.SI.Graphics.Layout.Test.Mock.Site;
using Leg_item = AlroVex.SI.Graphics.Layout.Test.Mock.Leg_item;
using Leg_roundabout = AlroVex.SI.Graphics.Layout.Test.Mock.Leg_roundabout;
using Lane_approach = AlroVex.SI.Graphics.Layout.Test.Mock.Lane_approach;

namespace AlroVex.SI.UI.Windows.Testing
{
    /// <summary>
    /// Interaction logic for SiteLayoutTestingDialog.xaml
    /// </summary>
    public partial class SiteLayoutTestingDialog : Window
    {
        #region Fields

        /// <summary>
        /// The worker thread running CreateLayouts. It is kept only so Window_Closed can abort it.
        /// Each click overwrites it with the newest thread.
        /// </summary>
        private Thread testThread;
        /// <summary>
        /// Plain copy of the display option, read by the worker at each configuration's display
        /// check. It can't read the dependency property directly because that only works on the UI
        /// thread. It is written by the property-changed callback, by the combo-box handler and
        /// once at the start of each sweep.
        /// </summary>
        private enumSILayoutTestingDisplayOptions _layoutDisplayOption;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets up the parameter sets, selects the first one and binds LayoutDisplayOption to it.
        /// CreateParameterSets must run before the selection, because First on a null ParameterSets
        /// would throw ArgumentNullException.
        /// </summary>
        public SiteLayoutTestingDialog()
        {
            // Collects every layout DisplayLayout creates so DisposeLayouts can release them
            // before the next sweep or on close.
            layoutsToDispose = new System.Collections.Generic.List<RoundaboutLayout>();

            InitializeComponent();

            CreateParameterSets();

            // The predicate always returns true, so this is the first entry, the "Default" set.
            // CreateParameterSets always supplies three sets, so First never meets an empty
            // sequence here.
            this.Parameters = ParameterSets.First(s =>
            {
                return true;
            });

            // Binding so we detect changes programmatically
            SetBinding(LayoutDisplayOptionProperty, new System.Windows.Data.Binding("Parameters.LayoutDisplayOption") { Source = this });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Parameters for the currently displayed tests
        /// </summary>
        public SiteLayoutTestingParameters Parameters
        {
            get
            {
                // Set to the first predefined set by the constructor. The worker reads it once per
                // sweep through Dispatcher.Invoke, because dependency properties can only be read
                // on the UI thread.
                return (SiteLayoutTestingParameters)GetValue(ParametersProperty);
            }
            set
            {
                SetValue(ParametersProperty, value);
            }
        }

        /// <summary>
        /// Predefined parameter sets
        /// </summary>
        public IEnumerable<SiteLayoutTestingParameters> ParameterSets
        {
            get
            {
                // Holds the three sets built by CreateParameterSets. Their order decides which one
                // the constructor selects.
                return (IEnumerable<SiteLayoutTestingParameters>)GetValue(ParameterSetsProperty);
            }
            set
            {
                SetValue(ParameterSetsProperty, value);
            }
        }

        /// <summary>
        /// The layout display mode
        /// </summary>
        public enumSILayoutTestingDisplayOptions LayoutDisplayOption
        {
            get
            {
                // Filled one-way from Parameters.LayoutDisplayOption by the constructor's binding.
                // Every change runs OnLayoutDisplayOptionChanged through the callback registered
                // on LayoutDisplayOptionProperty.
                return (enumSILayoutTestingDisplayOptions)GetValue(LayoutDisplayOptionProperty);
            }
            set
            {
                // A local SetValue on a one-way bound dependency property replaces the binding, so
                // after a direct assignment later changes to Parameters no longer reach this
                // property.
                SetValue(LayoutDisplayOptionProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update when the layout option changes
        /// </summary>
        /// <param name="e"></param>
        private void OnLayoutDisplayOptionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Copies the new value into the field that the worker thread reads. A sweep already
            // running uses it from its next display check on.
            _layoutDisplayOption = LayoutDisplayOption;
        }

        /// <summary>
        /// Start the thread to create layouts
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clears the previous results before the new thread starts. From here on the worker
            // adds one grid per displayed configuration through the Dispatcher.
            container.Children.Clear();
            scrollViewer.ScrollToEnd();
            // Resets the progress bar and makes it visible. CreateLayouts sets its Height back to
            // 0 when a sweep finishes normally.
            progressBar.Value = 0;
            progressBar.Height = 20;

            // The sweep runs off the UI thread so the window stays responsive. It hands every UI
            // change back through Dispatcher.Invoke.
            testThread = new Thread(CreateLayouts) { Name = "layoutTestThread" };
            // WPF objects can only be created on STA threads, and the worker builds
            // RoundaboutLayout elements directly through SiteLayout.Create.
            testThread.SetApartmentState(System.Threading.ApartmentState.STA);
            testThread.Start();
        }

        /// <summary>
        /// Create layouts across the full range of values specified by
        /// the parameters.
        /// 
        /// Note that a background thread is used for the bulk of the work.
        /// </summary>
        private void CreateLayouts()
        {
            // Releases the layouts shown by the previous sweep. This runs on the worker, before
            // the try block, and DisposeLayout swallows any exception from Dispose.
            DisposeLayouts();

            try
            {
                // Declared early but only assigned from the IslandReduction step further down,
                // before the loops use it.
                var step_ir = 0.0;

                // Parameters is a dependency property, so only the object reference is fetched on
                // the UI thread. Everything read from it afterwards, including
                // parameters.ThreeLegs inside the loops, is read on the worker.
                var parameters = Dispatcher.Invoke(() =>
                {
                    return Parameters;
                });

                // Clone the layout options
                var layoutOptions = LayoutOptions.Instance.Clone();

                // The denominator for the progress value. layoutNumber counts every lane-width
                // iteration, including skipped ones, and is compared against it.
                var totalLayouts = parameters.NumLayouts;
                var layoutNumber = 0;
                // The chosen set's display option replaces whatever the field held, so each sweep
                // starts from its parameter set's setting.
                _layoutDisplayOption = parameters.LayoutDisplayOption;
                var driveOnLeft = parameters.DriveOnLeft;

                var startSiteLegGap = parameters.LegGap.Start;
                var endSiteLegGap = parameters.LegGap.End;

                var startLeg1ApproachLanes = parameters.Leg1ApproachLanes.Start;
                var endLeg1ApproachLanes = parameters.Leg1ApproachLanes.End;
                var startLeg1SlipLanes = parameters.Leg1SlipLanes.Start;
                var endLeg1SlipLanes = parameters.Leg1SlipLanes.End;
                var startLeg1ExitLanes = parameters.Leg1ExitLanes.Start;
                var endLeg1ExitLanes = parameters.Leg1ExitLanes.End;
                var startLeg1CirculatingLanes = parameters.Leg1CirculatingLanes.Start;
                var endLeg1CirculatingLanes = parameters.Leg1CirculatingLanes.End;
                var downstreamCirculatingLanesUser1 = parameters.Leg1DownstreamCirculatingLanesUser;
                // When the user range is switched off, both bounds are -1, so the downstream loop
                // runs exactly once with -1. That -1 goes into the description, the skip rules and
                // the LookupTables keys, while Leg_roundabout receives null instead.
                var startLeg1DownstreamCirculatingLanes = downstreamCirculatingLanesUser1 ? parameters.Leg1DownstreamCirculatingLanes.Start : -1;
                var endLeg1DownstreamCirculatingLanes = downstreamCirculatingLanesUser1 ? parameters.Leg1DownstreamCirculatingLanes.End : -1;
                var startLeg1IslandDiameter = parameters.Leg1IslandDiameter.Start;
                var endLeg1IslandDiameter = parameters.Leg1IslandDiameter.End;
                // The island-diameter loops add this step, so it must be positive for them to end.
                // The same holds for step_lw and step_ir.
                var step_id_leg1 = parameters.Leg1IslandDiameter.Step;

                var startLeg2ApproachLanes = parameters.Leg2ApproachLanes.Start;
                var endLeg2ApproachLanes = parameters.Leg2ApproachLanes.End;
                var startLeg2SlipLanes = parameters.Leg2SlipLanes.Start;
                var endLeg2SlipLanes = parameters.Leg2SlipLanes.End;
                var startLeg2ExitLanes = parameters.Leg2ExitLanes.Start;
                var endLeg2ExitLanes = parameters.Leg2ExitLanes.End;
                var startLeg2CirculatingLanes = parameters.Leg2CirculatingLanes.Start;
                var endLeg2CirculatingLanes = parameters.Leg2CirculatingLanes.End;
                var downstreamCirculatingLanesUser2 = parameters.Leg2DownstreamCirculatingLanesUser;
                // Same -1 rule as for leg 1. For leg 2, the value only reaches the Leg_roundabout
                // and the description.
                var startLeg2DownstreamCirculatingLanes = downstreamCirculatingLanesUser2 ? parameters.Leg2DownstreamCirculatingLanes.Start : -1;
                var endLeg2DownstreamCirculatingLanes = downstreamCirculatingLanesUser2 ? parameters.Leg2DownstreamCirculatingLanes.End : -1;
                var startLeg2IslandDiameter = parameters.Leg2IslandDiameter.Start;
                var endLeg2IslandDiameter = parameters.Leg2IslandDiameter.End;
                var step_id_leg2 = parameters.Leg2IslandDiameter.Step;

                var startLeg3ApproachLanes = parameters.Leg3ApproachLanes.Start;
                var endLeg3ApproachLanes = parameters.Leg3ApproachLanes.End;
                var startLeg3SlipLanes = parameters.Leg3SlipLanes.Start;
                var endLeg3SlipLanes = parameters.Leg3SlipLanes.End;
                var startLeg3ExitLanes = parameters.Leg3ExitLanes.Start;
                var endLeg3ExitLanes = parameters.Leg3ExitLanes.End;
                var startLeg3CirculatingLanes = parameters.Leg3CirculatingLanes.Start;
                var endLeg3CirculatingLanes = parameters.Leg3CirculatingLanes.End;
                var downstreamCirculatingLanesUser3 = parameters.Leg3DownstreamCirculatingLanesUser;
                // Same -1 rule. Leg 3 values are only used when parameters.ThreeLegs is set, yet
                // their loops still multiply the iteration count either way.
                var startLeg3DownstreamCirculatingLanes = downstreamCirculatingLanesUser3 ? parameters.Leg3DownstreamCirculatingLanes.Start : -1;
                var endLeg3DownstreamCirculatingLanes = downstreamCirculatingLanesUser3 ? parameters.Leg3DownstreamCirculatingLanes.End : -1;
                var startLeg3IslandDiameter = parameters.Leg3IslandDiameter.Start;
                var endLeg3IslandDiameter = parameters.Leg3IslandDiameter.End;
                var step_id_leg3 = parameters.Leg3IslandDiameter.Step;

                // The lane-width loop is innermost, so each lane width is a separate layoutNumber
                // and a separate probe sweep.
                var startLaneWidth = parameters.LaneWidth.Start;
                var endLaneWidth = parameters.LaneWidth.End;
                var step_lw = parameters.LaneWidth.Step;

                // Each configuration's island radius is probed from inscribedRadius minus
                // startIslandReduction down to inscribedRadius minus endIslandReduction.
                var startIslandReduction = parameters.IslandReduction.Start;
                var endIslandReduction = parameters.IslandReduction.End;
                step_ir = parameters.IslandReduction.Step;

                // Loop over each permutation of the input variables
                for (var siteLegGap = startSiteLegGap; siteLegGap <= endSiteLegGap; siteLegGap++)
                {
                    // Every leg 1, leg 2 and leg 3 range is nested. The number of iterations is
                    // the product of all range sizes, times 2 for leg1SharedSlip and 2 for
                    // variant.
                    for (var leg1ApproachLanes = startLeg1ApproachLanes; leg1ApproachLanes <= endLeg1ApproachLanes; leg1ApproachLanes++)
                    {
                        for (var leg1SlipLanes = startLeg1SlipLanes; leg1SlipLanes <= endLeg1SlipLanes; leg1SlipLanes++)
                        {
                            // 0 means a plain slip and 1 means a shared slip. The shared case is
                            // only kept when leg 1 has both slip and approach lanes.
                            for (var leg1SharedSlip = 0; leg1SharedSlip <= 1; leg1SharedSlip++)
                            {
                                for (var leg1ExitLanes = startLeg1ExitLanes; leg1ExitLanes <= endLeg1ExitLanes; leg1ExitLanes++)
                                {
                                    for (var leg1CirculatingLanes = startLeg1CirculatingLanes; leg1CirculatingLanes <= endLeg1CirculatingLanes; leg1CirculatingLanes++)
                                    {
                                        for (var leg1DownstreamCirculatingLanes = startLeg1DownstreamCirculatingLanes; leg1DownstreamCirculatingLanes <= endLeg1DownstreamCirculatingLanes; leg1DownstreamCirculatingLanes++)
                                        {
                                            for (var leg1IslandDiameter = startLeg1IslandDiameter; leg1IslandDiameter <= endLeg1IslandDiameter; leg1IslandDiameter += step_id_leg1)
                                            {
                                                for (var leg2ApproachLanes = startLeg2ApproachLanes; leg2ApproachLanes <= endLeg2ApproachLanes; leg2ApproachLanes++)
                                                {
                                                    // leg2SlipLanes multiplies the iterations but isn't
                                                    // part of the description or the LookupTables key.
                                                    for (var leg2SlipLanes = startLeg2SlipLanes; leg2SlipLanes <= endLeg2SlipLanes; leg2SlipLanes++)
                                                    {
                                                        for (var leg2ExitLanes = startLeg2ExitLanes; leg2ExitLanes <= endLeg2ExitLanes; leg2ExitLanes++)
                                                        {
                                                            for (var leg2CirculatingLanes = startLeg2CirculatingLanes; leg2CirculatingLanes <= endLeg2CirculatingLanes; leg2CirculatingLanes++)
                                                            {
                                                                for (var leg2DownstreamCirculatingLanes = startLeg2DownstreamCirculatingLanes; leg2DownstreamCirculatingLanes <= endLeg2DownstreamCirculatingLanes; leg2DownstreamCirculatingLanes++)
                                                                {
                                                                    for (var leg2IslandDiameter = startLeg2IslandDiameter; leg2IslandDiameter <= endLeg2IslandDiameter; leg2IslandDiameter += step_id_leg2)
                                                                    {
                                                                        for (var leg3ApproachLanes = startLeg3ApproachLanes; leg3ApproachLanes <= endLeg3ApproachLanes; leg3ApproachLanes++)
                                                                        {
                                                                            for (var leg3SlipLanes = startLeg3SlipLanes; leg3SlipLanes <= endLeg3SlipLanes; leg3SlipLanes++)
                                                                            {
                                                                                for (var leg3ExitLanes = startLeg3ExitLanes; leg3ExitLanes <= endLeg3ExitLanes; leg3ExitLanes++)
                                                                                {
                                                                                    for (var leg3CirculatingLanes = startLeg3CirculatingLanes; leg3CirculatingLanes <= endLeg3CirculatingLanes; leg3CirculatingLanes++)
                                                                                    {
                                                                                        for (var leg3DownstreamCirculatingLanes = startLeg3DownstreamCirculatingLanes; leg3DownstreamCirculatingLanes <= endLeg3DownstreamCirculatingLanes; leg3DownstreamCirculatingLanes++)
                                                                                        {
                                                                                            for (var leg3IslandDiameter = startLeg3IslandDiameter; leg3IslandDiameter <= endLeg3IslandDiameter; leg3IslandDiameter += step_id_leg3)
                                                                                            {
                                                                                                // variant is sent to LookupTables as a bool and
                                                                                                // passed as the fourth Leg_roundabout argument for
                                                                                                // legs 2 and 3. Leg 1 always gets false there.
                                                                                                for (var variant = 0; variant <= 1; variant++)
                                                                                                {
                                                                                                    // Built once per variant, outside the lane-width
                                                                                                    // loop. The literal strings "{0}" and "{1}" are
                                                                                                    // inserted as plain text, so the result still holds
                                                                                                    // those two format items for testAndDisplay to fill
                                                                                                    // with the island radius and the negated reduction.
                                                                                                    var configurationDescription = ConfigurationDescription(driveOnLeft, siteLegGap, leg1ApproachLanes, leg1SlipLanes, leg1SharedSlip > 0, leg1ExitLanes, leg1CirculatingLanes, leg1DownstreamCirculatingLanes, leg1IslandDiameter, leg2ApproachLanes, leg2ExitLanes, leg2CirculatingLanes, leg2DownstreamCirculatingLanes, leg2IslandDiameter, "{0}", "{1}");

                                                                                                    for (var laneWidth = startLaneWidth; laneWidth <= endLaneWidth; laneWidth += step_lw)
                                                                                                    {
                                                                                                        // Counted before any skip, so progress advances
                                                                                                        // evenly even for combinations that are never laid
                                                                                                        // out.
                                                                                                        layoutNumber++;

                                                                                                        // Skip combinations of lane counts that make no sense
                                                                                                        if (leg1ApproachLanes + leg1ExitLanes == 0)
                                                                                                        {
                                                                                                            continue;
                                                                                                        }

                                                                                                        // Same rule for leg 2.
                                                                                                        if (leg2ApproachLanes + leg2ExitLanes == 0)
                                                                                                        {
                                                                                                            continue;
                                                                                                        }

                                                                                                        if (leg1SharedSlip > 0 && (leg1SlipLanes == 0 || leg1ApproachLanes == 0))
                                                                                                        {
                                                                                                            continue;           // A shared slip needs slip and approach lanes
                                                                                                        }

                                                                                                        // If leg 1 lacks approach lanes or exit lanes, it
                                                                                                        // needs circulating lanes. For example, approach 2,
                                                                                                        // exit 0 and circulating 0 is dropped.
                                                                                                        if ((leg1ApproachLanes == 0 || leg1ExitLanes == 0) && leg1CirculatingLanes == 0)
                                                                                                        {
                                                                                                            continue;
                                                                                                        }

                                                                                                        // Cross-leg checks between leg 1 and the leg 2 that
                                                                                                        // follows it. Leg 1's slips can't exceed leg 2's
                                                                                                        // exits, and circulating counts must fit between
                                                                                                        // neighbouring approach and exit counts. For
                                                                                                        // example, leg1Approach 2, leg2Exit 0 and
                                                                                                        // leg2Circulating 1 fails, because 1 < 2 - 0. The
                                                                                                        // result doesn't skip anything by itself; it only
                                                                                                        // selects which downstream check below applies.
                                                                                                        var invalidLaneCounts = leg1ApproachLanes + leg2ApproachLanes == 0
                                                                                                            || leg1ExitLanes + leg2ExitLanes == 0
                                                                                                            || (leg1CirculatingLanes == 0 && leg2CirculatingLanes == 0)
                                                                                                            || leg1SlipLanes > leg2ExitLanes
                                                                                                            || leg2ExitLanes > Math.Max(leg1ApproachLanes, leg1CirculatingLanes)
                                                                                                            || leg1CirculatingLanes > leg1ApproachLanes + leg2ExitLanes
                                                                                                            || leg1CirculatingLanes > leg2ExitLanes + leg2CirculatingLanes
                                                                                                            || leg2CirculatingLanes < leg1ApproachLanes - leg2ExitLanes
                                                                                                            || leg2CirculatingLanes > Math.Max(leg1CirculatingLanes, leg1ApproachLanes);

                                                                                                        bool skip;

                                                                                                        // The downstream count must lie between
                                                                                                        // max(circulating, approach) and the smaller of leg
                                                                                                        // 1's approach+circulating and leg 2's
                                                                                                        // exit+circulating. For example, approach 2,
                                                                                                        // circulating 1, leg2Exit 1 and leg2Circulating 2
                                                                                                        // keep downstream 2, since it is neither above 3 nor
                                                                                                        // below 2, but drop downstream 1.
                                                                                                        if (invalidLaneCounts || downstreamCirculatingLanesUser1)
                                                                                                        {
                                                                                                            skip = leg1DownstreamCirculatingLanes > leg1ApproachLanes + leg1CirculatingLanes
                                                                                                                || leg1DownstreamCirculatingLanes > leg2ExitLanes + leg2CirculatingLanes
                                                                                                                || leg1DownstreamCirculatingLanes < Math.Max(leg1CirculatingLanes, leg1ApproachLanes);
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // Reached only with a valid lane count and no user
                                                                                                            // range, so leg1DownstreamCirculatingLanes is -1.
                                                                                                            // With a non-negative circulating range, every case
                                                                                                            // where leg 2 has no exit lanes is skipped.
                                                                                                            skip = leg2ExitLanes == 0 && leg1DownstreamCirculatingLanes != leg2CirculatingLanes;
                                                                                                        }

                                                                                                        if (skip)
                                                                                                        {
                                                                                                            continue;
                                                                                                        }

                                                                                                        // Nothing more to learn from this configuration
                                                                                                        if (LookupTables.GetInscribedCircleSettled(siteLegGap, leg1ApproachLanes, leg1SlipLanes, leg2ExitLanes, leg1CirculatingLanes, leg2CirculatingLanes, leg1DownstreamCirculatingLanes, variant == 1))
                                                                                                        {
                                                                                                            continue;
                                                                                                        }

                                                                                                        // Leg 1 is always South. Its slip destination is the
                                                                                                        // numeric orientation 6 for three legs, 8 - gap when
                                                                                                        // driving on the left, or the gap itself. The
                                                                                                        // trailing true always selects the drive-on-left
                                                                                                        // item order in CreateRoundaboutLegItems;
                                                                                                        // DriveOnLeft only mirrors orientations.
                                                                                                        var leg1 = new Leg("South", enumSILegOrientations.South, enumSIPedMovMainCrossingTypes.ZebraCrossing,
                                                                                                            new Leg_roundabout(leg1CirculatingLanes, downstreamCirculatingLanesUser1 ? leg1DownstreamCirculatingLanes : null, (float)leg1IslandDiameter, false, false),
                                                                                                            CreateRoundaboutLegItems(enumSILegOrientations.South, (enumSILegOrientations)(parameters.ThreeLegs ? 6 : driveOnLeft ? 8 - siteLegGap : siteLegGap), leg1ApproachLanes, leg1SlipLanes, leg1SharedSlip > 0, leg1ExitLanes, laneWidth, true),
                                                                                                            false, false, false);

                                                                                                        Leg leg2;

                                                                                                        // With three legs, leg 2 is fixed at West and its
                                                                                                        // slips lead to 6 - gap (left) or the gap. Otherwise
                                                                                                        // leg 2 sits gap steps away and its slips lead back
                                                                                                        // to South, where leg 1 is.
                                                                                                        if (parameters.ThreeLegs)
                                                                                                        {
                                                                                                            leg2 = new Leg("West", enumSILegOrientations.West, enumSIPedMovMainCrossingTypes.ZebraCrossing,
                                                                                                                new Leg_roundabout(leg2CirculatingLanes, downstreamCirculatingLanesUser2 ? leg2DownstreamCirculatingLanes : null, (float)leg2IslandDiameter, variant == 1, false),
                                                                                                                CreateRoundaboutLegItems(enumSILegOrientations.West, (enumSILegOrientations)(driveOnLeft ? 6 - siteLegGap : siteLegGap), leg2ApproachLanes, leg2SlipLanes, false, leg2ExitLanes, laneWidth, true),
                                                                                                                false, false, false);
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            var leg2Orientation = (enumSILegOrientations)(driveOnLeft ? 8 - siteLegGap : siteLegGap);

                                                                                                            leg2 = new Leg(leg2Orientation.ToString(), leg2Orientation, enumSIPedMovMainCrossingTypes.ZebraCrossing,
                                                                                                                new Leg_roundabout(leg2CirculatingLanes, downstreamCirculatingLanesUser2 ? leg2DownstreamCirculatingLanes : null, (float)leg2IslandDiameter, variant == 1, false),
                                                                                                                CreateRoundaboutLegItems(leg2Orientation, enumSILegOrientations.South, leg2ApproachLanes, leg2SlipLanes, false, leg2ExitLanes, laneWidth, true),
                                                                                                                false, false, false);
                                                                                                        }

                                                                                                        // Stays null for two-leg runs, and the site array
                                                                                                        // below leaves it out.
                                                                                                        Leg leg3 = null;

                                                                                                        if (parameters.ThreeLegs)
                                                                                                        {
                                                                                                            var leg3Orientation = (enumSILegOrientations)(driveOnLeft ? 6 - siteLegGap : siteLegGap);

                                                                                                            leg3 = new Leg(leg3Orientation.ToString(), leg3Orientation, enumSIPedMovMainCrossingTypes.ZebraCrossing,
                                                                                                                new Leg_roundabout(leg3CirculatingLanes, downstreamCirculatingLanesUser3 ? leg3DownstreamCirculatingLanes : null, (float)leg3IslandDiameter, variant == 1, false),
                                                                                                                CreateRoundaboutLegItems(leg3Orientation, enumSILegOrientations.South, leg3ApproachLanes, leg3SlipLanes, false, leg3ExitLanes, laneWidth, true),
                                                                                                                false, false, false);
                                                                                                        }

                                                                                                        // The site is built fresh for each lane width, and
                                                                                                        // the probe loop reuses it for every island radius.
                                                                                                        var roundaboutSite = new Site("", "", true, enumSIUnits.enumSIUnits_Metres, enumSIIntersectionTypes.enumSIIntersectionTypes_Roundabout, enumSISiteControlTypes.enumSISiteControlTypes_GiveWay, parameters.ThreeLegs ? new[] { leg1, leg2, leg3 } : new[] { leg1, leg2 }, null, false, 0);

                                                                                                        // Uses the same key as the settled check, so the
                                                                                                        // starting radius is whatever LookupTables holds for
                                                                                                        // this combination, including values added by
                                                                                                        // earlier AddInscribedCircle calls.
                                                                                                        var inscribedRadius = LookupTables.GetInscribedCircle(siteLegGap, leg1ApproachLanes, leg1SlipLanes, leg2ExitLanes, leg1CirculatingLanes, leg2CirculatingLanes, leg1DownstreamCirculatingLanes, variant == 1);
                                                                                                        // A floor based on the widest lane count. For
                                                                                                        // example, at most 3 lanes at width 4 gives 3 × 4 ×
                                                                                                        // 1.15 + 10 = 23.8.
                                                                                                        var minimumRadius = new[] { leg1ApproachLanes, leg2ExitLanes, leg1CirculatingLanes, leg2CirculatingLanes, leg1DownstreamCirculatingLanes }.Max() * laneWidth * 1.15 + 10.0;

                                                                                                        if (inscribedRadius < minimumRadius)
                                                                                                        {
                                                                                                            // Rounds the floor up to the next 0.5, so 23.8
                                                                                                            // becomes Ceiling(47.6) / 2 = 24.0.
                                                                                                            inscribedRadius = Math.Ceiling(minimumRadius * 2.0) / 2.0;
                                                                                                        }

                                                                                                        // State for the sweep. If no probe passes,
                                                                                                        // lastValidIr stays at startIslandReduction and
                                                                                                        // finalIslandRadius stays at inscribedRadius minus
                                                                                                        // that value, and these are what get stored and
                                                                                                        // shown.
                                                                                                        var lastWasValid = false;
                                                                                                        var lastValidIr = startIslandReduction;
                                                                                                        var finalIslandRadius = inscribedRadius - startIslandReduction;
                                                                                                        string reason = null;

                                                                                                        // Runs on the UI thread through Dispatcher.Invoke.
                                                                                                        // It captures lastValidIr by closure, so it sees the
                                                                                                        // value left after the sweep. A grid is added even
                                                                                                        // when DisplayLayout throws; the failure goes into
                                                                                                        // errorConfigurations, prefixed with '*', instead.
                                                                                                        void testAndDisplay(Site displaySite, double displayIslandRadius, double displayIr, string displayReason, string displayDescription)
                                                                                                        {
                                                                                                            var grid = new Grid();
                                                                                                            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                                                                                                            try
                                                                                                            {
                                                                                                                // Fills the two format items. For example, radius
                                                                                                                // 23.5 with reduction 0.5 renders as "IslRad: 23.5
                                                                                                                // (-0.5)", followed by the reason.
                                                                                                                var uiElement = DisplayLayout(displaySite, $"{string.Format(displayDescription, displayIslandRadius, -displayIr)} - {displayReason}", displayIslandRadius);
                                                                                                                Grid.SetColumn(uiElement, 0);
                                                                                                                grid.Children.Add(uiElement);
                                                                                                            }
                                                                                                            catch (Exception ex)
                                                                                                            {
                                                                                                                // Keeps one configuration per line by adding a
                                                                                                                // newline only once errorConfigurations already has
                                                                                                                // text.
                                                                                                                if (!string.IsNullOrEmpty(errorConfigurations.Text))
                                                                                                                {
                                                                                                                    errorConfigurations.Text += Environment.NewLine;
                                                                                                                }

                                                                                                                errorConfigurations.Text += $"*{string.Format(displayDescription, displayIslandRadius, -displayIr)}: {ex.GetType().Name} - {ex.Message}";
                                                                                                            }

                                                                                                            // A negative last valid reduction means the valid
                                                                                                            // radius was larger than the inscribed radius, so
                                                                                                            // the configuration is listed in errorConfigurations
                                                                                                            // without the '*' prefix.
                                                                                                            if (lastValidIr < 0)
                                                                                                            {
                                                                                                                if (!string.IsNullOrEmpty(errorConfigurations.Text))
                                                                                                                {
                                                                                                                    errorConfigurations.Text += Environment.NewLine;
                                                                                                                }

                                                                                                                errorConfigurations.Text += string.Format(displayDescription, displayIslandRadius, -displayIr);
                                                                                                            }

                                                                                                            container.Children.Add(grid);
                                                                                                        }

                                                                                                        // Reduce the island until the layout is no longer valid
                                                                                                        for (var ir = startIslandReduction; ir <= endIslandReduction; ir += step_ir)
                                                                                                        {
                                                                                                            var islandRadius = inscribedRadius - ir;

                                                                                                            try
                                                                                                            {
                                                                                                                // Each probe builds and disposes its own layout with
                                                                                                                // the cloned layout options. Only the validity
                                                                                                                // result leaves this block.
                                                                                                                using (var layout = (RoundaboutLayout)AlroVex.SI.Graphics.Layout.Site.SiteLayout.Create(roundaboutSite, enumSILayoutDisplayMode.MIMEVIASeriesIIProgram, null, 4.0, true, true, true, false, 1.0, null, null, 0, 0.0, islandRadius, false, false, layoutOptions, false))
                                                                                                                {
                                                                                                                    string invalidReason = null;

                                                                                                                    // A whole-layout failure ends the sweep for this
                                                                                                                    // configuration. lastValidIr and finalIslandRadius
                                                                                                                    // keep the last reduction that passed.
                                                                                                                    if (!layout.IsValid(ref invalidReason))
                                                                                                                    {
                                                                                                                        reason = invalidReason;
                                                                                                                        break;
                                                                                                                    }

                                                                                                                    var allLegsValid = true;

                                                                                                                    // Leg failures don't stop the sweep; smaller radii
                                                                                                                    // are still tried. reason ends up holding the last
                                                                                                                    // failing leg's message.
                                                                                                                    foreach (var leg in layout.SiteLegs)
                                                                                                                    {
                                                                                                                        if (!leg.IsValid(ref invalidReason))
                                                                                                                        {
                                                                                                                            allLegsValid = false;
                                                                                                                            lastWasValid = false;
                                                                                                                            reason = invalidReason;
                                                                                                                        }
                                                                                                                    }

                                                                                                                    // Only a probe where the layout and every leg pass
                                                                                                                    // moves the recorded reduction and radius forward.
                                                                                                                    // "Last ir" marks that the final recorded state came
                                                                                                                    // from a passing probe.
                                                                                                                    if (allLegsValid)
                                                                                                                    {
                                                                                                                        lastWasValid = true;
                                                                                                                        lastValidIr = ir;
                                                                                                                        finalIslandRadius = islandRadius;
                                                                                                                        reason = "Last ir";
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                            catch (Exception ex)
                                                                                                            {
                                                                                                                // Cancellation is rethrown to the outer catch, which
                                                                                                                // ends the whole sweep.
                                                                                                                // LookupTables.SaveInscribedCircles is then skipped
                                                                                                                // and the progress bar stays visible.
                                                                                                                if (ex is TaskCanceledException)
                                                                                                                {
                                                                                                                    throw;
                                                                                                                }

                                                                                                                // Other exceptions don't stop the sweep. Their
                                                                                                                // reason is kept only when the previous probe passed
                                                                                                                // or no reason exists yet, so the first failure
                                                                                                                // after a success is reported.
                                                                                                                if (lastWasValid || reason == null)
                                                                                                                {
                                                                                                                    lastWasValid = false;
                                                                                                                    reason = $"{ex.GetType().Name}, {ex.StackTrace.Skip(1).First()}";
                                                                                                                }
                                                                                                            }
                                                                                                        }

                                                                                                        // Stores the radius of the last fully valid probe,
                                                                                                        // or the starting radius if none passed. Later
                                                                                                        // lookups with this key, in this sweep or the next,
                                                                                                        // start from it.
                                                                                                        LookupTables.AddInscribedCircle(siteLegGap, leg1ApproachLanes, leg1SlipLanes, leg2ExitLanes, leg1CirculatingLanes, leg2CirculatingLanes, leg1DownstreamCirculatingLanes, variant == 1, finalIslandRadius); // Save for later improvements

                                                                                                        // All shows every configuration. Changed shows those
                                                                                                        // whose last valid reduction isn't 0, which includes
                                                                                                        // untouched ones when startIslandReduction is
                                                                                                        // nonzero. FinalIR shows those that stayed valid
                                                                                                        // through the end of the range; the exact comparison
                                                                                                        // holds for steps like 0.5 that add up exactly in
                                                                                                        // binary.
                                                                                                        if (_layoutDisplayOption == enumSILayoutTestingDisplayOptions.All
                                                                                                            || (_layoutDisplayOption == enumSILayoutTestingDisplayOptions.Changed && lastValidIr != 0)
                                                                                                            || (_layoutDisplayOption == enumSILayoutTestingDisplayOptions.FinalIR && lastValidIr == endIslandReduction))
                                                                                                        {
                                                                                                            // The call is synchronous, so the worker waits while
                                                                                                            // DisplayLayout builds a second layout for the
                                                                                                            // display on the UI thread.
                                                                                                            Dispatcher.Invoke(new Action<Site, double, double, string, string>(testAndDisplay), roundaboutSite, finalIslandRadius, lastValidIr, reason, configurationDescription);
                                                                                                        }

                                                                                                        Dispatcher.Invoke(() =>
                                                                                                        {
                                                                                                            // Scales progress to parts per thousand of
                                                                                                            // totalLayouts; it reaches 1000 when layoutNumber
                                                                                                            // equals totalLayouts.
                                                                                                            progressBar.Value = layoutNumber * 1000 / totalLayouts;
                                                                                                        });
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Saved only after every loop completes. A cancelled sweep leaves the persisted
                // table as it was.
                LookupTables.SaveInscribedCircles();
                Dispatcher.Invoke(() =>
                {
                    // Hides the progress bar again; Button_Click gives it height for the next
                    // sweep.
                    progressBar.Height = 0;
                    return;
                });
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>
        /// Describe a configuration - the island radius and reduction are left as format items
        /// </summary>
        private string ConfigurationDescription(bool driveOnLeft, int g, int a1, int s, bool ss, int e1, int c1, int dc1, double id1, int a2, int e2, int c2, int dc2, double id2, string islRad, string islRadReduct)
        {
            // Leg 1 is shown as the zero value of enumSIOrientationShort, and leg 2 as 8 - g or g,
            // matching leg 2's orientation in two-leg runs. For example, a1 = 2, s = 1 and ss =
            // true render as "2a(1s(s))". A downstream count of -1 is printed as "-1dc". Leg 3
            // values never appear.
            return string.Format("{0}:{1}a({2}s{3}),{4}e,{5}c,{6}dc,id {7}m, {8}:{9}a,{10}e,{11}c,{12}dc, id {13}m, IslRad: {14} ({15})",
                default(enumSIOrientationShort), a1, s, ss ? "(s)" : "", e1, c1, dc1, id1,
                (enumSIOrientationShort)(driveOnLeft ? 8 - g : g), a2, e2, c2, dc2, id2, islRad, islRadReduct);
        }

        /// <summary>
        /// Releases every layout DisplayLayout added, then the one in roundaboutLayout, which is
        /// also in the list. The list itself is not emptied here.
        /// </summary>
        private void DisposeLayouts()
        {
            foreach (var layout in layoutsToDispose)
            {
                DisposeLayout(layout);
            }

            DisposeRoundaboutLayout();
        }

        /// <summary>
        /// Any exception from Dispose is swallowed. The null assignment clears only the local
        /// parameter, so the list entry keeps its reference.
        /// </summary>
        private void DisposeLayout(RoundaboutLayout layout)
        {
            if (layout != null)
            {
                try
                {
                    layout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    layout = null;
                }
            }
        }

        /// <summary>
        /// Unlike DisposeLayout, this clears the field itself, so a second call does nothing until
        /// DisplayLayout stores a new layout.
        /// </summary>
        private void DisposeRoundaboutLayout()
        {
            if (roundaboutLayout != null)
            {
                try
                {
                    roundaboutLayout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    roundaboutLayout = null;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It rebuilds the layout at the final island radius, passing true
        /// where the probe passes false and null instead of the cloned options, then wraps it with
        /// its description in a bordered panel.
        /// </summary>
        private UIElement DisplayLayout(Site roundaboutSite, string configurationDescription, double islandRadius)
        {
            string reason = null;

            roundaboutLayout = (RoundaboutLayout)AlroVex.SI.Graphics.Layout.Site.SiteLayout.Create(roundaboutSite, enumSILayoutDisplayMode.MIMEVIASeriesIIProgram, null, 4.0, true, true, true, false, 1.0, null, null, 0, 0.0, islandRadius, true, false, null, false);

            // The Boolean result and reason are discarded. All stops at the first leg whose
            // IsValid returns false, so only the legs up to that one are checked.
            roundaboutLayout.SiteLegs.All(l => l.IsValid(ref reason));

            // Sizing the element to its bounds lets the Viewbox below scale the whole drawing,
            // capped at 800 pixels high.
            roundaboutLayout.Height = roundaboutLayout.Bounds.Height;
            roundaboutLayout.Width = roundaboutLayout.Bounds.Width;

            // Overwrites roundaboutLayout each call, so the field only holds the most recent
            // display; the list holds all of them.
            layoutsToDispose.Add(roundaboutLayout);

            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical
            };

            stackPanel.Children.Add(new TextBlock() { Text = configurationDescription });
            stackPanel.Children.Add(new Viewbox() { Child = roundaboutLayout, VerticalAlignment = VerticalAlignment.Top, MaxHeight = 800 });

            var border = new Border() { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };
            border.Child = stackPanel;

            return border;
        }

        /// <summary>
        /// Orders the lane items across the leg. With driveOnLeft, slip lanes come first, then
        /// through approaches, a splitter island and the exit lanes. Otherwise exits come first,
        /// then the splitter, through approaches and the turning lanes. For example, approach 2,
        /// slip 1, a shared slip and exit 1 on the left give 4 items: the shared slip lane with
        /// both routes, one through lane, the splitter and one exit.
        /// </summary>
        public Leg_item[] CreateRoundaboutLegItems(enumSILegOrientations orientation, enumSILegOrientations slipDestination, int approachLanes, int slipLanes, bool hasSharedSlip, int exitLanes, double laneWidth = 3.3, bool driveOnLeft = true)
        {
            // A shared slip lane is also one of the approach lanes
            if (hasSharedSlip)
            {
                // The caller only sets hasSharedSlip when approachLanes > 0, so the count doesn't
                // go negative. A negative array length would throw OverflowException.
                approachLanes--;
            }

            // The extra slot holds the splitter island.
            var items = new Leg_item[approachLanes + slipLanes + exitLanes + 1];

            if (driveOnLeft)
            {
                for (var i = 0; i < slipLanes; i++)
                {
                    // The last slip lane of a shared slip also carries the through movement
                    var twoWay = hasSharedSlip && i == slipLanes - 1;
                    // (orientation + 4) % 8 is the opposite leg. For example, orientation 1 gives
                    // 5, so the shared slip lane serves both the slip destination and the
                    // straight-through route.
                    var routes = twoWay
                        ? new enumSILegOrientations[] { slipDestination, (enumSILegOrientations)(((int)orientation + 4) % 8) }
                        : new enumSILegOrientations[] { slipDestination };

                    items[i] = Leg_item.FullLengthApproachLane(i, enumSILaneTypes.SharableLeftTurnOnly, enumSILaneControlTypes.None, (float)laneWidth, new Lane_approach(driveOnLeft, !driveOnLeft, twoWay, enumSILaneControlTypes.PriorityByTrafficControlDevice, routes));
                }

                // Through lanes continue the numbering after the slips and always route to the
                // opposite leg.
                for (var i = slipLanes; i < slipLanes + approachLanes; i++)
                {
                    items[i] = Leg_item.FullLengthApproachLane(i, enumSILaneTypes.ThroughOnly, enumSILaneControlTypes.None, (float)laneWidth, new Lane_approach(false, false, false, default(enumSILaneControlTypes), new enumSILegOrientations[] { (enumSILegOrientations)(((int)orientation + 4) % 8) }));
                }

                items[approachLanes + slipLanes] = Leg_item.SplitterIsland(0);

                for (var i = approachLanes + slipLanes + 1; i < items.Length; i++)
                {
                    items[i] = Leg_item.FullLengthExitLane((2 * exitLanes) - i, (float)laneWidth);
                }
            }
            else
            {
                // The right-hand branch never uses slipDestination and never makes a lane two-way.
                // hasSharedSlip only removes one approach lane.
                for (var i = 0; i < exitLanes; i++)
                {
                    items[i] = Leg_item.FullLengthExitLane((2 * approachLanes) - i, (float)laneWidth);
                }

                items[exitLanes] = Leg_item.SplitterIsland(0);

                for (var i = exitLanes + 1; i < exitLanes + approachLanes + 1; i++)
                {
                    items[i] = Leg_item.FullLengthApproachLane(i, enumSILaneTypes.ThroughOnly, enumSILaneControlTypes.None, (float)laneWidth, new Lane_approach(false, false, false, default(enumSILaneControlTypes), new enumSILegOrientations[] { (enumSILegOrientations)(((int)orientation + 4) % 8) }));
                }

                for (var i = exitLanes + approachLanes + 1; i < items.Length; i++)
                {
                    // Turning lanes here route to (orientation + 2) % 8; for example, orientation
                    // 7 routes to 1.
                    items[i] = Leg_item.FullLengthApproachLane(i, enumSILaneTypes.SharableLeftTurnOnly, enumSILaneControlTypes.None, (float)laneWidth, new Lane_approach(driveOnLeft, !driveOnLeft, false, enumSILaneControlTypes.PriorityByTrafficControlDevice, new enumSILegOrientations[] { (enumSILegOrientations)(((int)orientation + 2) % 8) }));
                }
            }

            return items;
        }

        /// <summary>
        /// Recursively yields strictly increasing orientation lists that extend currentLegs to
        /// numLegs entries, leaving room below 8 for the legs still to add. For example, [0] with
        /// numLegs 3 gives [0,1,2] through [0,6,7]. currentLegs must be non-empty, because Last
        /// throws on an empty sequence.
        /// </summary>
        public IEnumerable<IEnumerable<int>> GetLegConfiguration(IEnumerable<int> currentLegs, int numLegs)
        {
            for (var j = 1; currentLegs.Last() + j <= 8 - (numLegs - currentLegs.Count()); j++)
            {
                // Now try to add a leg from the list
                var newLegOrientations = new List<int>(currentLegs);
                newLegOrientations.Add(currentLegs.Last() + j);

                // Full lists are yielded; shorter ones are extended further by the recursive call.
                if (newLegOrientations.Count == numLegs)
                {
                    yield return newLegOrientations;
                }
                else
                {
                    foreach (var items in GetLegConfiguration(newLegOrientations, numLegs))
                    {
                        yield return items;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if some rotation by 1 to 7 steps (mod 8) of legConfiguration2 contains
        /// every orientation in legConfiguration1. For example, {0,2} against {1,3} matches at 7
        /// steps. The zero rotation is never tried, and containment rather than equality is tested,
        /// so a larger second list can still match.
        /// </summary>
        public bool IsRotationOf(IEnumerable<int> legConfiguration1, IEnumerable<int> legConfiguration2)
        {
            for (var i = 1; i < 8; i++)
            {
                var rotatedLegConfiguration = legConfiguration2.Select(o2 => (o2 + i) % 8).OrderBy(o => o).ToArray();

                if (legConfiguration1.All(o => rotatedLegConfiguration.Contains(o)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Expects ascending orientations. It reports true when two neighbours differ by one or
        /// when the last wraps around to sit just before the first. For example, [0,3,7] is true
        /// because 7 == (0 + 7) % 8. An empty list returns false.
        /// </summary>
        public bool HasCloseLegs(IEnumerable<enumSILegOrientations> legConfiguration)
        {
            for (var cnt = 0; cnt < legConfiguration.Count(); cnt++)
            {
                if (cnt == 0)
                {
                    if ((int)legConfiguration.Last() == (((int)legConfiguration.ElementAt(0) + 7) % 8))
                        return true;
                }
                else
                {
                    if ((int)legConfiguration.ElementAt(cnt - 1) == (int)legConfiguration.ElementAt(cnt) - 1)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pre-define parameters for several different test variations
        /// </summary>
        private void CreateParameterSets()
        {
            // All three sets start with display option None. "Fine" matches "Default" except for
            // its wider island-reduction range. "Elliptical Test" uses three legs, turns the
            // downstream user ranges off, drops slip lanes and fixes the lane width at 3.5.
            var parameters1 = new SiteLayoutTestingParameters()
            {
                Name = "Default",
                LayoutDisplayOption = enumSILayoutTestingDisplayOptions.None,
                ThreeLegs = false,

                Leg1ApproachLanes = new IntRange(0, 3, 0, 3),
                Leg1ExitLanes = new IntRange(1, 1, 0, 3),
                Leg1SlipLanes = new IntRange(0, 2, 0, 2),
                Leg1CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg1DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg1DownstreamCirculatingLanesUser = true,
                Leg1IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                Leg2ApproachLanes = new IntRange(1, 1, 0, 3),
                Leg2ExitLanes = new IntRange(0, 3, 0, 3),
                Leg2SlipLanes = new IntRange(0, 0, 0, 2),
                Leg2CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg2DownstreamCirculatingLanes = new IntRange(1, 1, 1, 3),
                Leg2DownstreamCirculatingLanesUser = true,
                Leg2IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                Leg3ApproachLanes = new IntRange(0, 3, 0, 3),
                Leg3ExitLanes = new IntRange(1, 1, 0, 3),
                Leg3SlipLanes = new IntRange(0, 2, 0, 2),
                Leg3CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg3DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg3DownstreamCirculatingLanesUser = true,
                Leg3IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                LaneWidth = new DoubleRange(4, 5, 0.5, 1, 6),
                IslandReduction = new DoubleRange(-0.5, 0.5, 0.5, -60, 60),

                LegGap = new IntRange(1, 4, 1, 7),
            };

            // Differs from the first set only in IslandReduction, which gives more probes per
            // configuration.
            var parameters2 = new SiteLayoutTestingParameters()
            {
                Name = "Fine",
                LayoutDisplayOption = enumSILayoutTestingDisplayOptions.None,
                ThreeLegs = false,

                Leg1ApproachLanes = new IntRange(0, 3, 0, 3),
                Leg1ExitLanes = new IntRange(1, 1, 0, 3),
                Leg1SlipLanes = new IntRange(0, 2, 0, 2),
                Leg1CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg1DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg1DownstreamCirculatingLanesUser = true,
                Leg1IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                Leg2ApproachLanes = new IntRange(1, 1, 0, 3),
                Leg2ExitLanes = new IntRange(0, 3, 0, 3),
                Leg2SlipLanes = new IntRange(0, 0, 0, 2),
                Leg2CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg2DownstreamCirculatingLanes = new IntRange(1, 1, 1, 3),
                Leg2DownstreamCirculatingLanesUser = true,
                Leg2IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                Leg3ApproachLanes = new IntRange(0, 3, 0, 3),
                Leg3ExitLanes = new IntRange(1, 1, 0, 3),
                Leg3SlipLanes = new IntRange(0, 2, 0, 2),
                Leg3CirculatingLanes = new IntRange(0, 3, 0, 3),
                Leg3DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg3DownstreamCirculatingLanesUser = true,
                Leg3IslandDiameter = new DoubleRange(20, 50, 10, 15, 60),

                LaneWidth = new DoubleRange(4, 5, 0.5, 1, 6),
                IslandReduction = new DoubleRange(-3.0, 3.0, 0.5, -60, 60),

                LegGap = new IntRange(1, 4, 1, 7),
            };

            // ThreeLegs adds leg 3 to each site. With every downstream user flag off, the
            // downstream loops run once at -1 and skips go through the non-user rule.
            var parameters3 = new SiteLayoutTestingParameters()
            {
                Name = "Elliptical Test",
                LayoutDisplayOption = enumSILayoutTestingDisplayOptions.None,
                ThreeLegs = true,

                Leg1ApproachLanes = new IntRange(2, 3, 0, 3),
                Leg1ExitLanes = new IntRange(2, 3, 0, 3),
                Leg1SlipLanes = new IntRange(0, 0, 0, 2),
                Leg1CirculatingLanes = new IntRange(2, 3, 0, 3),
                Leg1DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg1DownstreamCirculatingLanesUser = false,
                Leg1IslandDiameter = new DoubleRange(30, 50, 10, 15, 60),

                Leg2ApproachLanes = new IntRange(2, 3, 0, 3),
                Leg2ExitLanes = new IntRange(2, 3, 0, 3),
                Leg2SlipLanes = new IntRange(0, 0, 0, 2),
                Leg2CirculatingLanes = new IntRange(2, 3, 0, 3),
                Leg2DownstreamCirculatingLanes = new IntRange(1, 1, 1, 3),
                Leg2DownstreamCirculatingLanesUser = false,
                Leg2IslandDiameter = new DoubleRange(30, 50, 10, 15, 60),

                Leg3ApproachLanes = new IntRange(2, 3, 0, 3),
                Leg3ExitLanes = new IntRange(2, 3, 0, 3),
                Leg3SlipLanes = new IntRange(0, 0, 0, 2),
                Leg3CirculatingLanes = new IntRange(2, 3, 0, 3),
                Leg3DownstreamCirculatingLanes = new IntRange(1, 3, 1, 3),
                Leg3DownstreamCirculatingLanesUser = false,
                Leg3IslandDiameter = new DoubleRange(30, 50, 10, 15, 60),

                LaneWidth = new DoubleRange(3.5, 3.5, 0.5, 1, 6),
                IslandReduction = new DoubleRange(-1, 1, 1, -60, 60),

                LegGap = new IntRange(1, 4, 1, 7),
            };

            // The constructor selects the first entry, so the order of this array sets the
            // default.
            ParameterSets = new[]
            {
                parameters1,
                parameters2,
                parameters3,
            };
        }

        /// <summary>
        /// Disposes the displayed layouts on the UI thread, then aborts the worker. The abort
        /// happens only if its state is exactly Running; a worker blocked in Dispatcher.Invoke is
        /// in another state and isn't aborted.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            DisposeLayouts();

            switch (testThread?.ThreadState)
            {
                case System.Threading.ThreadState.Running:
                    testThread.Abort();
                    break;

                default:
                    break;
            }
        }

        private void LayoutDisplayOption_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes straight to the field the worker reads, so a sweep in progress applies the
            // new choice from its next display check on. The first added item is taken as the
            // selection.
            _layoutDisplayOption = (enumSILayoutTestingDisplayOptions)e.AddedItems[0];
        }
        #endregion

        #region Properties

        /// <summary>
        /// Registered without metadata, so the default is null until the constructor assigns the
        /// first set.
        /// </summary>
        public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register(
                "Parameters", typeof(SiteLayoutTestingParameters), typeof(SiteLayoutTestingDialog), null);

        public static readonly DependencyProperty ParameterSetsProperty = DependencyProperty.Register(
                "ParameterSets", typeof(IEnumerable<SiteLayoutTestingParameters>), typeof(SiteLayoutTestingDialog), null);

        /// <summary>
        /// The callback forwards every change, including those coming through the constructor's
        /// binding, to OnLayoutDisplayOptionChanged. With no default given, the value starts as the
        /// enum's zero value.
        /// </summary>
        public static readonly DependencyProperty LayoutDisplayOptionProperty = DependencyProperty.Register(
            "LayoutDisplayOption", typeof(enumSILayoutTestingDisplayOptions), typeof(SiteLayoutTestingDialog), new PropertyMetadata(new PropertyChangedCallback((s, e) =>
            ((SiteLayoutTestingDialog)s).OnLayoutDisplayOptionChanged(e))));

        /// <summary>
        /// The most recently displayed layout; DisposeRoundaboutLayout disposes it and clears it.
        /// </summary>
        private RoundaboutLayout roundaboutLayout;
        /// <summary>
        /// Grows with every display and is walked by DisposeLayouts before the next sweep and on
        /// close.
        /// </summary>
        private System.Collections.Generic.List<RoundaboutLayout> layoutsToDispose;

        #endregion
    }
}
