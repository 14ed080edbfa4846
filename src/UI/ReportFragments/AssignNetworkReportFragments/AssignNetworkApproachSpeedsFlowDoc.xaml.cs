/*
 * Builds a report document that shows one network diagram for a movement display and movement
 * class, with a caption naming the class and a table of footnotes taken from the diagram. Content
 * is rebuilt from scratch on three triggers: when the assign scheme is replaced, when that scheme
 * raises ChangesSubmitted, and when Refresh is called. Each rebuild first releases the previous
 * diagram's bindings and clears the section, so only one diagram is ever held in the display
 * field. Refresh does its rebuild through a worker thread that hands the work back to the UI
 * dispatcher.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Threading;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;
    
    /// <summary>
    /// Interaction logic for AssignNetworkApproachSpeedsFlowDoc.xaml
    /// </summary> 
    public partial class AssignNetworkApproachSpeedsFlowDoc : BaseNetworkFlowDocument
    {
        /// <summary>
        /// Serializes background rebuilds so overlapping Refresh calls run one after another.
        /// </summary>
        private object createDocumentContent_Lock;
        private NetworkDisplay display;

        public AssignNetworkApproachSpeedsFlowDoc()
        {
            createDocumentContent_Lock = new object();
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // Unsubscribing from the old scheme stops a replaced scheme from still triggering
            // rebuilds of this document.
            if (args.OldValue is AssignScheme oldAssignScheme)
                oldAssignScheme.ChangesSubmitted -= new EventHandler(Scheme_ChangesSubmitted);
            DisposeNetworkDisplay();
            if (AssignScheme != null)
            {
                AssignScheme.ChangesSubmitted +=
                    new EventHandler(Scheme_ChangesSubmitted);
                // Needs MovementDisplayInfo to be set already, because the rebuild reads its
                // display id.
                CreateDocumentContent();
            }
        }
        
        /// <summary>
        /// Runs the rebuild synchronously on whichever thread raises the event.
        /// </summary>
        private void Scheme_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        
        private void CreateDocumentContentInBackground()
        {
            new Thread(() =>
            {
                while (true)
                {
                    // The lock is held across the blocking Invoke, so a second worker waits until
                    // the first rebuild has finished on the UI thread.
                    lock (createDocumentContent_Lock)
                    {
                        (Application.Current).Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                            delegate
                            {
                                try
                                {
                                    // The wait cursor is cleared in finally, so it is reset even
                                    // if the rebuild throws.
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    CreateDocumentContent();
                                }
                                finally
                                {
                                    Mouse.OverrideCursor = null;
                                }

                                return;
                            }));
                    }

                    // The loop body runs once and then exits.
                    break;
                }
            }
            )
            { Priority = ThreadPriority.Normal }
            .Start();

        }

        private void DisposeNetworkDisplay()
        {
            // Exceptions from clearing bindings are swallowed, and the field is still set to null.
            try
            {
                if (display != null)
                    BindingOperations.ClearAllBindings(display);
            }
            catch
            {
            }
            finally
            {
                display = null;
            }

        }


        /// <summary>
        /// Expects MovementDisplayInfo and AssignScheme to be non-null, since both are dereferenced
        /// without checks.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            DisposeNetworkDisplay();

            sectionContainer.Blocks.Clear();

            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, false);

            display.HorizontalAlignment = HorizontalAlignment.Left;

            display.MovementDisplayInfo = MovementDisplayInfo;
            display.MCClass = MCClass;
            display.Network = AssignScheme.Network;


            string mcdescription = "";

            // Classes up to 6 take their names from resources, and class 0 has its own resource
            // key. For example, MCClass 3 gives "Movement Class: " followed by the value of
            // "mc_name_3".
            if (MCClass <= 6)
            {
                if (MCClass == 0)
                {
                    mcdescription = TryFindResource("mc_name_0_special") as string;
                }
                else
                {
                    mcdescription = "Movement Class: " + TryFindResource("mc_name_" + MCClass)?.ToString();
                }
            }
            else
            {
                // For higher classes, the caption stays empty when no site includes the class.
                var networkSite = Network.NetworkSites.FirstOrDefault(n => n.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) != null);
                if (networkSite != null)
                {
                    // The site's own display name is used only if every site that includes the
                    // class agrees on it. For example, if two sites both call class 8 "Buses", the
                    // caption is "Movement Class: Buses". If their names differ, the caption falls
                    // back to the "mc_name_8" resource.
                    if (Network.NetworkSites.Where(n => n.Site.IncludedMovementClassesWithAllMC.Any(m => m.MC_class == MCClass)).All(n =>
                        n.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass).Name_ForDisplay.Equals(
                        networkSite.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass).Name_ForDisplay)))
                    {
                        mcdescription = "Movement Class: " + networkSite.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass).Name_ForDisplay;
                    }
                    else
                    {
                        mcdescription = "Movement Class: " + TryFindResource("mc_name_" + MCClass)?.ToString();
                    }
                }
            }
            

            MovementClassRun.Text = mcdescription;

            // The copy source is twice the display size, so a 400-wide diagram is rendered at 800
            // and copied at 400.
            var diagramCell = new BitmappableBlockUIContainer(display)
            {
                PreferredCopyWidth = display.Width,
                PreferredCopyHeight = display.Height,
                PreferredCopySourceWidth = display.Width * 2,
                PreferredCopySourceHeight = display.Height * 2,
            };

            // MinPageWidth only grows across rebuilds. For example, if it is 500 and the display
            // is 600 wide, it becomes 650. If MinPageWidth is unset, it takes the display width
            // plus 50, even when that width is NaN.
            if (double.IsNaN(this.MinPageWidth))
                this.MinPageWidth = display.Width + 50; // add left and right margins
            else if (!double.IsNaN(display.Width))
                this.MinPageWidth = Math.Max(this.MinPageWidth, display.Width + 50); // add left and right margins

            sectionContainer.Blocks.Add(diagramCell);

            //sep lanes foot note 
            // Rows are cleared first, so a new display with no footnotes keeps none from an
            // earlier build.
            tablerowgroupFootNote.Rows.Clear();
            if (display.fnDict.Count > 0)
            {
                // Each footnote becomes a row, with its key in the number cell and its text
                // left-aligned beside it. Rows follow the dictionary's enumeration order.
                foreach (KeyValuePair<string, string> kp in display.fnDict)
                {
                    var thistablerow = new TableRow();
                    thistablerow.Cells.Add(createFootNoteNumCell(kp.Key));
                    Paragraph p = new Paragraph(new Run(kp.Value));
                    p.TextAlignment = TextAlignment.Left;
                    thistablerow.Cells.Add(new TableCell(p));

                    tablerowgroupFootNote.Rows.Add(thistablerow);
                }
            }

        }

        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set
            {
                SetValue(MovementDisplayInfoProperty, value);
            }
        }
        /// <summary>
        /// No metadata is given, so there is no change callback. Setting this property, or MCClass,
        /// does not rebuild the content by itself.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register
            (
            "MovementDisplayInfo",
            typeof(Res_movementdisplay),
            typeof(AssignNetworkApproachSpeedsFlowDoc),
            null
            );


        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        public static readonly DependencyProperty MCClassProperty =
            DependencyProperty.Register("MCClass", typeof(int), typeof(AssignNetworkApproachSpeedsFlowDoc), null);


        public string ReportTitle
        {
            get
            {
                // Reads MovementDisplayInfo without a null check, unlike ReportSubtitle.
                return MovementDisplayInfo.Name_Approach;
            }
        }

        public string ReportSubtitle
        {
            get
            {
                // Returns an empty subtitle until both the display info and the network are
                // available.
                if (MovementDisplayInfo == null || Network == null)
                    return string.Empty;

                return MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(Network, MovementDisplayInfo);
            }
        }

        internal void Refresh()
        {
            // Returns before the rebuild completes, because the work is queued on a new thread.
            CreateDocumentContentInBackground();
        }
    }
}
