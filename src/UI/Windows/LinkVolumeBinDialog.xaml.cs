using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#nullable enable

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Dialog box for linking volume bin to the site
	/// </summary>
	public partial class LinkVolumeBinDialog : Controls.GeneralPurposeModelDialog
	{

		#region Data	

		public static readonly RoutedUICommand SelectSiteVolumeBinCommand = new("Select Volume Bin To Link", "SelectSiteVolumeBin", typeof(LinkVolumeBinDialog));
		/// <summary>
		/// The callback forwards to the instance, so setting Site after construction refreshes the
		/// tree once the site has a project.
		/// </summary>
		public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(LinkVolumeBinDialog), new PropertyMetadata((s, e) => ((LinkVolumeBinDialog)s).SitePropertyChanged(e)));
		public static DependencyProperty SourceVolumesProperty = DependencyProperty.Register("SourceVolumes", typeof(IEnumerable<SiteVolumeBin>), typeof(LinkVolumeBinDialog), new PropertyMetadata());

		#endregion Data.

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public LinkVolumeBinDialog()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets or sets the site.
		/// </summary>
		public Site Site
		{
			get => (Site)GetValue(SiteProperty);
			set => SetValue(SiteProperty, value);
		}

		/// <summary>
		/// Gets or sets the source volumes.
		/// </summary>
		public IEnumerable<SiteVolumeBin> SourceVolumes
		{
			get => (IEnumerable<SiteVolumeBin>)GetValue(SourceVolumesProperty);
			set => SetValue(SourceVolumesProperty, value);
		}

		#endregion Properties.

		#region Event handlers

		/// <summary>
		/// Event handler for changes in the value of the Site property.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// A null Site is skipped because Site.Project is read next, and SiteProperty allows
			// null.
			if (Site is null)
				return;

			// If the site belongs to a project, list its volume bins and refresh the tree...
			if (Site.Project is not null)
			{
				SourceVolumes = Site.Project.SortedSiteVolumeBins;
				noBinsMessgTxtBlock.Visibility = SourceVolumes.Any() ? Visibility.Collapsed : Visibility.Visible;
				treeviewSiteVolumeBinList.Refresh();
			}
		}

		/// <summary>
		/// Event handler for Click on the OK button.
		/// 
		/// If a volume bin item (of type SiteVolumeBin) is selected in the treeview, the links
		/// of the selected scenario are removed, the bin is linked to it and the dialog closes
		/// with a positive result.
		/// 
		/// Otherwise, the dialog closes with a negative result and the links stay.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (treeviewSiteVolumeBinList.SelectedItem is not SiteVolumeBin siteVolumeBin)
			{
				// Setting DialogResult already closes a modal dialog; Close is still called so the
				// path also ends when the dialog isn't shown modally.
				DialogResult = false;
				Close();
				return;
			}

			// Only one volume bin is linked per OK: the scenario's links are taken off it (and out
			// of the project) first, so it ends up with exactly this one link.
			foreach (SiteScenarioVolumeBin link in Site.SelectedSiteScenario.ScenarioVolumeBins.ToList())
				link.Scenario = null;
			Site.SelectedSiteScenario.ScenarioVolumeBins.Clear();
			Site.SelectedSiteScenario.AddNewSiteScenarioVolumeBin(siteVolumeBin);
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Event handler for Click on Cancel button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		/// <summary>
		/// Event handler for the Loaded event of the dialog.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void commandSelectSiteVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (treeviewSiteVolumeBinList.SelectedItem is SiteVolumeBin)
			{
				// A double-click reuses the OK path, so linking, DialogResult and closing behave
				// the same for both gestures. The args are passed as null, so commandOk_Executed
				// must never read e.
				commandOk_Executed(sender, null!);
				return;
			}
		}

		private void commandSelectSiteVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// CanExecute is left false unless a SiteVolumeBin is selected, so a double-click on
			// any other tree node does nothing.
			if (treeviewSiteVolumeBinList.SelectedItem is SiteVolumeBin)
			{
				e.CanExecute = true;
			}
		}
		#endregion Event handlers.
	}
}
