/*
 * Builds a WPF flow-document report with three tables: the network's own settings, the settings of
 * the sites that belong to the network, and the settings of the project's other sites grouped by
 * folder. When the Network property changes, the handler moves the ChangesSubmitted subscription
 * from the old network to the new one and rebuilds the report, and each later submission rebuilds
 * it again. PopulateReport clears and refills the first two tables, then hands off to
 * refreshOtherSitesTable. The Hide control also drives that method, which either removes the third
 * table from the document or puts it back and refills it. The create*Cell helpers wrap a styled
 * paragraph in a TableCell, and every table row is built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class SiteSettingsSummaryTabItem : UI.Controls.NetworkBasedTabItem, IComponentConnector
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public SiteSettingsSummaryTabItem() : base()
        {
            // InitializeComponent has to run first, because report and the other named XAML
            // elements used below are created by it.
            InitializeComponent();

            // Override the width of the input report: By default it's limited to 8 inches wide for printing, but we want it to fill the whole display,
            // so set ColumnWidth to infinity (unlimited)...
            report.ColumnWidth = double.PositiveInfinity;

            // Handle click into document to force activate focus 
            report.MouseDown += Document_MouseButtonDown;
        }

        #endregion

        #region Overrides of NetworkBasedTabItem

        /// <summary>
        /// Handles a change to the <see cref="NetworkBasedTabItem.Network"/> proeprty.
        /// </summary>
        /// <param name="args">Event arguments, including old and new network.</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Moving the subscription means only the current network can trigger a rebuild, and a
            // replaced network keeps no reference to this tab through the handler.
            base.NetworkPropertyChanged(args);

            // If old value was NOT null, and object IS a Network object...
            if (args.OldValue != null && args.OldValue is SI.Data.Network oldNetwork)
            {
                // Unsubscribe from the changesSubmitted event
                oldNetwork.ChangesSubmitted -= Network_ChangesSubmitted;
            }

            // If new value is NOT null...
            if (args.NewValue != null)
            {
                // Subscribe to the changesSubmitted event
                Network.ChangesSubmitted += Network_ChangesSubmitted;

                // Populate the report
                PopulateReport();
            }
        }

        /// <summary>
        /// A submission rebuilds the whole report, which also refreshes the footer timestamp and
        /// clears the Hide check.
        /// </summary>
        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            // This method is called when changes are submitted; update the report...
            PopulateReport();
        }

        /// <summary>
        /// Updates the TextBlock which contains the current license category
        /// </summary>
        public override void updateLicenceCategoryTitle()
        {
            // FindName returns null if no element has that name, and the "as" cast also yields
            // null if the element is not a TextBlock. In either case AddLicenceCategoryTitle
            // receives null.
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }

        /// <summary>
        /// Detaches the MouseDown handler added in the constructor, so the report no longer holds a
        /// reference back to this tab item.
        /// </summary>
        public override void Dispose()
        {
            // Call base class method
            base.Dispose();

            // Unsubscribe handler to enable garbage collection
            report.MouseDown -= Document_MouseButtonDown;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler to activate focus on mouse click.
        /// </summary>
        private void Document_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            /* This is required because Flowdocument captures the mouse button-down event...
             * It uses for preview right button and the left button to select text, beginning left button-down.
             * This event is handled before the events on base class...
             * As this event handled even for buttons on base class, the Click event does not fire!
             */

            FocusOnContent();
        }

        /// <summary>
        /// Each toggle of Hide either removes the other-sites table or reinserts it and rebuilds
        /// its rows. It is not refilled on the hide path.
        /// </summary>
        private void Hide_Click(object sender, RoutedEventArgs e)
        {
            refreshOtherSitesTable();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Populates the report.
        /// </summary>
        private void PopulateReport()
        {
            // Clearing Hide first means the refreshOtherSitesTable call at the end always shows
            // and refills the other-sites table after a rebuild.
            Hide.IsChecked = false;
            updateLicenceCategoryTitle();
            AddTitleAndType(paragTitleType);

            {
                // The time is read once so the date part and the time part of the footer come from
                // the same instant. The footer resource is used as a format string, with "long
                // date long time" substituted into its placeholder.
                DateTime now = DateTime.Now;
                (FindName("runTimestamp") as Run).Text =
                    string.Format(TryFindResource("reportFooterCreated") as string, now.ToLongDateString() + " " + now.ToLongTimeString());
            }

            // network settings table
            {
                var rg = tableNetworkSettingsRowGroup;

                // Both row groups are emptied before refilling, so repeated rebuilds replace rows
                // instead of appending to them.
                if (rg.Rows.Any())
                    rg.Rows.Clear();

                if (tableNetworkSiteSettingsRowGroup.Rows.Any())
                    tableNetworkSiteSettingsRowGroup.Rows.Clear();

                // The network table always has exactly one data row of six columns, filled with
                // "-" placeholders when no network is set.
                var row = new TableRow();
                rg.Rows.Add(row);

                // no data
                if (Network == null)
                {
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                }
                // data exist...
                else
                {
                    row.Cells.Add(createValueCell(Network.Name));
                    row.Cells.Add(createValueCell(Network.Model.DisplayName));
                    // Only user models show a base model name, found by a resource key built from
                    // the id; for example, Base_model_id 3 gives "base_model_name_3". Other models
                    // show the not-applicable text.
                    row.Cells.Add(createValueCell(Network.Model.Usermodel ? AlroVex.SI.Resources.SIResourceManager.GetStringResource($"base_model_name_{Network.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string));
                    row.Cells.Add(createValueCell(Network.DriveOnLeft ? "Left" : "Right"));
                    // Units is compared with the integer value of Metric, and any other value is
                    // shown as "US".
                    row.Cells.Add(createValueCell(Network.Units == (int)SI.Data.enumUnits.Metric ? "Metric" : "US"));
                    row.Cells.Add(createValueCell(Network.CostUnit));
                }

                // Adjusts only the first and last cell of each row: left padding 0 on the first
                // cell's first block and right padding 5 on the last cell's last block.
                applyRowLeftRightPadding(rg);
            }

            // network site settings table
            {
                var rg = tableNetworkSiteSettingsRowGroup;
                // The table is looked up so its column count can be passed to the folder header,
                // letting the header span the full row.
                var table = FindName("tableNetworkSiteSettings") as Table;

                // no data
                if (!Network.Project.AllSites.Any() || !Network.NetworkSites.Any())
                {
                    var row = new TableRow();
                    rg.Rows.Add(row);
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                    row.Cells.Add(createValueCell("-"));
                }
                // data exist...
                else
                {
                    // headers
                    {
                        var row = new TableRow()
                        {
                            Background = TryFindResource("PaneTitleGradientBrush") as Brush
                        };
                        rg.Rows.Add(row);

                        // The header shows the folder of the first network site. All network sites
                        // are then listed under that one header, whatever their own folders are.
                        row.Cells.Add(createFolderHeaderCell(Network.NetworkSites.FirstOrDefault().Site.SiteFolder.Name, table.Columns.Count));
                    }

                    // Iterating AllSites rather than NetworkSites lists the rows in project order.
                    // Membership is tested by Site_id.
                    foreach (var s in Network.Project.AllSites)
                    {
                        // network sites only
                        if (!Network.NetworkSites.Any(ns => ns.Site_id == s.Site_id))
                            continue;

                        var row = new TableRow();
                        rg.Rows.Add(row);
                        row.Cells.Add(createValueCellName(s));
                        row.Cells.Add(createValueCell(s.ModelName));
                        row.Cells.Add(createValueCell(s.Model.Usermodel ? AlroVex.SI.Resources.SIResourceManager.GetStringResource($"base_model_name_{s.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string));
                        row.Cells.Add(createValueCell(s.Driveonleft ? "Left" : "Right"));
                        row.Cells.Add(createValueCell(s.Units == (int)SI.Data.enumUnits.Metric ? "Metric" : "US"));
                        // Hours per year come from the site's model setting when local volumes are
                        // selected. Otherwise they come from the selected volume bin of the
                        // selected scenario.
                        row.Cells.Add(createValueCell((s.AreLocalVolumesSelected ? s.ModelSetting.Hours_per_year : s.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear).ToString()));
                        row.Cells.Add(createValueCell(s.Costunit));
                        // The roundabout capacity method label is found by an application resource
                        // key; for example, Rou_capacity_model 2 gives
                        // "enumSIRoundaboutCapacityMethod_2". Sites that are not roundabouts show
                        // "-".
                        row.Cells.Add(createValueCell(s.IsRoundabout ? Application.Current.TryFindResource($"enumSIRoundaboutCapacityMethod_{s.ModelSetting.Rou_capacity_model}") as string : "-"));
                    }
                }
            }

            // Runs after Hide was reset above, so the other-sites table is present and rebuilt.
            refreshOtherSitesTable();
        }


        /// <summary>
        /// This method adds left (if applied always 0) and right padding spacing for each of the cells in the given row group.
        /// </summary>
        /// <param name="rowgroup"></param>
        private void applyRowLeftRightPadding(TableRowGroup rowgroup)
        {
            // Padding is a Thickness struct, so it is copied, changed and assigned back. Changing
            // a side on the property directly would not alter the block. In a one-cell row, the
            // same cell gets both adjustments.
            foreach (TableRow row in rowgroup.Rows)
            {
                if (row.Cells.Count > 0)
                {
                    // left padding....
                    var cell = row.Cells[0];
                    // if block is not empty...
                    if (cell.Blocks != null)
                    {
                        // if first block is not empty...
                        if (cell.Blocks.FirstBlock != null)
                        {
                            var block = cell.Blocks.FirstBlock;
                            var padding = block.Padding;
                            padding.Left = 0;
                            block.Padding = padding;
                        }
                    }

                    // right padding....
                    cell = row.Cells[row.Cells.Count - 1];// if block is not empty...
                    if (cell.Blocks != null)
                    {
                        // if last block is not empty...
                        if (cell.Blocks.LastBlock != null)
                        {
                            var block = cell.Blocks.LastBlock;
                            var padding = block.Padding;
                            padding.Right = 5;
                            block.Padding = padding;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a bold, left-aligned header paragraph in a one-column cell with 2 units of
        /// padding at top and bottom.
        /// </summary>
        private TableCell createTableHeaderCell(string text)
        {
            var par =
                new Paragraph(
                    new Run(text))
                {
                    Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphHeader"),
                    TextAlignment = TextAlignment.Left,
                    FontWeight = FontWeights.Bold
                };

            return new TableCell(par)
            {
                ColumnSpan = 1,
                Padding = new Thickness(0, 2, 0, 2)
            };
        }

        /// <summary>
        /// The name cell holds a 12×12 icon chosen by site type, a space, and the site name.
        /// </summary>
        private TableCell createValueCellName(SI.Data.Site site)
        {
            var img = new Image
            {
                Width = 12,
                Height = 12,
                Stretch = Stretch.Uniform,
                Source = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(site.Sitetype)
            };
            var imgUiContainer = new Controls.BitmappableInlineUIContainer(img)
            {
                PreferredCopyHeight = img.Height,
                PreferredCopySourceHeight = img.Height
            };

            // Signalised sites that are neither pedestrian crossings nor SPUI get a preferred copy
            // width of 7 instead of the icon's width of 12. The height stays at 12 in every case.
            if (site.IsSignals && !site.IsPedCrossing && !site.IsSPUI)
            {
                imgUiContainer.PreferredCopyWidth = 7;
                imgUiContainer.PreferredCopySourceWidth = 7;
            }
            else
            {
                imgUiContainer.PreferredCopyWidth = img.Width;
                imgUiContainer.PreferredCopySourceWidth = img.Width;
            }

            var par = new Paragraph();
            par.Inlines.Add(imgUiContainer);
            par.Inlines.Add(" ");

            // The text comes from a binding to the site's Name property, with the site as the
            // source, not from a string copied at build time.
            var parRun = new UI.Classes.BindableRun();
            parRun.SetBinding(UI.Classes.BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Name") { Source = site });
            par.Inlines.Add(parRun);

            par.Style = (Style)Application.Current.TryFindResource("styleBlockValue");
            par.TextAlignment = TextAlignment.Left;

            // Left padding 5 with 2 at top and bottom, the same as createValueCell, so name and
            // value columns line up.
            return new TableCell(par)
            {
                Padding = new Thickness(5, 2, 0, 2)
            };
        }

        /// <summary>
        /// Wraps plain text in a left-aligned paragraph styled with styleBlockValue. This is the
        /// cell used for every data value and every "-" placeholder.
        /// </summary>
        private TableCell createValueCell(string text)
        {
            var par =
                new Paragraph(
                    new Run(text))
                {
                    Style = (Style)Application.Current.TryFindResource("styleBlockValue"),
                    TextAlignment = TextAlignment.Left
                };

            return new TableCell(par)
            {
                Padding = new Thickness(5, 2, 0, 2)
            };
        }

        /// <summary>
        /// colSpan defaults to 1, but both callers pass the table's column count so the folder
        /// header fills the whole row.
        /// </summary>
        private TableCell createFolderHeaderCell(string text, int colSpan = 1)
        {
            var img = new Image
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.None,
                Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Folder Closed 19.svg")
            };
            var imgUiContainer = new Controls.BitmappableInlineUIContainer(img)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyHeight = img.Height,
                PreferredCopySourceHeight = img.Height
            };
            var par = new Paragraph();
            par.Inlines.Add(imgUiContainer);
            par.Inlines.Add(" ");
            // Centering the text on the baseline lines it up with the 19-pixel icon, which is also
            // centered.
            par.Inlines.Add(new Run(text) { BaselineAlignment = BaselineAlignment.Center });
            par.Foreground = Brushes.Black;
            par.TextAlignment = TextAlignment.Left;
            par.FontWeight = FontWeights.Bold;

            return new TableCell(par)
            {
                ColumnSpan = colSpan,
                Padding = new Thickness(5, 2, 0, 2)
            };
        }

        public void refreshOtherSitesTable()
        {
            // IsChecked is a nullable bool. Only true hides the table and returns early. False and
            // null both fall through, show the table and refill it.
            switch (Hide.IsChecked)
            {
                case true:
                    if (report.Blocks.Contains(tableOtherSiteSettings))
                        report.Blocks.Remove(tableOtherSiteSettings);
                    return;

                default:
                    if (!report.Blocks.Contains(tableOtherSiteSettings))
                        report.Blocks.InsertAfter(HideButtonParag, tableOtherSiteSettings);
                    break;
            }

            // All rows are removed each time the table is shown, so the rebuild below starts from
            // empty.
            if (tableOtherSiteSettingsRowGroup.Rows.Count() > 0)
                tableOtherSiteSettingsRowGroup.Rows.RemoveRange(0, tableOtherSiteSettingsRowGroup.Rows.Count());

            // no data
            if (!Network.Project.AllSites.Any())
            {
                var emptyrow = new TableRow();
                tableOtherSiteSettingsRowGroup.Rows.Add(emptyrow);
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
                emptyrow.Cells.Add(createValueCell("-"));
            }
            // data exist...
            else
            {
                // Selects sites whose object is not the Site of any network site (a reference
                // comparison, unlike the Site_id test used for the network table). The result is
                // grouped by folder, and each group gets a header row followed by one row per
                // site. If every site is in the network, the table is left with no rows and no
                // placeholder.
                var siteFolders = (from s in Network.Project.AllSites
                                   where !Network.NetworkSites.Any(ns => s == ns.Site) // not a network site
                                   select s).
                                   GroupBy(g => g.SiteFolder);

                foreach (var group in siteFolders)
                {
                    // headers
                    {
                        var row = new TableRow()
                        {
                            Background = TryFindResource("PaneTitleGradientBrush") as Brush
                        };
                        tableOtherSiteSettingsRowGroup.Rows.Add(row);
                        row.Cells.Add(createFolderHeaderCell(group.Key.Name, tableOtherSiteSettings.Columns.Count));
                    }

                    foreach (var site in group)
                    {
                        var row = new TableRow();
                        tableOtherSiteSettingsRowGroup.Rows.Add(row);
                        row.Cells.Add(createValueCellName(site));
                        row.Cells.Add(createValueCell(site.ModelName));
                        row.Cells.Add(createValueCell(site.Model.Usermodel ? AlroVex.SI.Resources.SIResourceManager.GetStringResource($"base_model_name_{site.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string));
                        row.Cells.Add(createValueCell(site.Driveonleft ? "Left" : "Right"));
                        row.Cells.Add(createValueCell(site.Units == (int)SI.Data.enumUnits.Metric ? "Metric" : "US"));
                        row.Cells.Add(createValueCell((site.AreLocalVolumesSelected ? site.ModelSetting.Hours_per_year : site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear).ToString()));
                        row.Cells.Add(createValueCell(site.Costunit));
                        row.Cells.Add(createValueCell(site.IsRoundabout ? Application.Current.TryFindResource($"enumSIRoundaboutCapacityMethod_{site.ModelSetting.Rou_capacity_model}") as string : "-"));
                    }
                }
            }
        }

        #endregion
    }
}
