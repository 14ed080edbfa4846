/*
 * Switches the tab between a document viewer and a message text block when the user report's
 * source is a route and option 3 is chosen. The message shows while the route has no output;
 * otherwise the viewer shows and the report is built. A second method answers whether a standard
 * report category numbered 0 to 6 is selected.
 */
namespace AlroVex.SI.UI.TabItems
{
    #region Namespaces

    using System.Linq;
    using System.Windows;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;

    #endregion

    /// <summary>Implements the user report tab item</summary>
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        /// <summary>Shows the route report, or a message when the route has no output yet</summary>
        protected override void OnActivate()
        {
            // Only a Route source is handled; any other source leaves visibility and content as
            // they were.
            switch (this.Project.UserReport.ItemSource)
            {
                case SI.Data.Route sender:
                    switch (this.UserReportOption)
                    {
                        // Option values other than 3 fall through without changing the view.
                        case 3:
                            // With no route output there is nothing to report on, so the viewer is
                            // hidden and a styled message takes its place.
                            if (sender.RouteOutput == null)
                            {
                                this.DocumentViewer.Visibility = Visibility.Collapsed;
                                this.ProcessMessage.Visibility = Visibility.Visible;
                                // TryFindResource gives null for a missing key, and the as casts
                                // give null rather than throwing for a resource of the wrong type.
                                this.ProcessMessage.Style = this.TryFindResource("styleTextBlockMessageRoute") as Style;
                                this.ProcessMessage.Text = this.TryFindResource("stringSiteInputDataChangesMessage_Route") as string;
                                break;
                            }
                            this.DocumentViewer.Visibility = Visibility.Visible;
                            this.ProcessMessage.Visibility = Visibility.Collapsed;
                            this.CreateReport();
                            break;
                    }
                    break;
            }
        }

        /// <summary>Determine if the standard report is to be included in the document, based on if it is selected</summary>
        private bool ReportOptions(int fragmentCategoryID)
        {
            switch (fragmentCategoryID)
            {
                case 0:
                    // FirstOrDefault gives false when no setting has this ID, so a missing entry
                    // counts as unselected; with duplicate IDs the first match wins.
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 1:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 2:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 3:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 4:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 5:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                case 6:
                    return this.Project.UserReport.StandardReportSettings.Where(mc => mc.ReportID == fragmentCategoryID).Select(mc => mc.IsSelected).FirstOrDefault();
                // IDs outside 0 to 6, negatives included, are never looked up and count as
                // unselected.
                default:
                    return false;
            }
        }
    }
}
