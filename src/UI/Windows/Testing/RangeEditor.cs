/*
 * Builds the property-grid editor for a range value: a Grid of up-down spinners bound by path to
 * the Start, End, Minimum, Maximum and, for doubles, Step of the edited value. T selects the
 * spinner kind, and only int and double are handled. Cross-bindings between the two spinners keep
 * the entered Start no greater than End.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace AlroVex.SI.UI.Windows.Testing
{
    public class RangeEditor<T> : ITypeEditor where T : struct, IFormattable, IComparable<T>
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Grid grid;
            grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            InputBase start;
            InputBase end;

            // The bindings set no Source, so the "Value.…" paths resolve against each spinner's
            // inherited DataContext.
            if (typeof(T) == typeof(int))
            {
                start = new IntegerUpDown();

                start.SetBinding(UpDownBase<int?>.ValueProperty, "Value.Start");
                start.SetBinding(UpDownBase<int?>.MinimumProperty, "Value.Minimum");
                // Start's ceiling is the current End and End's floor is the current Start. For
                // example, with End at 10 the start spinner stops at 10.
                start.SetBinding(UpDownBase<int?>.MaximumProperty, "Value.End");

                end = new IntegerUpDown();

                end.SetBinding(UpDownBase<int?>.ValueProperty, "Value.End");
                end.SetBinding(UpDownBase<int?>.MinimumProperty, "Value.Start");
                end.SetBinding(UpDownBase<int?>.MaximumProperty, "Value.Maximum");
            }
            else if (typeof(T) == typeof(double))
            {
                // A second row holds the Step spinner under End. Integer ranges have no step and
                // stay one row.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                start = new DoubleUpDown();

                start.SetBinding(UpDownBase<double?>.ValueProperty, "Value.Start");
                start.SetBinding(UpDownBase<double?>.MinimumProperty, "Value.Minimum");
                start.SetBinding(UpDownBase<double?>.MaximumProperty, "Value.End");

                end = new DoubleUpDown();

                end.SetBinding(UpDownBase<double?>.ValueProperty, "Value.End");
                end.SetBinding(UpDownBase<double?>.MinimumProperty, "Value.Start");
                end.SetBinding(UpDownBase<double?>.MaximumProperty, "Value.Maximum");

                var step = new DoubleUpDown();

                // Arrow clicks change Step by 0.1, and no bounds are bound for it.
                step.Increment = 0.1;

                step.SetBinding(UpDownBase<double?>.ValueProperty, "Value.Step");

                Grid.SetColumn(step, 1);
                Grid.SetRow(step, 1);

                grid.Children.Add(step);
            }
            else
            {
                // Any other T, such as RangeEditor<long>, has no spinner type and fails here.
                throw new InvalidOperationException();
            }

            Grid.SetColumn(start, 0);
            Grid.SetRow(start, 0);
            Grid.SetColumn(end, 1);
            Grid.SetRow(end, 0);
            grid.Children.Add(start);
            grid.Children.Add(end);
            return grid;
        }
    }
}
