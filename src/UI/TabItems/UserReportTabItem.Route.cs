using System;
using System.Windows;

using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Event handler for Route Output change: the route report (option 3) is rebuilt when the
        /// route has output, else the report is hidden behind the message asking for a new run; as
        /// the network and network site output handlers do.
        /// </summary>
        private void Route_RouteOutput_Changed(object sender, EventArgs e)
        {
            SI.Data.Route route = sender as SI.Data.Route;

            switch (UserReportOption)
            {
                case 3:
                    if (route != null)
                        if (route.RouteOutput != null)
                        {
                            DocumentViewer.Visibility = Visibility.Visible;
                            ProcessMessage.Visibility = Visibility.Collapsed;
                            CreateReport();
                        }
                        else
                        {
                            DocumentViewer.Visibility = Visibility.Collapsed;

                            ProcessMessage.Visibility = Visibility.Visible;
                            ProcessMessage.Style = TryFindResource("styleTextBlockMessageRoute") as Style;
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Route") as String;
                        }

                    break;
            }
        }
    }
}
