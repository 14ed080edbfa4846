/*
 * Builds a WPF table for one leg (or site volume leg) by rebuilding this Grid's rows, columns and
 * bordered cells from data supplied by subclasses. Setting most of the dependency properties calls
 * DataChanged, which runs Refresh to clear and rebuild everything. Subclasses supply the row and
 * column items, the source object for each cell and totals cell, and either cell text or a binding
 * path; the base class lays them out as a header row, an optional totals row and data rows, with
 * row headers in column 0. Text cells join one shared BindingGroup so UpdateBindings can re-read
 * their one-time bindings later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Extension;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public abstract class LegDisplayGridBase : Grid
    {
        /// <summary>
        /// Shared by every header, totals and value TextBlock so all cells size alike.
        /// </summary>
        protected const double TEXTBLOCK_PADDING = 2d;
        protected const double TEXTBLOCK_FONTSIZE = 24d;

        #region DependencyProperties

        public static DependencyProperty LegProperty =
            DependencyProperty.Register("Leg", typeof(AlroVex.SI.Data.Leg), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        public static DependencyProperty SiteVolumeLegProperty =
            DependencyProperty.Register("SiteVolumeLeg", typeof(AlroVex.SI.Data.SiteVolumeLeg), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        public static DependencyProperty NetworkSiteProperty =
            DependencyProperty.Register("NetworkSite", typeof(AlroVex.SI.Data.NetworkSite), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        public static DependencyProperty AssignSchemeProperty =
            DependencyProperty.Register("AssignScheme", typeof(AlroVex.SI.Data.AssignScheme), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        public static DependencyProperty ValueTemplateProperty =
            DependencyProperty.Register("ValueTemplate", typeof(DataTemplate), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        public static DependencyProperty ValueTemplateSelectorProperty =
            DependencyProperty.Register("ValueTemplateSelector", typeof(DataTemplateSelector), typeof(LegDisplayGridBase), new PropertyMetadata((s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        /// <summary>
        /// The default format is used only by cells filled through a binding path, and shows
        /// numbers without decimals, e.g. 12.6 becomes "13".
        /// </summary>
        public static DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(String), typeof(LegDisplayGridBase), new PropertyMetadata("{0:0}", (s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        /// <summary>
        /// This and ColHeaderPath have no change callback, so a new path takes effect only at the
        /// next Refresh.
        /// </summary>
        public static DependencyProperty RowHeaderPathProperty =
            DependencyProperty.Register("RowHeaderPath", typeof(String), typeof(LegDisplayGridBase));

        public static DependencyProperty ColHeaderPathProperty =
            DependencyProperty.Register("ColHeaderPath", typeof(String), typeof(LegDisplayGridBase));

        /// <summary>
        /// No change callback is needed: the totals row header binds to this property live, so its
        /// text follows it without a rebuild.
        /// </summary>
        public static DependencyProperty TotalsHeaderProperty =
            DependencyProperty.Register("TotalsHeader", typeof(String), typeof(LegDisplayGridBase), new PropertyMetadata("Tot"));

        public static DependencyProperty ShowTotalsProperty =
            DependencyProperty.Register("ShowTotals", typeof(Boolean), typeof(LegDisplayGridBase), new PropertyMetadata(true, (s, e) => ((LegDisplayGridBase)s).DataChanged(e)));

        #endregion

        #region Properties

        public AlroVex.SI.Data.Leg Leg
        {
            get { return (AlroVex.SI.Data.Leg)GetValue(LegProperty); }
            set { SetValue(LegProperty, value); }
        }

        public AlroVex.SI.Data.SiteVolumeLeg SiteVolumeLeg
        {
            get { return (AlroVex.SI.Data.SiteVolumeLeg)GetValue(SiteVolumeLegProperty); }
            set { SetValue(SiteVolumeLegProperty, value); }
        }

        public AlroVex.SI.Data.NetworkSite NetworkSite
        {
            get { return (AlroVex.SI.Data.NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }

        public AlroVex.SI.Data.AssignScheme AssignScheme
        {
            get { return (AlroVex.SI.Data.AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        public DataTemplate ValueTemplate
        {
            get { return (DataTemplate)GetValue(ValueTemplateProperty); }
            set { SetValue(ValueTemplateProperty, value); }
        }

        public DataTemplateSelector ValueTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ValueTemplateSelectorProperty); }
            set { SetValue(ValueTemplateSelectorProperty, value); }
        }

        public String FormatString
        {
            get { return (String)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public String RowHeaderPath
        {
            get { return (String)GetValue(RowHeaderPathProperty); }
            set { SetValue(RowHeaderPathProperty, value); }
        }

        public String ColHeaderPath
        {
            get { return (String)GetValue(ColHeaderPathProperty); }
            set { SetValue(ColHeaderPathProperty, value); }
        }

        public String TotalsHeader
        {
            get { return (String)GetValue(TotalsHeaderProperty); }
            set { SetValue(TotalsHeaderProperty, value); }
        }

        public Boolean ShowTotals
        {
            get { return (Boolean)GetValue(ShowTotalsProperty); }
            set { SetValue(ShowTotalsProperty, value); }
        }
        #endregion

        /// <summary>
        /// Named so that cell bindings created with BindingGroupName "valueCellBindingGroup" join
        /// it; UpdateBindings walks its expressions.
        /// </summary>
        private BindingGroup bindingGroup;

        public LegDisplayGridBase()
        {
            this.bindingGroup = new System.Windows.Data.BindingGroup() { Name = "valueCellBindingGroup" };

            this.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.HorizontalAlignment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// Subclasses may override to react to a specific property; the base ignores e and rebuilds
        /// the whole table.
        /// </summary>
        protected virtual void DataChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        protected abstract ICollection GetRowDataItems();
        protected abstract ICollection GetColDataItems();

        protected abstract Object GetTotalsDataSource(Object colDataItem);
        protected abstract Object GetCellDataSource(Object rowDataItem, Object colDataItem);

        protected abstract String GetTotalsData(Object dataSource, Object colDataItem);
        protected abstract String GetCellData(Object dataSource, Object rowDataItem, Object colDataItem);

        /// <summary>
        /// Angle in degrees applied to the whole grid; every text element is counter-rotated by the
        /// same angle so it stays upright.
        /// </summary>
        protected virtual int GetRotation() { return 0; }

        /// <summary>
        /// Used only by the binding branch of Refresh; the default null path binds the TextBlock to
        /// the data source object itself.
        /// </summary>
        protected virtual string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            return null;
        }

        private void Refresh()
        {
            // With neither leg set, the method returns before clearing, so any previously built
            // table stays on screen.
            if (Leg == null && SiteVolumeLeg == null)
                return;

            base.Children.Clear();
            base.RowDefinitions.Clear();
            base.ColumnDefinitions.Clear();

            // Copies the items into an ArrayList only when the subclass did not already return
            // one, so both lists can be indexed by position.
            ICollection rowData = GetRowDataItems();
            ArrayList rowDataList = rowData as ArrayList;
            if (rowDataList == null)
                rowDataList = new ArrayList(rowData);

            ICollection colData = GetColDataItems();
            ArrayList colDataList = colData as ArrayList;
            if (colDataList == null)
                colDataList = new ArrayList(colData);


            // An empty row or column list leaves the grid cleared but with no rotation or cells.
            if (colDataList.Count != 0 && rowDataList.Count != 0)
            {
                int rotation = GetRotation();
                this.LayoutTransform = new RotateTransform(rotation);

                //N.B. iRowOffset and iColumnOffset shift row and column numbers to allow for heading cells.
                int iRowOffset = ShowTotals ? 2 : 1;
                int iColumnOffset = 1;

                // One row definition is added here and one on each pass of the header loop below.
                base.RowDefinitions.Add(new RowDefinition());

                // Create and populate row headers:
                for (int row = 0; row < rowDataList.Count + iRowOffset; row++)
                {
                    base.RowDefinitions.Add(new RowDefinition());

                    // Grid row 0 is the column header row, so it gets no row header.
                    if (row == 0)
                        continue;

                    TextBlock rowHeaderBlock = new TextBlock
                    {
                        FontSize = TEXTBLOCK_FONTSIZE,
                        Foreground = Brushes.MediumBlue,
                        Padding = new Thickness(TEXTBLOCK_PADDING),
                        LayoutTransform = new RotateTransform(-rotation)
                    };

                    // With ShowTotals on, iRowOffset is 2 and grid row 1 is the totals row, headed
                    // by TotalsHeader. With it off, iRowOffset - 1 is 0, which was already
                    // skipped, so no totals header appears.
                    if (row == iRowOffset - 1)
                    {
                        rowHeaderBlock.SetBinding(TextBlock.TextProperty, new Binding("TotalsHeader") { Source = this });
                    }
                    else
                    {
                        // Maps a grid row back to its data item; e.g. with totals shown, grid row
                        // 2 shows item 0.
                        Object rowDataItem = rowDataList[row - iRowOffset];

                        // Enum items are shown by their friendly name; other items are bound
                        // through RowHeaderPath.
                        if (rowDataItem is Enum)
                            rowHeaderBlock.Text = ((Enum)rowDataItem).GetFriendlyName();
                        else
                            rowHeaderBlock.SetBinding(TextBlock.TextProperty, new Binding(RowHeaderPath) { Source = rowDataItem });
                    }

                    Border rowHeaderBorder = new Border();

                    rowHeaderBorder.Child = rowHeaderBlock;
                    // Only the last row header gets a bottom edge; e.g. three items with totals
                    // fill grid rows 2 to 4, and 4 equals 3 + (2 - 1).
                    rowHeaderBorder.BorderThickness = new Thickness(2, 2, 0, row == rowDataList.Count + (iRowOffset - 1) ? 2 : 0);
                    rowHeaderBorder.BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush");
                    rowHeaderBorder.Padding = new Thickness(3);
                    rowHeaderBorder.Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush");

                    Grid.SetRow(rowHeaderBorder, row);

                    // For this user option with a -90 degree rotation, row headers move to the
                    // column after the last data column, and their left and right border widths
                    // swap to match. The extra column definitions added here, together with those
                    // from the column loop, give the grid enough columns to reach that index.
                    if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && rotation == -90)
                    {
                        base.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                        Thickness thickness = rowHeaderBorder.BorderThickness;
                        rowHeaderBorder.BorderThickness = new Thickness(thickness.Right, thickness.Top, thickness.Left, thickness.Bottom);

                        Grid.SetColumn(rowHeaderBorder, colDataList.Count + iColumnOffset);
                    }

                    base.Children.Add(rowHeaderBorder);
                }


                // Create and populate column headers:
                for (int col = 0; col < colDataList.Count + iColumnOffset; col++)
                {
                    // Column 0 holds the row headers and has no column header; column c shows
                    // column item c - 1.
                    base.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    if (col > 0)
                    {
                        TextBlock colHeaderBlock = new TextBlock()
                        {
                            FontSize = TEXTBLOCK_FONTSIZE,
                            Foreground = Brushes.MediumBlue,
                            Padding = new Thickness(TEXTBLOCK_PADDING),
                            LayoutTransform = new RotateTransform(-rotation)
                        };

                        colHeaderBlock.SetBinding(TextBlock.TextProperty, new Binding(ColHeaderPath) { Source = colDataList[col - iColumnOffset] });

                        Border colHeaderBorder = new Border
                        {
                            Child = colHeaderBlock,
                            BorderThickness = new Thickness(2, 2, col == colDataList.Count ? 2 : 0, 0),
                            BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                            Padding = new Thickness(3),
                            Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush")
                        };

                        Grid.SetColumn(colHeaderBorder, col);

                        base.Children.Add(colHeaderBorder);
                    }
                }


                // Row -1 stands for the totals row and is visited only when ShowTotals is on; it
                // lands in grid row 1 because iRowOffset is then 2.
                for (int row = ShowTotals ? -1 : 0; row < rowDataList.Count; row++)
                {
                    object rowDataItem = null;
                    if (row > -1)
                        rowDataItem = rowDataList[row];

                    for (int col = 0; col < colDataList.Count; col++)
                    {
                        Object colDataItem = colDataList[col];

                        FrameworkElement tbCellValue = null;

                        if (row == -1)
                        {
                            //Output column totals
                            TextBlock totalBlock = new TextBlock()
                            {
                                FontSize = TEXTBLOCK_FONTSIZE,
                                Padding = new Thickness(TEXTBLOCK_PADDING),
                                HorizontalAlignment = HorizontalAlignment.Right
                            };

                            // A null totals source leaves the totals text unset.
                            Object totalsDataSource = GetTotalsDataSource(colDataItem);

                            if (totalsDataSource != null)
                                totalBlock.Text = this.GetTotalsData(totalsDataSource, colDataItem);

                            tbCellValue = totalBlock;
                        }
                        else
                        {
                            // A null data source leaves tbCellValue null, so the cell becomes an
                            // empty bordered box.
                            Object dataSource = GetCellDataSource(rowDataItem, colDataItem);

                            if (dataSource != null)
                            {
                                // These two subclasses always get plain text from GetCellData,
                                // ahead of any template set on them.
                                if (this is ApproachExitDisplayGrid || this is CirculatingFlowsGrid)
                                {
                                    tbCellValue = new TextBlock()
                                    {
                                        FontSize = TEXTBLOCK_FONTSIZE,
                                        Padding = new Thickness(TEXTBLOCK_PADDING),
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        BindingGroup = this.bindingGroup,
                                        Text = this.GetCellData(dataSource, rowDataItem, colDataItem)
                                    };
                                }
                                else if (ValueTemplate != null || ValueTemplateSelector != null)
                                {
                                    ContentPresenter cp = new ContentPresenter();
                                    cp.Content = dataSource;
                                    // A template selector takes precedence over a fixed
                                    // ValueTemplate when both are set.
                                    if (ValueTemplateSelector != null)
                                        cp.ContentTemplate = ValueTemplateSelector.SelectTemplate(dataSource, cp);
                                    else
                                        cp.ContentTemplate = ValueTemplate;
                                    // Tab order runs across each row, e.g. row 2, column 3 gives 3
                                    // + 1 + 20 = 24; with up to nine columns each row's indices
                                    // stay below the next row's.
                                    KeyboardNavigation.SetTabIndex(cp, col+1+10*row);
                                    tbCellValue = cp;
                                }
                                else if (dataSource is CellDataItemSource)
                                {
                                    tbCellValue = new TextBlock()
                                    {
                                        FontSize = TEXTBLOCK_FONTSIZE,
                                        Padding = new Thickness(TEXTBLOCK_PADDING),
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        BindingGroup = this.bindingGroup,
                                        Text = this.GetCellData(dataSource, rowDataItem, colDataItem)
                                    };
                                }
                                else
                                {
                                    // Remaining sources are bound through GetCellDataPath. The
                                    // binding is OneTime, so later source changes show only after
                                    // UpdateBindings; its BindingGroupName matches the shared
                                    // group so it is collected there.
                                    tbCellValue = new TextBlock()
                                    {
                                        FontSize = TEXTBLOCK_FONTSIZE,
                                        Padding = new Thickness(TEXTBLOCK_PADDING),
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        BindingGroup = this.bindingGroup
                                    };

                                    ((TextBlock)tbCellValue).SetBinding(TextBlock.TextProperty, new Binding(GetCellDataPath(rowDataItem, colDataItem)) { Source = dataSource, StringFormat = FormatString, BindingGroupName = "valueCellBindingGroup", Mode = BindingMode.OneTime });
                                }
                            }
                        }

                        if (tbCellValue != null)
                        {
                            tbCellValue.LayoutTransform = new RotateTransform(-rotation);
                        }

                        Border border = new Border()
                        {
                            Child = tbCellValue,
                            BorderThickness = new Thickness(2, 2, col == colDataList.Count-1 ? 2 : 0, row == rowDataList.Count-1 ? 2 : 0),
                            BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                            Padding = new Thickness(3),
                        };


                        // A TextBlock whose Text holds null, for instance when GetCellData or
                        // GetTotalsData returned null, gets the disabled-cell background.
                        if (tbCellValue is TextBlock && ((TextBlock)tbCellValue).Text == null)
                        {
                            border.Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogDataCellDisabledBackgroundColourBrush");
                        }

                        // Offsets move data past the header row, the optional totals row and the
                        // row header column; e.g. data row 0, column 0 with totals lands at grid
                        // row 2, column 1.
                        border.SetValue(Grid.RowProperty, row + iRowOffset);
                        border.SetValue(Grid.ColumnProperty, col + iColumnOffset);

                        base.Children.Add(border);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes current source values into every binding in the shared group; needed because
        /// value cells bind OneTime and otherwise keep the value read at Refresh.
        /// </summary>
        public void UpdateBindings()
        {
            foreach (BindingExpressionBase bindingExpression in this.bindingGroup.BindingExpressions)
            {
                bindingExpression.UpdateTarget();
            }
        }

        /// <summary>
        /// Chooses the output set from the assign scheme for the network site when both are set,
        /// else from the network site, else from the leg's site's most recent output set; the last
        /// case needs Leg to be non-null.
        /// </summary>
        protected AlroVex.SI.Data.Output_leg GetOutputLeg()
        {
            Outputset outputset;

            if (AssignScheme != null && NetworkSite != null)
                outputset = AssignScheme.GetNetworkSiteOutputset(NetworkSite);           
            else if (NetworkSite != null)
                outputset = NetworkSite.SiteOutputset;
            else
                outputset = Leg.Site.Outputset_Mostrecent;

            // Returns null when no output set exists or no output leg matches Leg; SingleOrDefault
            // throws if more than one output leg refers to the same Leg.
            if (outputset == null)
                return null;
            else
                return outputset.Output_legs.SingleOrDefault(ol => ol.Leg == Leg);
        }

        /// <summary>
        /// True when volumes should be shown as proportions of a total. If display is set to follow
        /// the entry method and a Leg is present, the leg's site entry method decides; otherwise,
        /// including when Leg is null, the global display method decides.
        /// </summary>
        protected Boolean DisplayTotalAndPercent
        {
            get
            {
                switch (UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod)
                {
                    case true when Leg != null: return Leg.Site.Volume_data_method == enumSIVolumeDataMethods.ProportionOfTotal;
                    default: return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.ProportionOfTotal;
                }
            }
        }
    }
}
