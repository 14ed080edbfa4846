/*
 * Holds the settings for a batch of intersection layout tests as WPF dependency properties,
 * grouped by category and display name for a property grid, and keeps a read-only NumLayouts total
 * in step with them. The static constructor registers every property, and most carry a change
 * callback that runs OnNumLayoutsCalculationUpdate. That method moves a ValuesChanged subscription
 * from the old range object to the new one, then recomputes the total as a product of per-range
 * value counts. Edits made inside a range object reach the same method through Range_ValuesChanged
 * or RangeChanged. Property reads and writes through the wrappers pass through the class's hiding
 * GetValue and SetValue, which marshal onto the dispatcher when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Windows.Testing
{
    /// <summary>
    /// This class encapsulates all the parameters used for the intersection
    /// layout testing process as well as all the parameters which control the
    /// appearance of the results grid. It includes all of the settings that should
    /// remain consistent between test sessions - layout parameters that vary between
    /// layouts being tested (such as lane supplies, island diameters and so on) is
    /// handled by a SiteLayout instance.
    /// 
    /// This parameters sets determines:
    /// - site control settings (Name, DriveOnLeft, LayoutDisplayOption)
    /// - number of legs
    /// - the values for all legs parameters
    /// - the values for all site parameters
    /// - nbr of layouts to be tested 
    /// 
    /// And controls:
    /// - which results are displayed
    /// </summary>
    public class SiteLayoutTestingParameters : DependencyObject, ICloneable
    {
        // layout design
        public static DependencyProperty NameProperty;
        /// <summary>
        /// Defaults to an empty string and has no change callback, so renaming never touches
        /// NumLayouts; Clone appends " Copy" to this value.
        /// </summary>
        [CategoryAttribute("Information")]
        public string Name
        {
            get
            {
                // Reads through this class's own GetValue, so this returns null rather than the
                // stored name while Application.Current is null.
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }
        /// <summary>
        /// Registered with a default of true and a callback that recomputes NumLayouts, although
        /// the value itself is not a factor in the product. Its change args carry bools, so the
        /// range subscription step is skipped.
        /// </summary>
        public static DependencyProperty DriveOnLeftProperty;
        [CategoryAttribute("Information")]
        public bool DriveOnLeft
        {
            get
            {
                // The unboxing needs GetValue to return a stored value, which it does only while
                // Application.Current is set.
                return (bool)GetValue(DriveOnLeftProperty);
            }
            set
            {
                SetValue(DriveOnLeftProperty, value);
            }
        }

        //Filter
        public static DependencyProperty LayoutDisplayOptionProperty;
        /// <summary>
        /// Defaults to enumSILayoutTestingDisplayOptions.None and has no callback, so changing
        /// which results are shown leaves NumLayouts unchanged.
        /// </summary>
        [CategoryAttribute("Information")]
        public enumSILayoutTestingDisplayOptions LayoutDisplayOption
        {
            get
            {
                return (enumSILayoutTestingDisplayOptions)GetValue(LayoutDisplayOptionProperty);
            }
            set
            {
                SetValue(LayoutDisplayOptionProperty, value);
            }
        }

        // Geometry
        public static DependencyProperty ThreeLegsProperty;
        /// <summary>
        /// Defaults to true; changing it reruns OnNumLayoutsCalculationUpdate like the range
        /// properties.
        /// </summary>
        [CategoryAttribute("Information")]
        public bool ThreeLegs
        {
            get
            {
                return (bool)GetValue(ThreeLegsProperty);
            }
            set
            {
                SetValue(ThreeLegsProperty, value);
            }
        }
        /// <summary>
        /// Range-typed properties are registered without a default value, so each starts null.
        /// OnNumLayoutsCalculationUpdate returns early until every range in its check list has been
        /// assigned.
        /// </summary>
        public static DependencyProperty Leg1ApproachLanesProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Approach lanes")]
        public IntRange Leg1ApproachLanes
        {
            get
            {
                return (IntRange)GetValue(Leg1ApproachLanesProperty);
            }
            set
            {
                // WPF raises the registered callback only when the stored value actually changes,
                // so reassigning the same IntRange instance does not recount. Edits made inside
                // that instance are picked up through its ValuesChanged subscription instead.
                SetValue(Leg1ApproachLanesProperty, value);
            }
        }
        public static DependencyProperty Leg1ExitLanesProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Exit lanes")]
        public IntRange Leg1ExitLanes
        {
            get
            {
                return (IntRange)GetValue(Leg1ExitLanesProperty);
            }
            set
            {
                SetValue(Leg1ExitLanesProperty, value);
            }
        }
        /// <summary>
        /// Slip lanes are counted twice per lane value whenever End is above zero. For example,
        /// Start 0, End 1 contributes (1 - 0 + 1) * 2 = 4 to the product, while Start 0, End 0
        /// contributes 1.
        /// </summary>
        public static DependencyProperty Leg1SlipLanesProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Slip lanes")]
        public IntRange Leg1SlipLanes
        {
            get
            {
                return (IntRange)GetValue(Leg1SlipLanesProperty);
            }
            set
            {
                SetValue(Leg1SlipLanesProperty, value);
            }
        }
        /// <summary>
        /// Counted as End - Start + 1 with no extra rule; Start 1, End 2 gives a factor of 2.
        /// </summary>
        public static DependencyProperty Leg1CirculatingLanesProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Circulating lanes")]
        public IntRange Leg1CirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg1CirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg1CirculatingLanesProperty, value);
            }
        }
        /// <summary>
        /// When false, Leg1DownstreamCirculatingLanes contributes a factor of 1 whatever its span.
        /// That range must still be non-null for the total to be computed at all.
        /// </summary>
        public static DependencyProperty Leg1DownstreamCirculatingLanesUserProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Downstream circulating lanes user?")]
        public bool Leg1DownstreamCirculatingLanesUser
        {
            get
            {
                return (bool)GetValue(Leg1DownstreamCirculatingLanesUserProperty);
            }
            set
            {
                SetValue(Leg1DownstreamCirculatingLanesUserProperty, value);
            }
        }
        /// <summary>
        /// Its span is multiplied in only while the matching user flag is true. For example, Start
        /// 1, End 2 adds a factor of 2 then, and 1 otherwise.
        /// </summary>
        public static DependencyProperty Leg1DownstreamCirculatingLanesProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Downstream circulating lanes")]
        public IntRange Leg1DownstreamCirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg1DownstreamCirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg1DownstreamCirculatingLanesProperty, value);
            }
        }
        /// <summary>
        /// A DoubleRange counted by its Step. For example, Start 20, End 30, Step 5 gives (int)(10
        /// / 5 + 1) = 3 diameters.
        /// </summary>
        public static DependencyProperty Leg1IslandDiameterProperty;
        [CategoryAttribute("Leg 1"), DisplayName("Island Diameter")]
        public DoubleRange Leg1IslandDiameter
        {
            get
            {
                return (DoubleRange)GetValue(Leg1IslandDiameterProperty);
            }
            set
            {
                SetValue(Leg1IslandDiameterProperty, value);
            }
        }
        /// <summary>
        /// Leg 2 properties mirror leg 1 and feed the same kinds of factors into NumLayouts.
        /// </summary>
        public static DependencyProperty Leg2ApproachLanesProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Approach lanes")]
        public IntRange Leg2ApproachLanes
        {
            get
            {
                return (IntRange)GetValue(Leg2ApproachLanesProperty);
            }
            set
            {
                SetValue(Leg2ApproachLanesProperty, value);
            }
        }
        public static DependencyProperty Leg2ExitLanesProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Exit lanes")]
        public IntRange Leg2ExitLanes
        {
            get
            {
                return (IntRange)GetValue(Leg2ExitLanesProperty);
            }
            set
            {
                SetValue(Leg2ExitLanesProperty, value);
            }
        }
        /// <summary>
        /// Same doubling rule as leg 1: a nonzero End doubles this factor.
        /// </summary>
        public static DependencyProperty Leg2SlipLanesProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Slip lanes")]
        public IntRange Leg2SlipLanes
        {
            get
            {
                return (IntRange)GetValue(Leg2SlipLanesProperty);
            }
            set
            {
                SetValue(Leg2SlipLanesProperty, value);
            }
        }
        public static DependencyProperty Leg2CirculatingLanesProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Circulating lanes")]
        public IntRange Leg2CirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg2CirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg2CirculatingLanesProperty, value);
            }
        }
        public static DependencyProperty Leg2DownstreamCirculatingLanesUserProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Downstream Circulating lanes user?")]
        public bool Leg2DownstreamCirculatingLanesUser
        {
            get
            {
                return (bool)GetValue(Leg2DownstreamCirculatingLanesUserProperty);
            }
            set
            {
                SetValue(Leg2DownstreamCirculatingLanesUserProperty, value);
            }
        }
        public static DependencyProperty Leg2DownstreamCirculatingLanesProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Downstream circulating lanes")]
        public IntRange Leg2DownstreamCirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg2DownstreamCirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg2DownstreamCirculatingLanesProperty, value);
            }
        }
        /// <summary>
        /// Counted by Step like the leg 1 diameter. Step must be positive for the (int) count to be
        /// meaningful, since a zero Step makes the division non-finite.
        /// </summary>
        public static DependencyProperty Leg2IslandDiameterProperty;
        [CategoryAttribute("Leg 2"), DisplayName("Island Diameter")]
        public DoubleRange Leg2IslandDiameter
        {
            get
            {
                return (DoubleRange)GetValue(Leg2IslandDiameterProperty);
            }
            set
            {
                SetValue(Leg2IslandDiameterProperty, value);
            }
        }

        /// <summary>
        /// Leg 3 ranges enter the NumLayouts product just like legs 1 and 2, so they must already
        /// be set by the time the checked ranges are all non-null.
        /// </summary>
        public static DependencyProperty Leg3ApproachLanesProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Approach lanes")]
        public IntRange Leg3ApproachLanes
        {
            get
            {
                return (IntRange)GetValue(Leg3ApproachLanesProperty);
            }
            set
            {
                SetValue(Leg3ApproachLanesProperty, value);
            }
        }
        public static DependencyProperty Leg3ExitLanesProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Exit lanes")]
        public IntRange Leg3ExitLanes
        {
            get
            {
                return (IntRange)GetValue(Leg3ExitLanesProperty);
            }
            set
            {
                SetValue(Leg3ExitLanesProperty, value);
            }
        }
        public static DependencyProperty Leg3SlipLanesProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Slip lanes")]
        public IntRange Leg3SlipLanes
        {
            get
            {
                return (IntRange)GetValue(Leg3SlipLanesProperty);
            }
            set
            {
                SetValue(Leg3SlipLanesProperty, value);
            }
        }
        public static DependencyProperty Leg3CirculatingLanesProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Circulating lanes")]
        public IntRange Leg3CirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg3CirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg3CirculatingLanesProperty, value);
            }
        }
        public static DependencyProperty Leg3DownstreamCirculatingLanesUserProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Downstream circulating lanes user?")]
        public bool Leg3DownstreamCirculatingLanesUser
        {
            get
            {
                return (bool)GetValue(Leg3DownstreamCirculatingLanesUserProperty);
            }
            set
            {
                SetValue(Leg3DownstreamCirculatingLanesUserProperty, value);
            }
        }
        public static DependencyProperty Leg3DownstreamCirculatingLanesProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Downstream circulating lanes")]
        public IntRange Leg3DownstreamCirculatingLanes
        {
            get
            {
                return (IntRange)GetValue(Leg3DownstreamCirculatingLanesProperty);
            }
            set
            {
                SetValue(Leg3DownstreamCirculatingLanesProperty, value);
            }
        }
        public static DependencyProperty Leg3IslandDiameterProperty;
        [CategoryAttribute("Leg 3"), DisplayName("Island Diameter")]
        public DoubleRange Leg3IslandDiameter
        {
            get
            {
                return (DoubleRange)GetValue(Leg3IslandDiameterProperty);
            }
            set
            {
                SetValue(Leg3IslandDiameterProperty, value);
            }
        }
        /// <summary>
        /// Counted by Step with a truncating cast. For example, Start 3.0, End 3.5, Step 0.25 gives
        /// (int)(2 + 1) = 3, and End 3.6 also gives 3 because the remainder is dropped.
        /// </summary>
        public static DependencyProperty LaneWidthProperty;
        [CategoryAttribute("Site"), DisplayName("Lane width")]
        public DoubleRange LaneWidth
        {
            get
            {
                return (DoubleRange)GetValue(LaneWidthProperty);
            }
            set
            {
                SetValue(LaneWidthProperty, value);
            }
        }
        /// <summary>
        /// An IntRange counted as End - Start + 1; for example, Start 1, End 4 gives 4.
        /// </summary>
        public static DependencyProperty LegGapProperty;
        [CategoryAttribute("Site"), DisplayName("Start leg")]
        public IntRange LegGap
        {
            get
            {
                return (IntRange)GetValue(LegGapProperty);
            }
            set
            {
                SetValue(LegGapProperty, value);
            }
        }
        /// <summary>
        /// Registered with the recount callback and hooked for ValuesChanged like the other ranges,
        /// but not read by the NumLayouts product, so its changes rerun the calculation without
        /// altering the result.
        /// </summary>
        public static DependencyProperty IslandReductionProperty;
        [CategoryAttribute("Site"), DisplayName("Island reduction")]
        public DoubleRange IslandReduction
        {
            get
            {
                return (DoubleRange)GetValue(IslandReductionProperty);
            }
            set
            {
                SetValue(IslandReductionProperty, value);
            }
        }

        //--------------------------------------------------
        // Property handling
        //--------------------------------------------------

        // Add value changed handlers to these DP by the OnNumLayoutsCalculationUpdate
        // method.
        private bool rangeEventsAdded = false;

        // NumLayouts:

        // actual number of layouts = produce of the number of actual layouts for each leg times the number of possible layouts for the site
        private static DependencyPropertyKey NumLayoutsPropertyKey;
        /// <summary>
        /// Public read-only identifier, taken from NumLayoutsPropertyKey in the static constructor.
        /// Other code can read and bind to it, but only the key holder can write it. It is
        /// registered without metadata, so it reads 0 until the first full computation.
        /// </summary>
        public static DependencyProperty NumLayoutsProperty;
        [DisplayName("Total tested")]
        [CategoryAttribute("Totals")]
        public int NumLayouts
        {
            get
            {
                return (int)GetValue(NumLayoutsProperty);
            }
            // Uses the DependencyPropertyKey overload of SetValue, which the class's hiding
            // SetValue(DependencyProperty, object) does not cover. This write therefore goes
            // straight to the base and is not marshalled to the dispatcher.
            private set
            {
                SetValue(NumLayoutsPropertyKey, value);
            }
        }

        // NumLayouts is read only (the more robust way is to use a DependencyPropertyKey)
        private void RangeChanged(object sender, EventArgs e)
        {
            // A default DependencyPropertyChangedEventArgs has null OldValue and NewValue, so the
            // subscription swap is skipped and only the recount runs.
            OnNumLayoutsCalculationUpdate(new DependencyPropertyChangedEventArgs());
        }
        /// <summary>
        /// Runs from the property callbacks and from both range-change handlers. It first keeps the
        /// ValuesChanged subscription on whichever Range instance the changed property now holds,
        /// then rebuilds NumLayouts from scratch, so the result does not depend on the order in
        /// which callbacks arrive.
        /// </summary>
        private void OnNumLayoutsCalculationUpdate(DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the replaced range stops edits to an object this instance no longer
            // holds from triggering recounts here.
            if (e.OldValue is Range)
            {
                ((Range)e.OldValue).ValuesChanged -= Range_ValuesChanged;
            }
            // Only Range values are hooked; bool and enum changes, and the empty args from
            // RangeChanged, pass straight through to the recount.
            if (e.NewValue is Range)
            {
                ((Range)e.NewValue).ValuesChanged += Range_ValuesChanged;
            }

            // Lists the ranges whose presence gates the recount; the bool flags are not ranges and
            // are read directly in the product below.
            Range[] ranges = new Range[]
            {
                Leg1ApproachLanes,
                Leg1ExitLanes,
                Leg1SlipLanes,
                Leg1CirculatingLanes,
                Leg1DownstreamCirculatingLanes,
                Leg1IslandDiameter,
                Leg2ApproachLanes,
                Leg2ExitLanes,
                Leg2SlipLanes,
                Leg2CirculatingLanes,
                Leg2DownstreamCirculatingLanes,
                Leg2IslandDiameter,
                LaneWidth,
                LegGap,
            };
            // While any listed range is null, NumLayouts keeps its previous value, which is
            // initially 0. This is the state right after construction, since range properties have
            // no default.
            if (ranges.Any(r => r == null)) { return; }

            // The flag makes this registration block run at most once per instance, on the first
            // call where all listed ranges are set, so later recounts add no further handlers.
            if (!rangeEventsAdded)
            {
                foreach (Range range in ranges.OfType<IntRange>())
                {
                    // AddValueChanged registers RangeChanged against the IntRange Start and End
                    // property descriptors, with this instance as the component. The loop repeats
                    // the same registration once for each IntRange in the array.
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(IntRange.StartProperty, typeof(IntRange)).AddValueChanged(this, RangeChanged);
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(IntRange.EndProperty, typeof(IntRange)).AddValueChanged(this, RangeChanged);
                }
                foreach (Range range in ranges.OfType<DoubleRange>())
                {
                    // Same registration, against the DoubleRange Start and End descriptors.
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DoubleRange.StartProperty, typeof(DoubleRange)).AddValueChanged(this, RangeChanged);
                    System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DoubleRange.EndProperty, typeof(DoubleRange)).AddValueChanged(this, RangeChanged);
                }
                rangeEventsAdded = true;
            }

            // Multiplies the number of values each dimension can take, then doubles for the two
            // rotation directions. Int ranges count End - Start + 1, double ranges count
            // (int)((End - Start) / Step + 1), slip lanes double when End > 0, and downstream
            // ranges count only when their flag is set. For example, every int range 1..1, slip
            // 0..0, flags false and single-value doubles give NumLayouts = 2. An End exactly one
            // below Start gives a factor of 0. The arithmetic is int, so very wide ranges can pass
            // int.MaxValue and wrap in an unchecked context.
            NumLayouts = (Leg1ApproachLanes.End - Leg1ApproachLanes.Start + 1)
            * (Leg1ExitLanes.End - Leg1ExitLanes.Start + 1)
            * ((Leg1SlipLanes.End - Leg1SlipLanes.Start + 1) * (Leg1SlipLanes.End > 0 ? 2 : 1))
            * (Leg1CirculatingLanes.End - Leg1CirculatingLanes.Start + 1)
            * (Leg1DownstreamCirculatingLanesUser ? (Leg1DownstreamCirculatingLanes.End - Leg1DownstreamCirculatingLanes.Start + 1) : 1)
            * (int)((Leg1IslandDiameter.End - Leg1IslandDiameter.Start) / (Leg1IslandDiameter.Step) + 1)
            * (Leg2ApproachLanes.End - Leg2ApproachLanes.Start + 1)
            * ((Leg2SlipLanes.End - Leg2SlipLanes.Start + 1) * (Leg2SlipLanes.End > 0 ? 2 : 1))
            * (Leg2ExitLanes.End - Leg2ExitLanes.Start + 1)
            * (Leg2CirculatingLanes.End - Leg2CirculatingLanes.Start + 1)
            * (Leg2DownstreamCirculatingLanesUser ? (Leg2DownstreamCirculatingLanes.End - Leg2DownstreamCirculatingLanes.Start + 1) : 1)
            * (int)((Leg2IslandDiameter.End - Leg2IslandDiameter.Start) / (Leg2IslandDiameter.Step) + 1)
            * (Leg3ApproachLanes.End - Leg3ApproachLanes.Start + 1)
            * (Leg3ExitLanes.End - Leg3ExitLanes.Start + 1)
            * ((Leg3SlipLanes.End - Leg3SlipLanes.Start + 1) * (Leg3SlipLanes.End > 0 ? 2 : 1))
            * (Leg3CirculatingLanes.End - Leg3CirculatingLanes.Start + 1)
            * (Leg3DownstreamCirculatingLanesUser ? (Leg3DownstreamCirculatingLanes.End - Leg3DownstreamCirculatingLanes.Start + 1) : 1)
            * (int)((Leg3IslandDiameter.End - Leg3IslandDiameter.Start) / (Leg3IslandDiameter.Step) + 1)
            * (int)((LaneWidth.End - LaneWidth.Start) / (LaneWidth.Step) + 1)
            * (LegGap.End - LegGap.Start + 1)
            * 2 // (for rotation clockwise and counterclockwise)
            ;
        }
        /// <summary>
        /// Handler for a Range's ValuesChanged event, attached and detached in
        /// OnNumLayoutsCalculationUpdate. It passes the range's own args on, and the subscription
        /// swap there acts on them only if their old or new value is itself a Range.
        /// </summary>
        private void Range_ValuesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            OnNumLayoutsCalculationUpdate(e);
        }
        /// <summary>
        /// Registration must finish before any instance is used, because the wrappers and callbacks
        /// all read these static fields. Each callback casts the sender back to this class and
        /// forwards the change args to OnNumLayoutsCalculationUpdate, so setting a property during
        /// construction or binding recounts at once.
        /// </summary>
        static SiteLayoutTestingParameters()
        {
            // Create and register each dependency property so that data bindings work.

            // layout design
            NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(SiteLayoutTestingParameters), new PropertyMetadata(""));
            DriveOnLeftProperty = DependencyProperty.Register("DriveOnLeft", typeof(bool), typeof(SiteLayoutTestingParameters), new PropertyMetadata(true, (s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            LayoutDisplayOptionProperty = DependencyProperty.Register("LayoutDisplayOption", typeof(enumSILayoutTestingDisplayOptions), typeof(SiteLayoutTestingParameters), new PropertyMetadata(enumSILayoutTestingDisplayOptions.None));

            // Geometry
            ThreeLegsProperty = DependencyProperty.Register("ThreeLegs", typeof(bool), typeof(SiteLayoutTestingParameters), new PropertyMetadata(true, (s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1ApproachLanesProperty = DependencyProperty.Register("Leg1ApproachLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1ExitLanesProperty = DependencyProperty.Register("Leg1ExitLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1SlipLanesProperty = DependencyProperty.Register("Leg1SlipLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1CirculatingLanesProperty = DependencyProperty.Register("Leg1CirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            // The downstream user flags default to false, so their downstream ranges contribute 1
            // until a flag is turned on.
            Leg1DownstreamCirculatingLanesUserProperty = DependencyProperty.Register("Leg1DownstreamCirculatingLanesUser", typeof(bool), typeof(SiteLayoutTestingParameters), new PropertyMetadata(false, (s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1DownstreamCirculatingLanesProperty = DependencyProperty.Register("Leg1DownstreamCirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg1IslandDiameterProperty = DependencyProperty.Register("Leg1IslandDiameter", typeof(DoubleRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2ApproachLanesProperty = DependencyProperty.Register("Leg2ApproachLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2ExitLanesProperty = DependencyProperty.Register("Leg2ExitLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2SlipLanesProperty = DependencyProperty.Register("Leg2SlipLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2CirculatingLanesProperty = DependencyProperty.Register("Leg2CirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2DownstreamCirculatingLanesUserProperty = DependencyProperty.Register("Leg2DownstreamCirculatingLanesUser", typeof(bool), typeof(SiteLayoutTestingParameters), new PropertyMetadata(false, (s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2DownstreamCirculatingLanesProperty = DependencyProperty.Register("Leg2DownstreamCirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg2IslandDiameterProperty = DependencyProperty.Register("Leg2IslandDiameter", typeof(DoubleRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3ApproachLanesProperty = DependencyProperty.Register("Leg3ApproachLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3ExitLanesProperty = DependencyProperty.Register("Leg3ExitLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3SlipLanesProperty = DependencyProperty.Register("Leg3SlipLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3CirculatingLanesProperty = DependencyProperty.Register("Leg3CirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3DownstreamCirculatingLanesUserProperty = DependencyProperty.Register("Leg3DownstreamCirculatingLanesUser", typeof(bool), typeof(SiteLayoutTestingParameters), new PropertyMetadata(false, (s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3DownstreamCirculatingLanesProperty = DependencyProperty.Register("Leg3DownstreamCirculatingLanes", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            Leg3IslandDiameterProperty = DependencyProperty.Register("Leg3IslandDiameter", typeof(DoubleRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            LaneWidthProperty = DependencyProperty.Register("LaneWidth", typeof(DoubleRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            LegGapProperty = DependencyProperty.Register("LegGap", typeof(IntRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));
            IslandReductionProperty = DependencyProperty.Register("IslandReduction", typeof(DoubleRange), typeof(SiteLayoutTestingParameters), new PropertyMetadata((s, e) => ((SiteLayoutTestingParameters)s).OnNumLayoutsCalculationUpdate(e)));

            // NumLayouts:
            NumLayoutsPropertyKey = DependencyProperty.RegisterReadOnly("NumLayouts", typeof(int), typeof(SiteLayoutTestingParameters), null);
            // Exposes the public identifier from the key; the key itself stays private, so only
            // this class can set NumLayouts.
            NumLayoutsProperty = NumLayoutsPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Hides DependencyObject.GetValue rather than overriding it, so only calls typed against
        /// this class, such as the property wrappers, take this path; WPF bindings read through the
        /// base directly. It returns null while no Application exists, so value-type getters need
        /// an application running.
        /// </summary>
        public new object GetValue(DependencyProperty dp)
        {
            // Forwards GetValue() requests to the main (UI) thread.
            if (Application.Current == null) return null;
            // CheckAccess tests the application's dispatcher thread. Off that thread, the read
            // runs synchronously through this object's own Dispatcher and blocks until it returns.
            if (Application.Current.CheckAccess()) return base.GetValue(dp);
            return Dispatcher.Invoke(() => base.GetValue(dp));
        }
        /// <summary>
        /// Mirrors GetValue. With no Application the write is silently dropped; on the dispatcher
        /// thread it writes directly. Elsewhere it blocks on Dispatcher.Invoke until the write and
        /// any change callback, including the NumLayouts recount, have finished.
        /// </summary>
        public new void SetValue(DependencyProperty dp, object value)
        {
            if (Application.Current == null) return;
            if (Application.Current.CheckAccess()) base.SetValue(dp, value);
            else
            {
                Dispatcher.Invoke(() => base.SetValue(dp, value));
            }
        }

        /// <summary>
        /// Builds a new instance that carries only Name, with " Copy" appended, and DriveOnLeft.
        /// Every other property, including all ranges, starts at its registered default, so the
        /// copy's NumLayouts stays 0 until its ranges are assigned. With no Application the setters
        /// do nothing and the copy keeps every default.
        /// </summary>
        public object Clone()
        {
            return new SiteLayoutTestingParameters()
            {
                Name = Name + " Copy",
                DriveOnLeft = DriveOnLeft,
            };
        }
    }
}
