namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    using System.Windows;
    using Classes;
    using Controls;

    /// <summary>
    /// Flow document displaying traffic state data
    /// </summary>
    /// <remarks>
    /// Includes sections for network diagram and data table
    /// </remarks>
    public partial class AssignMovementDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
    #region Private fields

        private Style _styleBlockRowHeader;
        private NetworkDisplay display;
        // The container holding the diagram in the page, taken out when the diagram is rebuilt.
        private System.Windows.Documents.BlockUIContainer insertedDisplayContainer;

    #endregion

        #region Dependency properties

        #endregion

        #region Private fields

        private bool isMovementDisplay = false;

        // The text each movement's arrow of the display shows.
        private System.Func<AlroVex.SI.Data.Output_movement_vehicle_od, string> query;

        #endregion

    #region Constructor

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public AssignMovementDisplayFlowDoc()
        {
            InitializeComponent();
        }

    #endregion
    #region Overrides

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Release the current diagram before the base class applies the new scheme, so a
            // display built for the old scheme is not kept and is rebuilt on the next content
            // creation.
            DisposeNetworkDisplay();

            base.AssignSchemePropertyChanged(e);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first so the new template is in place before the content,
            // including the diagram, is rebuilt from it.
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

    #endregion

        private void PageWidth_Changed(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Creates the content of the document
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The diagram is prepared before the base builds the document content.
            CreateOrRefreshDisplay();

            base.CreateDocumentContent();
        }

        /// <summary>
        /// Disposes the network display instance
        /// </summary>
        private void DisposeNetworkDisplay()
        {
            // Any exception thrown while disposing the display is swallowed, so closing the report
            // or changing scheme never fails on this step.
            try
            {
                display?.Dispose();
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally so a failed dispose still leaves no reference to the old
                // display, and a repeated call does nothing.
                display = null;
            }
        }

        /// <summary>
        /// The diagnostic notes may stand in the column at the right of the diagram, beside the
        /// legend, unless a user report template hides the legend.
        /// </summary>
        private bool AllowDiagnosticColumnToBeShownAtTheRight()
        {
            return UserRepTemplateReportFragment == null || UserRepTemplateReportFragment.LegendVisible != false;
        }

        /// <summary>
        /// The movement class notes above the diagram show unless a user report template hides
        /// the summary.
        /// </summary>
        private void EnableSummaryTables()
        {
            bool summaryVisible = UserRepTemplateReportFragment == null || UserRepTemplateReportFragment.SummaryVisible != false;
            sectionMCInfo.IsVisible = summaryVisible;
            sectionNAMCInfo.IsVisible = summaryVisible;
        }

        /// <summary>
        /// The footnotes of the diagram, one row each; cleared first so that a refresh rebuilds them.
        /// </summary>
        private void populateFootnotes()
        {
            tablerowgroupFootNote.Rows.Clear();

            foreach (var fn in display.fnDict)
            {
                var row = new System.Windows.Documents.TableRow();
                row.Cells.Add(createFootNoteNumCell(fn.Key));
                var paragraph = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(fn.Value));
                paragraph.TextAlignment = TextAlignment.Left;
                paragraph.Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as System.Windows.Media.Brush;
                row.Cells.Add(new System.Windows.Documents.TableCell(paragraph));
                tablerowgroupFootNote.Rows.Add(row);
            }
        }

        public override void Dispose()
        {
            // The diagram is released after the base dispose, and this also runs when no display
            // was ever created.
            base.Dispose();
            DisposeNetworkDisplay();
        }
    }
}
