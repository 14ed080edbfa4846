/*
 * Holds a floating-point range as WPF dependency properties: Start, End and Step, plus the Minimum
 * and Maximum bounds. The static constructor registers all five before any instance exists, and
 * the wrappers read and write them through the inherited GetValue and SetValue. Only changes to
 * Start, End and Step reach the inherited OnValuesChanged.
 */
using System;
using System.Windows;

namespace AlroVex.SI.UI.Windows.Testing
{
    public class DoubleRange : Range
    {
        /// <summary>
        /// Assigned once in the static constructor. Each wrapper below unboxes with a (double)
        /// cast, which holds because the property is registered as typeof(double).
        /// </summary>
        public static DependencyProperty StartProperty;
        public static DependencyProperty EndProperty;
        public static DependencyProperty StepProperty;
        public static DependencyProperty MinimumProperty;
        public static DependencyProperty MaximumProperty;

        /// <summary>
        /// Start, End and Step are set first, so any callbacks they fire here still see Minimum and
        /// Maximum at the default 0.0. A callback fires only when a value differs from that
        /// default: new DoubleRange(0, 5, 0.5, 0, 10) notifies for End and Step but not for Start.
        /// </summary>
        public DoubleRange(double start, double end, double step, double minimum, double maximum)
        {
            Start = start;
            End = end;
            Step = step;
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Start
        {
            get { return (double)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public double End
        {
            get { return (double)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        static DoubleRange()
        {
            StartProperty = DependencyProperty.Register
            (
                "Start",
                typeof(double),
                typeof(DoubleRange),
                new PropertyMetadata((s, e) => ((DoubleRange)s).OnValuesChanged(e))
            );

            EndProperty = DependencyProperty.Register
            (
                "End",
                typeof(double),
                typeof(DoubleRange),
                new PropertyMetadata((s, e) => ((DoubleRange)s).OnValuesChanged(e))
            );

            StepProperty = DependencyProperty.Register
            (
                "Step",
                typeof(double),
                typeof(DoubleRange),
                new PropertyMetadata((s, e) => ((DoubleRange)s).OnValuesChanged(e))
            );

            // With null metadata, changing Minimum or Maximum calls no handler.
            MinimumProperty = DependencyProperty.Register
            (
                "Minimum",
                typeof(double),
                typeof(DoubleRange),
                null
            );

            MaximumProperty = DependencyProperty.Register
            (
                "Maximum",
                typeof(double),
                typeof(DoubleRange),
                null
            );
        }
    }
}
