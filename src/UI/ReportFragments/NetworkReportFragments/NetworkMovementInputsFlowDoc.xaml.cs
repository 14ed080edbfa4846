/*
 * Builds a printable report section showing one movement display for a network, with a movement
 * class caption and a footnote table beneath it. Whenever the Network property changes or the
 * network submits changes, the section is rebuilt on the UI thread by CreateDocumentContent. Each
 * rebuild clears bindings on the previous display and replaces it with a new one configured from
 * MovementDisplayInfo, MCClass and Network. Refresh runs the same rebuild from a worker thread,
 * which takes a lock and hands the work to the application dispatcher.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;


namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    /// <summary>
    /// NetworkMovementInputsFlowDoc.xaml
    /// </summary>
    public partial class NetworkMovementInputsFlowDoc : BaseNetworkFlowDocument
    {
        public NetworkMovementInputsFlowDoc()
        {         
            this.InitializeComponent();

            // The lock keeps background refreshes from overlapping; it must exist before Refresh
            // is first called.
            createDocumentContent_Lock = new object();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Unsubscribing from the previous network stops its later submissions from rebuilding
            // this document after it is no longer shown.
            var oldNetwork = args.OldValue as Network; if (oldNetwork != null) oldNetwork.ChangesSubmitted -= new EventHandler(Network_ChangesSubmitted);

            if (this.Network != null)
            {
                DisposeNetworkDisplay();
                // Subscribing before the first build makes later ChangesSubmitted events rebuild
                // the content too.
                this.Network.ChangesSubmitted += new EventHandler(Network_ChangesSubmitted);
                this.CreateDocumentContent();
            }
            else
            {
                // With no network, only the old display is released; the blocks already in the
                // section are left in place.
                DisposeNetworkDisplay();
            }
        }

        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            if (this.Network != null) this.CreateDocumentContent();
        }

        private void CreateDocumentContentInBackground()
        {
            // The worker thread does no rendering itself. It only serializes requests through the
            // lock and blocks on Dispatcher.Invoke, so the lock is held until the UI-thread
            // rebuild finishes.
            Thread loadThread = new Thread(new ThreadStart(() =>
            {
                lock (this.createDocumentContent_Lock)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (Action)delegate
                    {
                        try 
                        {
                            // The wait cursor is reset in the finally block, so an exception
                            // thrown during the build still restores the normal cursor.
                            Mouse.OverrideCursor = Cursors.Wait;
                            this.CreateDocumentContent();
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    });
                }
            }))
            { Priority = ThreadPriority.Normal };

            loadThread.Start();
        }

        private void DisposeNetworkDisplay()
        {
            // Errors from clearing bindings are swallowed, and the field is set to null in every
            // case so the next build starts fresh.
            try
            {
                if (this.display != null)
                {
                    BindingOperations.ClearAllBindings(this.display);
                }
            }
            catch { }
            finally
            {
                this.display = null;
            }
        }


        protected override void CreateDocumentContent()
        {
            DisposeNetworkDisplay();

            // Clearing first leaves exactly one display block in the section after each rebuild.
            this.sectionContainer.Blocks.Clear();

            // MovementDisplayInfo must be set, because its Movementdisplay_id is cast to the
            // display enum to pick the display type.
            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, false);
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MovementDisplayInfo = this.MovementDisplayInfo;
            display.MCClass = this.MCClass;
            display.Network = this.Network;

            List<SimpleDisplayLinkPopupInfo> linkPopupState = null;

            if (display != null)
            {
                linkPopupState = display.CapturePopupState();
            }

            string movementClassText = "";

            // Above class 6, the caption takes the name from the sites that include this class.
            // For example, with MCClass 8 and two sites that both name it "Buses", the caption is
            // "Movement Class: Buses"; if the names differ, the caption falls back to the resource
            // "mc_name_8". If no site includes the class, the caption stays empty.
            if (this.MCClass > 6)
            {
                NetworkSite networkSite = this.Network.NetworkSites
                    .FirstOrDefault(n => n.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == this.MCClass) != null);

                if (networkSite != null)
                {
                    if (this.Network.NetworkSites.Where(n => n.Site.IncludedMovementClassesWithAllMC
                        .Any(m => m.MC_class == this.MCClass)).All(n => n.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == this.MCClass).Name_ForDisplay.Equals(networkSite.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == this.MCClass).Name_ForDisplay)))
                    {
                        movementClassText = "Movement Class: " +
                            networkSite.Site.IncludedMovementClassesWithAllMC
                            .FirstOrDefault(m => m.MC_class == this.MCClass).Name_ForDisplay
                            ;
                    }
                    else
                    {
                        movementClassText = "Movement Class: " + (this.TryFindResource("mc_name_" + this.MCClass) ?? string.Empty).ToString();
                    }
                }
            }
            else if (this.MCClass != 0)
            {
                movementClassText = "Movement Class: " + (this.TryFindResource("mc_name_" + this.MCClass) ?? string.Empty).ToString();
            }
            else
            {
                // Class 0 uses a special resource as the whole caption with no prefix; the caption
                // is null if that resource is missing or is not a string.
                movementClassText = this.TryFindResource("mc_name_0_special") as string;
            }

            display.CreatePopupDisplayBlueText(this, linkPopupState, false, true, false);

            this.MovementClassRun.Text = movementClassText;

            // The copy source is twice the display size. For a 400 by 300 display, a copy is 400
            // by 300 and is taken from an 800 by 600 source.
            BitmappableBlockUIContainer block = new BitmappableBlockUIContainer(display)
            {
                PreferredCopyWidth = display.Width,
                PreferredCopyHeight = display.Height,
                PreferredCopySourceWidth = display.Width * 2,
                PreferredCopySourceHeight = display.Height * 2,
            };

            // The page is kept 50 units wider than the display, and a rebuild only widens it. For
            // example, a 600-wide display sets an unset minimum to 650, and an existing 700 stays
            // 700.
            if (double.IsNaN(this.MinPageWidth))
            {
                this.MinPageWidth = display.Width + 50;
            }
            else if (!double.IsNaN(display.Width))
            {
                this.MinPageWidth = Math.Max(this.MinPageWidth, display.Width + 50);
            }

            sectionContainer.Blocks.Add(block);


            // Add footnotes

            // Rows are replaced rather than appended, so repeated rebuilds do not duplicate
            // footnotes, and a rebuild with none keeps no old ones.
            tablerowgroupFootNote.Rows.Clear();

            if (display.fnDict.Count > 0)
            {
                // Each footnote key goes into the numbered cell and its text into a left-aligned
                // paragraph, in the order the dictionary enumerates them.
                foreach (KeyValuePair<string, string> entry in display.fnDict)
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(createFootNoteNumCell(entry.Key));
                    Paragraph para = new Paragraph(new Run(entry.Value));
                    para.TextAlignment = TextAlignment.Left;
                    row.Cells.Add(new TableCell(para));

                    tablerowgroupFootNote.Rows.Add(row);
                }
            }

            return;
        }

        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        /// <summary>
        /// Reads MovementDisplayInfo without a null check, unlike ReportSubtitle.
        /// </summary>
        public string ReportTitle
        {
            get
            {
                return this.MovementDisplayInfo.Name_Approach;
            }
        }
        public string ReportSubtitle
        {
            get
            {
                if (this.Network == null) return string.Empty;
                if (this.MovementDisplayInfo == null) return string.Empty;

                // Display ids 40 to 43 fill the subtitle's format placeholder with the network's
                // speed unit, and ids 44 and 45 fill it with its distance unit word. Every other
                // id returns the subtitle text unformatted.
                switch (this.MovementDisplayInfo.Movementdisplay_id)
                {
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                        return string.Format(MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(this.Network, this.MovementDisplayInfo), this.Network.stringSpeedUnit);
                    case 44:
                        return string.Format(MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(this.Network, this.MovementDisplayInfo), this.Network.stringDistanceUnitWord);
                    case 45:
                        return string.Format(MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(this.Network, this.MovementDisplayInfo), this.Network.stringDistanceUnitWord);

                    default:
                        return MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(this.Network, this.MovementDisplayInfo);
                }
            }
        }


        #region Properties

        #region Dependency properties

        /// <summary>
        /// It is registered without a change callback, so setting it does not rebuild the document;
        /// the new value is read at the next rebuild.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty
            = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(NetworkMovementInputsFlowDoc));

        public static DependencyProperty MCClassProperty
            = DependencyProperty.Register("MCClass", typeof(int), typeof(NetworkMovementInputsFlowDoc));

        #endregion

        #endregion

        #region member variables and methods

        private object createDocumentContent_Lock;

        /// <summary>
        /// Holds the display currently in the section; DisposeNetworkDisplay clears its bindings
        /// before it is replaced.
        /// </summary>
        private NetworkDisplay display;

        #endregion

        #region Public methods and parameters

        /// <summary>
        /// Unlike the event-driven rebuilds, this one shows a wait cursor and is queued at Render
        /// priority through the background thread.
        /// </summary>
        internal void Refresh()
        {
            this.CreateDocumentContentInBackground();
        }

        #endregion
    }
}
