/*
 * Integer counterpart of the floating-point range: Start and End with Minimum and Maximum bounds,
 * stored as WPF dependency properties registered in the static constructor. Only changes to Start
 * and End reach the inherited OnValuesChanged, and there is no Step.
 */
using System;
using System.Windows;

namespace AlroVex.SI.UI.Windows.Testing
{
    public class IntRange : Range
    {
        public static DependencyProperty StartProperty;
        public static DependencyProperty EndProperty;
        public static DependencyProperty MinimumProperty;
        public static DependencyProperty MaximumProperty;

        /// <summary>
        /// Start and End are assigned before the bounds, so callbacks raised here see Minimum and
        /// Maximum at their default 0. For example, new IntRange(0, 8, 0, 10) notifies only for
        /// End, because Start stays at the default.
        /// </summary>
        public IntRange(int start, int end, int minimum, int maximum)
        {
            Start = start;
            End = end;
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Start
        {
            get { return (int)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public int End
        {
            get { return (int)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        static IntRange()
        {
            StartProperty = DependencyProperty.Register
            (
                "Start",
                typeof(int),
                typeof(IntRange),
                new PropertyMetadata((s, e) => ((IntRange)s).OnValuesChanged(e))
            );

            EndProperty = DependencyProperty.Register
            (
                "End",
                typeof(int),
                typeof(IntRange),
                new PropertyMetadata((s, e) => ((IntRange)s).OnValuesChanged(e))
            );

            // Registered with null metadata, so the bounds keep the default 0 until they are set,
            // and changing them calls no handler.
            MinimumProperty = DependencyProperty.Register
            (
                "Minimum",
                typeof(int),
                typeof(IntRange),
                null
            );

            MaximumProperty = DependencyProperty.Register
            (
                "Maximum",
                typeof(int),
                typeof(IntRange),
                null
            );
        }
    }
}
