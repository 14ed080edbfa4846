/*
 * Builds a report fragment that shows one network movement display as a copyable image, plus a
 * note on short-lane handling and a table of footnotes. When the assign scheme property changes,
 * the handler moves its ChangesSubmitted subscription from the old scheme to the new one, drops
 * the previous display's bindings and rebuilds the content, and each later submission on that
 * scheme rebuilds it again. CreateDocumentContent makes a display from the movement display id and
 * keeps it only for the two queue storage ratio resource names, widening MinPageWidth to fit it.
 * Refresh runs the same rebuild from a background thread that hands the work back to the
 * application dispatcher under a wait cursor.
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

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkApproachDistancesFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Held by each background rebuild thread while it waits on the dispatcher, so rebuilds
        /// queued through Refresh run one after another.
        /// </summary>
        private object createDocumentContent_Lock;
      /// <summary>
      /// The display currently in the document; CreateDocumentContent sets it, and
      /// DisposeNetworkDisplay unbinds it and sets it to null.
      /// </summary>
      private NetworkDisplay display;
        #region Dependency properties

        /// <summary>
        /// Registered with no metadata, so changing this value does not rebuild the document by
        /// itself; CreateDocumentContent reads it on the next rebuild.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignNetworkApproachDistancesFlowDoc), null);
         
        #endregion

        #region Constructor

        public AssignNetworkApproachDistancesFlowDoc()
        {
            InitializeComponent();

            // Must exist before Refresh is called, because the background thread locks on it.
            createDocumentContent_Lock = new object();
        }

        #endregion

        #region Dependency property callbacks

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // Unsubscribing the old scheme stops its later submissions from rebuilding this
            // document.
            AssignScheme os = args.OldValue as AssignScheme;
            if (os != null)
            {
                os.ChangesSubmitted -= Scheme_ChangesSubmitted;
            }

            DisposeNetworkDisplay();

            // With a null new scheme, only the unsubscribe and the dispose happen, and the
            // existing blocks stay as they are.
            if (AssignScheme != null)
            {
                AssignScheme.ChangesSubmitted += Scheme_ChangesSubmitted;
                CreateDocumentContent();
            }
        }

        #endregion

        #region Property change handlers

        private void Scheme_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Private functions

        private void CreateDocumentContentInBackground()
        {
            // Queue resource-intensive table contentation in another thread
            Thread thread = new(() =>
            {
                lock (createDocumentContent_Lock)
                {
                    Dispatcher dispatcher = Application.Current.Dispatcher;
                    // Invoke blocks this thread until the rebuild finishes on the UI thread, which
                    // is why holding the lock serializes rebuilds.
                    _ = dispatcher.Invoke(DispatcherPriority.Render,
                                               new Action(() =>
                                               {
                                                   try
                                                   {
                                                       // The wait cursor covers the whole rebuild, and the
                                                       // finally block restores it even if
                                                       // CreateDocumentContent throws.
                                                       Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                                       CreateDocumentContent();
                                                   }
                                                   finally
                                                   {
                                                       Mouse.OverrideCursor = null;
                                                   }
                                               }
                                               )
                                           );
                };
            })
            {
                Priority = ThreadPriority.Normal
            };
            thread.Start();
        }

        private void DisposeNetworkDisplay()
        {
            // Any exception from clearing the bindings is swallowed, and the finally block nulls
            // the field either way.
            try
            {
                if (display is not null)
                {
                    BindingOperations.ClearAllBindings(display);
                }
            }
            catch
            {
                return;
            }
            finally
            {
                display = null;
            }
        }
        #endregion


        #region Protected functions

        protected override void CreateDocumentContent()
        {
            sectionContainer.Blocks.Clear();
            // The id is cast to the display enum to pick which kind of display the factory
            // creates; MovementDisplayInfo and AssignScheme must both be set here.
            display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.Network = AssignScheme.Network;
            display.MovementDisplayInfo = MovementDisplayInfo;

            // The copy source is twice the display size, so a 400 by 300 display is copied from an
            // 800 by 600 source.
            BitmappableBlockUIContainer image = new(display)
            {
                PreferredCopyWidth = display.Width,
                PreferredCopyHeight = display.Height,
                PreferredCopySourceWidth = display.Width * 2,
                PreferredCopySourceHeight = display.Height * 2,
            };

            switch (MovementDisplayInfo.Resource_name)
            {
                case "movementdisplay_queuestorageratioPercent":
                    if (Network.IsShortlaneQueueStorageRatioIncl) 
                    {
                        // Network.IsShortlaneQueueStorageRatioIncl chooses between the included
                        // and not-included note.
                        shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                    }
                    else
                    {
                        shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                    }
                  
            
                    // MinPageWidth only grows: at 500 with a 600-wide display it becomes 650, and
                    // with a 400-wide display it stays at 500; NaN means it is unset, so the
                    // display width plus 50 is used directly.
                    if (!double.IsNaN(MinPageWidth))
                    {
                        MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
                    }
                    else
                    {
                        MinPageWidth = display.Width + 50; // No orientation selected yet
                    }
                    break;

                case "movementdisplay_queuestorageratio":
                    // The plain ratio display always shows the included note, whatever the network
                    // setting.
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                    MinPageWidth = double.IsNaN(MinPageWidth) ? display.Width + 50 : Math.Max(MinPageWidth, display.Width + 50);
                    break;
                
                default:
                    // Any other resource name drops the display and returns before the footnotes
                    // and the image are added, so the section stays empty and the old footnote
                    // rows remain.
                    DisposeNetworkDisplay();
                    return;
            }
            // Each entry in the display's footnote dictionary becomes one row: a number cell built
            // from its key and a left-aligned cell with its text.
            tablerowgroupFootNote.Rows.Clear();
            if (display.fnDict.Count > 0)
            {
                foreach (var note in display.fnDict)
                {
                    TableRow tr = new();
                    tr.Cells.Add(createFootNoteNumCell(note.Key));
                    Paragraph p2 = new Paragraph(new Run(note.Value));
                    p2.TextAlignment = TextAlignment.Left;
                    tr.Cells.Add(new TableCell(p2));
                    tablerowgroupFootNote.Rows.Add(tr);
                }
            }

            // The image is added last, after the footnote rows have been rebuilt.
            sectionContainer.Blocks.Add(image);            
        }

        #endregion

        #region public Properties

        public Res_movementdisplay MovementDisplayInfo
        {
            get
            {
                return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            }
            set
            {
                SetValue(MovementDisplayInfoProperty, value);
            }
        }

        public string ReportTitle
        {
            get 
            {
                return MovementDisplayInfo.Name_Approach;
            }
        }

        public string ReportSubtitle
        {
            get
            {
                // Returns an empty string until both the network and the movement display info are
                // set.
                if (Network != null && MovementDisplayInfo != null)
                {
                    return MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(Network, MovementDisplayInfo);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Returns right after starting the background thread, before the new content has been
        /// built.
        /// </summary>
        internal void Refresh()
        {
            CreateDocumentContentInBackground();
        }

        #endregion
    }
}
