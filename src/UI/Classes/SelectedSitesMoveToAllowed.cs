using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Checks if the selected sites can be moved to the selected/highlighted network.
/// </summary>
public class SelectedSitesMoveToAllowed : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // values[0] is the grid selection and values[1] the highlighted networks; any other shape
        // leaves the binding unchanged.
        if (values[0] is IList<object> selection && values[1] is IEnumerable<Network> selectedHighlightedNetworks)
        {
            var selectedSites = selection.OfType<Site>();

            // Lazily evaluated, so the query reruns on each Any/All below against the current
            // selection.
            var networksHavingSelectedSites = selectedHighlightedNetworks.Where(
                n => n.NetworkSites.Any(s => selectedSites.Contains(s.Site)));

            // No sites selected - disable the Move button
            if (!selectedSites.Any())
            {
                return false;
            }
            // Every selected network holding selected sites must consist of selected sites only; otherwise disable Move
            else if (!networksHavingSelectedSites.All(n => n.NetworkSites.All(s => selectedSites.Contains(s.Site))))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return Binding.DoNothing;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
