namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Base for tabs comparing two networks; keeps one output-changed handler per network and
	/// rebuilds the report when either side has output or receives new output.
	/// </summary>
	public class TwoNetworkOutputBasedTabItem : TwoNetworkBasedTabItem
	{
		#region Properties

		/// <summary>
		/// Only NetworkOutputComparisonTabItem reads NetworkOutput; every other derived tab reads
		/// NetworkMultiRoutesOutput. Null while no network is set.
		/// </summary>
		public AlroVex.SI.Data.NetworkOutput Output => Network != null ? this is AlroVex.SI.UI.TabItems.Network.NetworkOutputComparisonTabItem ? Network.NetworkOutput : Network.NetworkMultiRoutesOutput : null;

		public AlroVex.SI.Data.NetworkOutput Output2 => Network2 != null ? this is AlroVex.SI.UI.TabItems.Network.NetworkOutputComparisonTabItem ? Network2.NetworkOutput : Network2.NetworkMultiRoutesOutput : null;

		#endregion Properties

		#region Events

		protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);

			// Detach from the previous network first, so a replaced network no longer triggers
			// rebuilds of this tab.
			if (args.OldValue != null)
				(args.OldValue as AlroVex.SI.Data.Network).NetworkOutputChanged -= new System.EventHandler(Network_NetworkOutputChanged);

			if (Network == null)
				return;

			Network.NetworkOutputChanged += new System.EventHandler(Network_NetworkOutputChanged);

			// Builds at once when the new network already has results, since no change event will
			// follow for them.
			if (Network.NetworkOutput != null)
				PopulateReport();
		}

		protected override void Network2PropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
		{
			base.Network2PropertyChanged(args);

			if (args.OldValue != null)
				(args.OldValue as AlroVex.SI.Data.Network).NetworkOutputChanged -= new System.EventHandler(Network2_NetworkOutputChanged);

			if (Network2 == null)
				return;

			Network2.NetworkOutputChanged += new System.EventHandler(Network2_NetworkOutputChanged);

			if (Network2.NetworkOutput != null)
				PopulateReport();
		}

		protected virtual void Network_NetworkOutputChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The output change may be raised off the UI thread; the rebuild runs
				// synchronously on the dispatcher.
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
				{
					// Network may have been cleared before the queued action runs.
					if (Network != null)
						PopulateReport();
				}));
			}

			catch
			{ 
				// avoiding the exception by surrounding in a try catch block should only be done in exceptional cases!!!!!!
				// but, if the tab item is opened, it generates this error:
				// Specified Visual is already a child of another Visual or the root of a CompositionTarget.
				// This can happen when the tab item is not disposed and is open again afterwards
				// Until a better solution is found, we use this solution as a way to avoid issues/crash during a calculation
			}
		}

		protected virtual void Network2_NetworkOutputChanged(object sender, System.EventArgs e)
		{
			try
			{
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
				{
					if (Network2 != null)
						PopulateReport();
				}));
			}

			catch
			{
				// see comment in above method
			}
		}

		#endregion Events

		#region Methods

		protected virtual void PopulateReport()
		{
		}

		protected virtual void AddTitleAndType(System.Windows.Documents.Paragraph paragraph)
		{
			paragraph.Inlines.Clear();
		}

		#endregion Methods
	}
}
