/*
 * Holds WPF value converters for a tab-based UI. They turn selected data collections into a label
 * or icon, decide whether a tab separator shows, offset a tooltip, size grid rows from a flag,
 * compare two ids and derive an error flag. Each converter keeps no state, works on its own and
 * takes its inputs from bindings. Every ConvertBack throws NotSupportedException, so these
 * converters only work in one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Turns a collection of selected items into one display label for a tab.
    /// </summary>
    public class TabManagerUserReportToDataTypeNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The first matching sequence type wins. A single item shows its own name and two or
            // more show a generic label. An empty sequence makes FirstOrDefault return null, so
            // the result is null.
            if (value is IEnumerable<Site> sites)
                return sites.Count() > 1 ? "Multi Sites" : sites.FirstOrDefault()?.Name;

            else if (value is IEnumerable<Network> networks)
                return networks.Count() > 1 ? "Multi Networks" : networks.FirstOrDefault()?.Name;

            else if (value is IEnumerable<Route> routes)
                return routes.Count() > 1 ? "Multi Routes" : routes.FirstOrDefault()?.Name;

            else if (value is IEnumerable<NetworkSite> networkSites)
                return networkSites.Count() > 1 ? "Multi Sites" : networkSites.FirstOrDefault()?.Name;

            else return Binding.DoNothing;
        }

        /// <summary>
        /// Converting the label back to items is not possible, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TabManagerUserReportToDataTypeImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a sequence of exactly one Site produces an icon, chosen from that site's type.
            // Empty or multi-site sequences and other values return Binding.DoNothing, which
            // leaves the target's current value in place.
            if (value is IEnumerable<Site> sites)
                return sites.Count() != 1
                    ? Binding.DoNothing
                    : SvgHelper.GetSiteTypeIcon(sites.FirstOrDefault().Sitetype);
            else 
                return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TabSeparatorVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly seven bound values and collapses the separator for any other count.
            if (values.Length != 7)
                return Visibility.Collapsed;

            // The casts assume the bindings supply these types in this order. A value of another
            // type throws InvalidCastException.
            TabItem currentTab = (TabItem)values[0];
            GroupedTabControl tabControl = (GroupedTabControl)values[1];
            bool isQATarget = (bool)values[2];
            bool isSelectorTarget = (bool)values[3];
            bool isReportTarget = (bool)values[4];
            bool isDragOver = (bool)values[5];

            // IndexOf gives -1 when the tab is not in Items, so the last-tab check below cannot
            // match.
            int index = tabControl.Items.IndexOf(currentTab);

            // When the tab strip is full, the last tab's separator is hidden. For example, with
            // five items only the tab at index 4 is collapsed here.
            if (tabControl.IsTabAreaFull && index == tabControl.Items.Count - 1)
                return Visibility.Collapsed;

            // Any active drop or selection target, or a drag over the tab, hides the separator.
            if (isQATarget || isSelectorTarget || isReportTarget || isDragOver)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class TooltipCentreHorizontalOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // deltaWidth is half the difference in widths between the control and the tooltip.
            // This is required so the tooltip can be centred to the actual control in its screen.
            var deltaWidth = 0d;
            // The parameter carries the reference tooltip width as text. For example, an actual
            // width of 120 and a parameter of "80" give (120 - 80) / 2 = 20. A non-double value or
            // a missing or unparseable parameter leaves the offset at 0.
            if (value is double toolTipActualWidth &&
                !string.IsNullOrEmpty(parameter as string) &&
                double.TryParse(parameter.ToString(), out var originalToolTipWidth))
            {
                deltaWidth = (toolTipActualWidth - originalToolTipWidth) / 2;
            }
            return deltaWidth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BooleanToStarHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives 1* so the row takes the remaining space. False or a non-bool value sizes
            // the row to its content.
            if (value is not bool isStarHeight) return GridLength.Auto;
            return isStarHeight ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BooleanToStarHeightConverterInverted : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Mirror of BooleanToStarHeightConverter: true gives Auto, while false or a non-bool
            // value gives 1*.
            if (value is not bool isStarHeight) return new GridLength(1, GridUnitType.Star);
            return isStarHeight ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class IDsToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both ids must arrive as strings. Other types become null and yield false, so two
            // nulls never count as equal.
            var id1 = values[0] as string;
            var id2 = values[1] as string;

            if (id1 is null || id2 is null)
                return false;

            // Compares the strings ordinally and is case-sensitive.
            return id1 == id2;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ValidationErrorConverter : IMultiValueConverter
    {
        /// <summary>
        /// Shared instance that can be used from code or markup. Sharing is possible because the
        /// converter holds no state.
        /// </summary>
        public static readonly ValidationErrorConverter Instance = new ValidationErrorConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var includeCheck = false;
            object obj = null;

            // A null or short values array yields true.
            if (values is null) return true;

            if (values.Length < 2)
                return true;

            obj = values[0];

            // A first value that is not a bool counts as false.
            if (obj is bool)
                includeCheck = (bool)obj;

            var b = !string.IsNullOrWhiteSpace(values[1] as string);

            // Gives true only when the flag is not set and the second value is a non-blank string.
            // For example, {false, "Required"} gives true and {true, "Required"} gives false.
            return !includeCheck && b;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
