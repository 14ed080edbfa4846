using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System;
using System.Threading;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
	/// <summary>
	/// Interaction logic for NetworkApproachDistancesFlowDoc.xaml
	/// </summary>
	public partial class NetworkApproachDistancesFlowDoc : BaseNetworkOutputFlowDocument
	{
		private object createDocumentContent_Lock = new object();
		private NetworkDisplay display;

		public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(NetworkApproachDistancesFlowDoc));

		public NetworkApproachDistancesFlowDoc()
		{
			InitializeComponent();
		}

		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);
			SI.Data.Network oldN = args.OldValue as SI.Data.Network;

			if (oldN != null)
			{
				// Unsubscribes from the old network so its submitted changes no longer rebuild
				// this page.
				oldN.ChangesSubmitted -= Network_ChangesSubmitted;
			}
			// Drops the previous diagram before any rebuild, so its bindings stop tracking the old
			// network.
			DisposeNetworkDisplay();
			if (Network != null)
			{
				Network.ChangesSubmitted += Network_ChangesSubmitted;
				CreateDocumentContent();
			}
		}

		void Network_ChangesSubmitted(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		private void CreateDocumentContentInBackground()
		{
			Thread t = new Thread(() =>
			{
				lock (createDocumentContent_Lock)
				{
					// Marshals the build back onto the UI thread, where the flow document and
					// cursor may be touched. The worker thread holds the lock only while waiting,
					// so overlapping refreshes run one at a time.
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
					{
						try
						{
							Mouse.OverrideCursor = Cursors.Wait;
							CreateDocumentContent();
						}
						finally
						{
							// Resets the wait cursor even if building the content throws.
							Mouse.OverrideCursor = null;
						}
					}));
				}
			});

			t.Priority = ThreadPriority.Normal;
			t.Start();
		}

		private void DisposeNetworkDisplay()
		{
			try
			{
				if ((display != null))
				{
					// Clears the diagram's bindings so it stops following the network and display
					// info. Any failure here is ignored, and the reference is always cleared.
					BindingOperations.ClearAllBindings(display);
				}
			}
			catch { }
			finally
			{
				display = null;
			}
		}

		/// <summary>
		/// Creates the document content by copying the nominated display and then adding footnotes.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			while (true)
			{
				DisposeNetworkDisplay();
				// The short lane note is written only for the two queue storage ratio displays.
				// Other displays leave the run's text as it was.
				if ((MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio") || (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
				{
					if (Network.IsShortlaneQueueStorageRatioIncl)
					{
						shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string; // Send title and udpates to report will automatically occur
					}
					else
					{
						shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string; // Send title and udpates to report will automatically occur
					}
				}
				sectionContainer.Blocks.Clear();
				display = SimpleDisplayFactory.CreateNetworkDisplay((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, false);
				display.HorizontalAlignment = HorizontalAlignment.Left;
				display.Network = Network;

				display.MovementDisplayInfo = MovementDisplayInfo;
				// The copy source is twice the diagram size, so a 400 x 300 diagram is copied from
				// an 800 x 600 rendering.
				BitmappableBlockUIContainer c = new BitmappableBlockUIContainer(display) { PreferredCopyWidth = display.Width, PreferredCopyHeight = display.Height, PreferredCopySourceWidth = display.Width * 2, PreferredCopySourceHeight = display.Height * 2 };

				// Ensure that if max lane width selected, all documents have same width and hence diagrams appear identical size
				if (double.IsNaN(MinPageWidth))
				{
					// Adds a 50 unit margin to the diagram width, so a 600 wide diagram gives a
					// 650 wide page.
					MinPageWidth = (display.Width + 50); // This is the width of a documment page
				}
				else if (!double.IsNaN(display.Width))
				{
					// The page width only ever grows. A smaller diagram keeps the wider page, and
					// a NaN diagram width leaves it unchanged.
					MinPageWidth = Math.Max(MinPageWidth, display.Width + 50);
				}
				sectionContainer.Blocks.Add(c);

				// Rows from an earlier build are cleared; with no footnotes, the content is
				// complete after the diagram.
				tablerowgroupFootNote.Rows.Clear();
				if (display.fnDict.Count == 0) break;

				// Each footnote becomes one row, with its number in the first cell and its text
				// left aligned in the second.
				foreach (var kvp in display.fnDict)
				{
					TableRow r = new TableRow();
					r.Cells.Add(createFootNoteNumCell(kvp.Key));
					Paragraph paragraph = new Paragraph(new Run(kvp.Value));
					paragraph.TextAlignment = System.Windows.TextAlignment.Left;
					r.Cells.Add(new TableCell(paragraph));
					tablerowgroupFootNote.Rows.Add(r);
				}

				break;
			}
		}

		/// <summary>
		/// Gets or sets the movement display information used to display the document.
		/// </summary>
		/// <value>
		/// The movement display information.
		/// </value>
		public Res_movementdisplay MovementDisplayInfo
		{
			get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
			set { SetValue(MovementDisplayInfoProperty, value); }
		}


		/// <summary>
		/// Gets the title of the report (this will be shown in the reports navigator)
		/// </summary>
		/// <value>
		/// The report title.
		/// </value>
		public string ReportTitle
		{
			get
			{
				return this.MovementDisplayInfo.Name_Approach;
			}
		}


		/// <summary>
		/// Gets the report subtitle (this will be shown in the reports navigator)
		/// </summary>
		/// <value>
		/// The report subtitle.
		/// </value>
		public string ReportSubtitle
		{
			get
			{
				// Returns an empty subtitle until both the network and the display info are set.
				if ((Network != null) && (MovementDisplayInfo != null))
				{
					return MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(Network, MovementDisplayInfo);
				}
				else
				{
					return string.Empty;
				}
			}
		}
		internal void Refresh()
		{
			CreateDocumentContentInBackground();
		}
	}
}
