using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{

  /// <summary>
  /// Gives the kind of item a tab shows, with the movement class short name appended for report
  /// tabs.
  /// </summary>
  public class TabItemBaseToItemTypeConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Initialize the string variable
      string option = "";

      // Get the standard report tab item
      AlroVex.SI.UI.TabItems.StandardReportTabItem standardReportTabItem = value as AlroVex.SI.UI.TabItems.StandardReportTabItem;

      // Check the type of report and set the string variable accordingly
      if (standardReportTabItem != null)
      {
        int standardReportOption = standardReportTabItem.StandardReportOption;

        switch (standardReportOption)
        {
          case 1:
            option = "Site";
            break;

          case 2:
            option = "Network";
            break;

          case 3:
            option = "Route";
            break;

          case 4:
            option = "Network Route";
            break;

          case 5:
            option = "Network Site";
            break;

          // 6, 8 and unknown options give "-", matching the name converter so the two columns stay
          // aligned.
          case 6:
          case 8:
            option = "-";
            break;

          case 7:
          case 9:
            option = "Network";
            break;

          default:
            option = "-";
            break;
        }

        // Append the movement class to the string variable if the standard report has MC Output
        if (standardReportTabItem.HasMCOutput)
          option += " - " + Application.Current.TryFindResource(string.Format("mc_shortname_{0}", standardReportTabItem.MovementClass));

        return option;
      }

      // Get the user report tab item
      AlroVex.SI.UI.TabItems.UserReportTabItem userReportTabItem = value as AlroVex.SI.UI.TabItems.UserReportTabItem;

      // Check the type of report and set the string variable accordingly
      if (userReportTabItem != null)
      {
        int reportOption = userReportTabItem.UserReportOption;

        switch (reportOption)
        {
          case 1:
            option = "Site";
            break;

          case 2:
            option = "Network";
            break;

          case 3:
            option = "Route";
            break;

          case 4:
            option = "Network Route";
            break;

          case 5:
            option = "Network Site";
            break;

          case 6:
            // User option 6 is labelled "Route Site", while the name converter reads NetworkSites
            // for it.
            option = "Route Site";
            break;

          default:
            option = "-";
            break;
        }

        // Append the movement class name
        option += " - " + Application.Current.TryFindResource(string.Format("mc_shortname_{0}", userReportTabItem.MovementClass));

        return option;
      }

      // Check the type of the value and set the string variable accordingly
      switch (value)
      {
        case SiteBasedTabItem _:
          option = "Site";
          break;

        // All three network site output tab kinds share one label.
        case NetworkSiteOutputBasedTabItem _:
        case NetworkSite_SiteOutputBasedTabItem _:
        case TwoNetworkSiteOutputBasedTabItem _:
          option = "Network Site";
          break;

        case NetworkBasedTabItem _:
          option = "Network";
          break;

        case RouteBasedTabItem _:
          option = "Route";
          break;

        case ProjectBasedTabItem _:
          option = "Project";
          break;

        // Two-item tabs get the same label as their single-item form.
        case TwoSiteBasedTabItem _:
          option = "Site";
          break;

        case TwoNetworkBasedTabItem _:
          option = "Network";
          break;

        case TwoRouteBasedTabItem _:
          option = "Route";
          break;

        default:
          option = "-";
          break;
      }

      // Return the string variable
      return option;
    }


    /// <summary>
    /// One-way converter; binding back is not supported.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
