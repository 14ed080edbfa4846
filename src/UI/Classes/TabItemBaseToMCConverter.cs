/*
 * WPF one-way converter that shows a report tab's movement class as a display name, read from
 * application resources under the key "mc_name_" plus the tab's MovementClass. Values that are not
 * standard or user report tabs show "-".
 */
using AlroVex.SI.UI.TabItems;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{

  public class TabItemBaseToMCConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Get the standard report tab item
      StandardReportTabItem standardReportTabItem = value as StandardReportTabItem;

      // For MovementClass 3 the key is "mc_name_3"; if no such resource exists, TryFindResource
      // returns null, so the binding receives null rather than the dash.
      if (standardReportTabItem != null)
        return System.Windows.Application.Current.TryFindResource(string.Format("mc_name_{0}", standardReportTabItem.MovementClass));

      // Get the user report tab item
      UserReportTabItem userReportTabItem = value as UserReportTabItem;

      if (userReportTabItem != null)
        return System.Windows.Application.Current.TryFindResource(string.Format("mc_name_{0}", userReportTabItem.MovementClass));

      // Return a dash
      return "-";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
