/*
 * Holds one segment of a WPF signal timing bar. Start, End, PhaseTime, Type, Title and the arrow
 * and start-label flags are dependency properties registered once in the static constructor, while
 * cycle time, extra time, phase, pedestrian green period and reference phase time are plain CLR
 * properties. The constructor sets the cycle and extra time that every width calculation divides
 * by. Length feeds the character-width properties, and the seconds methods convert a character
 * count back into time.
 */
using System;
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class SignalTimingBarSegment : DependencyObject
    {
        /// <summary>
        /// Registration passes no metadata, so the defaults are 0 for the doubles, false for the
        /// flags, null for Title and the enum's default value for Type.
        /// </summary>
        static SignalTimingBarSegment()
        {
            StartProperty = DependencyProperty.Register("Start", typeof(double), typeof(SignalTimingBarSegment));
            EndProperty = DependencyProperty.Register("End", typeof(double), typeof(SignalTimingBarSegment));
            PhaseTimeProperty = DependencyProperty.Register("PhaseTime", typeof(double), typeof(SignalTimingBarSegment));
            ForceDrawArrowProperty = DependencyProperty.Register("ForceDrawArrow", typeof(bool), typeof(SignalTimingBarSegment));
            TypeProperty = DependencyProperty.Register("Type", typeof(SignalTimingBarSegmentType), typeof(SignalTimingBarSegment));
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SignalTimingBarSegment));
            ShowStartLabelProperty = DependencyProperty.Register("ShowStartLabel", typeof(bool), typeof(SignalTimingBarSegment));
        }

        public SignalTimingBarSegment(double cycleTime, double extraTime)
        {
            // Set explicitly because the registered default for this flag is false.
            ShowStartLabel = true;

            CycleTime = cycleTime;

            ExtraTime = extraTime;
        }

        /// <summary>
        /// Plain backing field, so changes raise no dependency-property notification.
        /// </summary>
        private double _CycleTime;
        public double CycleTime
        {
            get { return _CycleTime; }
            set { _CycleTime = value; }
        }

        private double _ExtraTime;
        public double ExtraTime
        {
            get { return _ExtraTime; }
            set { _ExtraTime = value; }
        }

        public double Start
        {
            get { return (double)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }
        public static DependencyProperty StartProperty;

        public double End
        {
            get { return (double)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }
        public static DependencyProperty EndProperty;


        public double PhaseTime
        {
            get { return (double)GetValue(PhaseTimeProperty); }
            set { SetValue(PhaseTimeProperty, value); }
        }
        public static DependencyProperty PhaseTimeProperty;


        public bool ForceDrawArrow
        {
            get { return (bool)GetValue(ForceDrawArrowProperty); }
            set { SetValue(ForceDrawArrowProperty, value); }
        }
        public static DependencyProperty ForceDrawArrowProperty;

        public double Length
        {
            get
            {
                // End minus Start, such as 30 - 10 = 20, goes to SignalTimingBar.MakeInRange with
                // bounds 0 and CycleTime and CycleTime as a further argument.
                return SignalTimingBar.MakeInRange(End - Start, 0, CycleTime, CycleTime);
            }
        }

        public double LargeCharactersWide
        {
            get
            {
                double cycleTime = CycleTime + ExtraTime;

                // Length is taken as a share of the cycle plus extra time, and dividing by 0.0125
                // scales a full bar to 80 characters. With length 20, cycle 90 and extra 10, 0.2 /
                // 0.0125 = 16. A zero total gives Infinity or NaN, not an exception.
                return Length / cycleTime / 0.0125;
            }
        }

        public double SmallCharactersWide
        {
            get
            {
                double cycleTime = CycleTime + ExtraTime;

                // Same share scaled by 1 / 0.009, about 111.1 characters for a full bar. With
                // length 20, cycle 90 and extra 10, this is about 22.2.
                return Length / cycleTime / 0.009;
            }
        }

        public double LargeSecondsWide(double characters)
        {
            // Internal shadow bar fixed at 80.5 characters at 12.5 pixels

            return Math.Ceiling((CycleTime + ExtraTime) * (characters / 80.5));
        }

        public double SmallSecondsWide(double characters)
        {
            // External shadow bar fixed at 115 characters at 9 pixels

            return Math.Ceiling((CycleTime + ExtraTime) * (characters / 115));
        }

        public SignalTimingBarSegmentType Type
        {
            get { return (SignalTimingBarSegmentType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        public static DependencyProperty TypeProperty;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public static DependencyProperty TitleProperty;

        public bool ShowStartLabel
        {
            get { return (bool)GetValue(ShowStartLabelProperty); }
            set { SetValue(ShowStartLabelProperty, value); }
        }
        public static DependencyProperty ShowStartLabelProperty;


        /// <summary>
        /// Phase data lives in a plain field, not a dependency property, so bindings are not
        /// notified when it changes.
        /// </summary>
        private Output_phase _Phase;
        public Output_phase Phase
        {
            get { return _Phase; }
            set { _Phase = value; }
        }

        private Output_movement_ped_gp _PedestrianGreenPeriod;
        public Output_movement_ped_gp PedestrianGreenPeriod
        {
            get { return _PedestrianGreenPeriod; }
            set { _PedestrianGreenPeriod = value; }
        }

        private double _ReferencePhaseTime;
        public double ReferencePhaseTime
        {
            get { return _ReferencePhaseTime; }
            // Private setter, so only this class can assign it.
            private set { _ReferencePhaseTime = value; }
        }
    }
}
