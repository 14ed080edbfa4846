/*
 * Runs a WPF dialog for viewing and editing a site's scenarios: selecting, creating, cloning,
 * deleting, importing, reordering by drag or command, and linking scenarios to volume bins. Two
 * exclusive selections, a default and a custom scenario, feed SelectedSiteScenario, which decides
 * whether the volumes panel shows local volumes or a clone of the site filled from the scenario's
 * first linked volume bin. Each time Site is set, a snapshot of the site's scenarios and their
 * volume-bin links is taken; DoRejectChanges rebuilds the site from it, and DoAcceptChanges
 * retakes it when the dialog stays open. The scenario ID list held on ValidatedIDBox is reset on
 * load and then kept in step with every create, clone and delete. Every edit sets DialogEdited and
 * calls Site.NotifySortedSiteScenariosChanged so that bound views refresh.
 */
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteScenariosDialog : MasterSiteBasedDialog, IDropTarget
	{
		#region Commands

		/// <summary>
		/// Routed commands, each served by the matching command..._Executed and
		/// command..._CanExecute handler pair further down.
		/// </summary>
		public static readonly RoutedUICommand LinkVolumeBinCommand = new RoutedUICommand("Link Scenario to Volume Bin", "LinkVolumeBin", typeof(SiteScenariosDialog));
		public static readonly RoutedUICommand ImportSiteScenarioCommand = new RoutedUICommand("Import Site Scenario", "ImportSiteScenario", typeof(SiteScenariosDialog));
		public static readonly RoutedUICommand NewSiteScenarioCommand = new RoutedUICommand("Create New Site Scenario", "NewSiteScenario", typeof(SiteScenariosDialog));
		public static readonly RoutedUICommand DeleteSiteScenarioCommand = new RoutedUICommand("Delete Site Scenario", "DeleteSiteScenario", typeof(SiteScenariosDialog));
		public static readonly RoutedUICommand CloneSiteScenarioCommand = new RoutedUICommand("Clone Site Scenario", "CloneSiteScenario", typeof(SiteScenariosDialog));
        public static readonly RoutedUICommand MoveUpSiteScenarioCommand = new RoutedUICommand("Move Up Site Scenario", "MoveUpSiteScenario", typeof(SiteScenariosDialog));
        public static readonly RoutedUICommand MoveDownSiteScenarioCommand = new RoutedUICommand("Move Down Site Scenario", "MoveDownSiteScenario", typeof(SiteScenariosDialog));

        #endregion

		/// <summary>
		/// Snapshot of Site.Scenarios taken in InitiateCachedDataForCancel and used by
		/// DoRejectChanges to put the site's scenario list back.
		/// </summary>
		private List<SiteScenario> _initialSiteScenarios;
		/// <summary>
		/// For each snapshotted scenario, its scenario volume bins paired with the volume bin each
		/// one pointed to at snapshot time, so a reject can restore both the membership and the
		/// link of every bin.
		/// </summary>
		private Dictionary<SiteScenario, List<(SiteScenarioVolumeBin scenarioVolBin, SiteVolumeBin originalVolBin)>> _initialScenarioVolumeBins;

		private int previousSelectionIndex;
		/// <summary>
		/// True only while a move-up or move-down command is reordering the custom grid.
		/// </summary>
		private bool moved;
		private bool itemSourceChanged;

		/// <summary>
		/// Win32 calls used only by dialog_Loaded to change this window's style bits.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		internal static extern int SetWindowLong(nint hwnd, int index, int value);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		internal static extern int GetWindowLong(nint hwnd, int index);

		#region Dependency Properties

		#region SelectedSiteScenario

		/// <summary>
		/// The site scenario currently shown in the dialog
		/// </summary>
		public static DependencyProperty SelectedSiteScenarioProperty = DependencyProperty.Register("SelectedSiteScenario", typeof(SiteScenario), typeof(SiteScenariosDialog), new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SiteScenariosDialog)s).SelectedSiteScenarioChanged(e))));
		public SiteScenario SelectedSiteScenario
		{
			get
			{
				return (SiteScenario)GetValue(SelectedSiteScenarioProperty);
			}
			set
			{
				SetValue(SelectedSiteScenarioProperty, value);
			}
		}

		/// <summary>
		/// SelectedSiteScenario has changed
		/// </summary>
		/// <param name="e"></param>
		private void SelectedSiteScenarioChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == null)
			{
				return;
			}

			// Local-volume scenarios have no volume bin to preview, so the internal site is
			// cleared and the panels switch to local-volume mode.
			if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.LocalVolumes)
			{
				SiteInternal = null;
				IsShowLocalVolumes = true;
				volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
				// Refreshing at Loaded priority lets the property changes above reach the bindings
				// and layout before the panels redraw and rescale.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					linkedScenariosSlidePanel.Refresh();
					volumesSlidePanel.Refresh();
					volumesSlidePanel.zoomAndPanControl.ScaleToFit();
				}), DispatcherPriority.Loaded);
				return;
			}

			// Only the first linked volume bin feeds the preview; a scenario with no links, or
			// whose first link has no bin, falls through to showing Site itself.
			var firstLinkedVolumeBin = SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault();
			SiteVolumeBin firstVolumeBin = null;

			if (firstLinkedVolumeBin != null)
			{
				firstVolumeBin = firstLinkedVolumeBin.VolumeBin;
			}

			if (firstVolumeBin != null)
			{
				// The clone receives every volume bin of every project folder keyed by
				// SiteVolumeBin_id; ToDictionary throws if two bins share an id. The clone, not
				// Site, is then filled from the bin and shown, with the model copied and the
				// movement class set to all.
				Site siteClone = Site.Clone(Site.Project.SiteVolumeBinFolders.SelectMany(o => o.VolumeBins).ToDictionary(b => b.SiteVolumeBin_id));
				siteClone.Model = Site.Model;
				siteClone.CurrentMC = Movement_class.All;
				Site.UpdateInternalSiteVolumesAndFactorsFromVolumeBin(siteClone, firstVolumeBin); // clone and update with the first linked volume bin
				SiteInternal = siteClone;
				IsShowLocalVolumes = false;
				volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
			}
			else
			{
				IsShowLocalVolumes = false;
				SiteInternal = Site;
				volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
			}

			Dispatcher.BeginInvoke(new Action(() =>
			{
				linkedScenariosSlidePanel.Refresh();
				volumesSlidePanel.Refresh();
				volumesSlidePanel.zoomAndPanControl.ScaleToFit();
			}), DispatcherPriority.Loaded);
		}

		#endregion

		#region SiteClone

		/// <summary>
		/// Site shown by the volume panels: null for local-volume scenarios, a filled clone when a
		/// volume bin is linked, otherwise Site itself. Only this dialog sets it.
		/// </summary>
		public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register("SiteInternal", typeof(Site), typeof(SiteScenariosDialog), new UIPropertyMetadata(null));
		public Site SiteInternal
		{
			get
			{
				return (Site)GetValue(SiteInternalProperty);
			}
			private set
			{
				SetValue(SiteInternalProperty, value);
			}
		}

		#endregion

		#region IsShowLocalVolumes

		/// <summary>
		/// True when the selected scenario uses local volumes; set together with
		/// volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes.
		/// </summary>
		public static readonly DependencyProperty IsShowLocalVolumesProperty = DependencyProperty.Register("IsShowLocalVolumes", typeof(bool), typeof(SiteScenariosDialog), new UIPropertyMetadata(false));
		public bool IsShowLocalVolumes
		{
			get
			{
				return (bool)GetValue(IsShowLocalVolumesProperty);
			}
			private set
			{
				SetValue(IsShowLocalVolumesProperty, value);
			}
		}

		#endregion

		#region SelectedVolumeBin

		public static DependencyProperty SelectedSiteVolumeBinProperty = DependencyProperty.Register("SelectedSiteVolumeBin", typeof(SiteVolumeBin), typeof(SiteScenariosDialog));
		public SiteVolumeBin SelectedSiteVolumeBin
		{
			get
			{
				return (SiteVolumeBin)GetValue(SelectedSiteVolumeBinProperty);
			}
			set
			{
				SetValue(SelectedSiteVolumeBinProperty, value);
			}
		}

		#endregion

		#region SelectedSiteScenarioVolumeBin

		/// <summary>
		/// The volume bin of the selected site scenario
		/// </summary>
		public static DependencyProperty SelectedSiteScenarioVolumeBinProperty = DependencyProperty.Register("SelectedSiteScenarioVolumeBin", typeof(SiteScenarioVolumeBin), typeof(SiteScenariosDialog), new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SiteScenariosDialog)s).SelectedSiteScenarioVolumeBinChanged(e))));
		public SiteScenarioVolumeBin SelectedSiteScenarioVolumeBin
		{
			get
			{
				return (SiteScenarioVolumeBin)GetValue(SelectedSiteScenarioVolumeBinProperty);
			}
			set
			{
				SetValue(SelectedSiteScenarioVolumeBinProperty, value);
			}
		}

		private void SelectedSiteScenarioVolumeBinChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue == e.OldValue)
			{
				return;
			}

			var _ = SelectedSiteScenarioVolumeBin;
		}

		#endregion

		#region SelectedScenario

		/// <summary>
		/// Default and custom selections are kept exclusive: setting either to a scenario clears
		/// the other, and SelectedSiteScenario then follows whichever is set.
		/// </summary>
		public static DependencyProperty SelectedDefaultScenarioProperty = DependencyProperty.Register("SelectedDefaultScenario", typeof(SiteScenario), typeof(SiteScenariosDialog), new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SiteScenariosDialog)s).SelectedDefaultScenarioChanged(e))));
		public SiteScenario SelectedDefaultScenario
		{
			get
			{
				return (SiteScenario)GetValue(SelectedDefaultScenarioProperty);
			}
			set
			{
				SetValue(SelectedDefaultScenarioProperty, value);
			}
		}

		/// <summary>
		/// SelectedDefaultScenario has changed
		/// </summary>
		/// <param name="e"></param>
		private void SelectedDefaultScenarioChanged(DependencyPropertyChangedEventArgs e)
		{
			// Clearing the default selection does nothing here; only a non-null scenario resets
			// the Analyse flags and the shown scenario.
			if (e.NewValue != null)
			{
				// ensure only one scenario is analysed at a time
				SelectedCustomScenario = null;
				// Walks all sorted scenarios so exactly the chosen one ends with Analyse true and
				// every other with false.
				foreach (var m in Site.SortedSiteScenarios)
				{
					if (m != SelectedDefaultScenario)
					{
						m.Analyse = false;
						continue;
					}
					m.Analyse = true;
				}

				// this ensures the grid reacts to the scenario change
				SelectedSiteScenario = SelectedDefaultScenario;
			}
		}

		/// <summary>
		/// Custom selection; when set to null and no default is set, it falls back to the first
		/// sorted scenario.
		/// </summary>
		public static DependencyProperty SelectedCustomScenarioProperty = DependencyProperty.Register("SelectedCustomScenario", typeof(SiteScenario), typeof(SiteScenariosDialog), new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SiteScenariosDialog)s).SelectedCustomScenarioChanged(e))));
		public SiteScenario SelectedCustomScenario
		{
			get
			{
				return (SiteScenario)GetValue(SelectedCustomScenarioProperty);
			}
			set
			{
				SetValue(SelectedCustomScenarioProperty, value);
			}
		}

		private void SelectedCustomScenarioChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				// ensure only one scenario is analysed at a time
				SelectedDefaultScenario = null;
				foreach (var m in Site.SortedSiteScenarios)
				{
					if (m != SelectedCustomScenario)
					{
						m.Analyse = false;
						continue;
					}
					m.Analyse = true;
				}

				// this ensures the grid reacts to the scenario change
				SelectedSiteScenario = SelectedCustomScenario;
				return;
			}
			// When SelectedDefaultScenarioChanged clears this property, the default is already set
			// and this branch is skipped; after a custom scenario is deleted with no replacement,
			// both are null and the first sorted scenario is chosen, e.g. a position 0 default if
			// one exists.
			if (SelectedDefaultScenario == null && Site != null)
			{
				SelectedDefaultScenario = Site.SortedSiteScenarios.FirstOrDefault();
				SelectedSiteScenario = SelectedDefaultScenario;
			}
		}

		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// The caches are created before InitializeComponent, so SitePropertyChanged finds them
		/// whenever Site is set.
		/// </summary>
		public SiteScenariosDialog() : base()
		{
			_initialSiteScenarios = new();
			_initialScenarioVolumeBins = new ();
			previousSelectionIndex = -1;
			this.InitializeComponent();
		}

		#endregion

        #region Overrides

        /// <summary>
        /// Every new Site takes a fresh snapshot; clearing first is needed because
        /// InitiateCachedDataForCancel uses Dictionary.Add, which throws on a scenario key already
        /// present.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site != null)
            {
				// An existing selection is kept; only an empty one is seeded from the site's own
				// selected scenario.
				if (SelectedSiteScenario == null)
				{
					SelectedSiteScenario = Site.SelectedSiteScenario;
				}
				ClearCachedDataForCancel();
				InitiateCachedDataForCancel();
			}
		}

        #endregion

        #region Methods

        /// <summary>
        /// Accept changes of link scenario dialog
        /// </summary>
        protected override void DoAcceptChanges()
        {
            // Reads DialogEdited before the base accept runs; the value is discarded.
            _ = DialogEdited;

            base.DoAcceptChanges();

            // If the base accept leaves the dialog open, the snapshot is retaken so a later reject
            // returns to this accepted state rather than to the state at load.
            if (DialogResult != true)
            {
				ClearCachedDataForCancel();
				InitiateCachedDataForCancel();
            }
        }

        /// <summary>
        /// Empties the inner pair lists before the dictionary and list, leaving both caches ready
        /// for InitiateCachedDataForCancel.
        /// </summary>
        private void ClearCachedDataForCancel()
		{
			foreach (var value in _initialScenarioVolumeBins.Values)
			{
				value.Clear();
			}

			_initialScenarioVolumeBins.Clear();
			_initialSiteScenarios.Clear();
		}

		/// <summary>
		/// Stores references, not copies, so the snapshot records which scenario objects and which
		/// bin links existed; later edits to those objects' own fields are not undone by it. A site
		/// with no scenarios yields empty caches.
		/// </summary>
		private void InitiateCachedDataForCancel()
        {
            if (Site != null)
            {
                foreach (var scenario in Site.Scenarios)
                {
                    _initialSiteScenarios.Add(scenario);

                    _initialScenarioVolumeBins.Add(scenario, new());

                    foreach (var bin in scenario.ScenarioVolumeBins)
                    {
                        _initialScenarioVolumeBins[scenario].Add(new(bin, bin.VolumeBin));
                    }
                }
            }
        }

		/// <summary>
		/// Rebuilds the site from the snapshot in a fixed order: detach every current scenario,
		/// empty the list, then reattach each snapshotted scenario and its bins.
		/// </summary>
		protected override void DoRejectChanges()
		{
			if (Site != null)
			{
				foreach (var scenario in Site.Scenarios)
				{
					// Detaching first means scenarios created in the dialog are no longer tied to
					// the site once the list is cleared.
					scenario.Site = null;
				}

				Site.Scenarios.Clear();
				Site.Scenarios.TrimExcess();

				foreach (var scenario in _initialSiteScenarios)
				{
					scenario.Site = Site;

					foreach (var bin in scenario.ScenarioVolumeBins)
					{
						bin.Scenario = null;
					}

					// The scenario's bin list is emptied, and neither list is refilled directly
					// here; scenarios and bins are reattached only through their Site and Scenario
					// properties, with each bin's VolumeBin reset to the link recorded in the
					// snapshot.
					scenario.ScenarioVolumeBins.Clear();
					scenario.ScenarioVolumeBins.TrimExcess();

					foreach (var bin in _initialScenarioVolumeBins[scenario])
					{
						bin.scenarioVolBin.Scenario = scenario;
						bin.scenarioVolBin.VolumeBin = bin.originalVolBin;
					}
				}
			}

			// The base reject runs only after the site has been restored.
			base.DoRejectChanges();
		}

		/// <summary>
		/// Only scenarios using nominated locations may be dragged, and only onto an
		/// ObservableCollection of scenarios; any other drag shows no effect.
		/// </summary>
		public void DragOver(IDropInfo dropInfo)
		{
			if (dropInfo.Data is SiteScenario
				&& (dropInfo.Data as SiteScenario).VolumeType == enumSISiteScenarioVolumeTypes.NominatedLocations
				&& dropInfo.TargetCollection is ObservableCollection<SiteScenario>)
			{
				dropInfo.Effects = DragDropEffects.Move;
				dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
				return;
			}
			dropInfo.Effects = DragDropEffects.None;
		}

		public void Drop(IDropInfo dropInfo)
		{
			// Drop does not repeat the volume-type check made by DragOver.
			if (!(dropInfo.Data is SiteScenario) || !(dropInfo.TargetCollection is ObservableCollection<SiteScenario>))
			{
				return;
			}

			var scenario = (SiteScenario)dropInfo.Data;
			var collection = (ObservableCollection<SiteScenario>)dropInfo.TargetCollection;
			int insertIndex = dropInfo.InsertIndex;

			// Clamps the insert index into 0..Count, since an index of Count means after the last
			// item.
			if (insertIndex < 0)
			{
				insertIndex = 0;
			}
			else if (insertIndex > collection.Count)
			{
				insertIndex = collection.Count;
			}

			int oldIndex = collection.IndexOf(scenario);
			// Dropping an item just before or just after itself leaves the order unchanged. Moving
			// down subtracts one because the item's removal shifts later items left: in A,B,C,D,
			// dragging A to insert index 3 (before D) moves it to index 2, giving B,C,A,D;
			// dragging D to index 1 gives A,D,B,C.
			if (oldIndex != -1 && oldIndex != insertIndex && oldIndex + 1 != insertIndex)
			{
				collection.Move(oldIndex, insertIndex > oldIndex + 1 ? insertIndex - 1 : insertIndex);
			}

			UpdatePositions(collection);
		}

		/// <summary>
		/// Renumbers positions 1..Count from collection order, so the first item in the grid always
		/// gets position 1, then notifies the site and marks the dialog edited.
		/// </summary>
		private void UpdatePositions(ObservableCollection<SiteScenario> collection)
		{
			for (int i = 0; i < collection.Count; i++)
			{
				collection[i].Position = i + 1;
			}
			Site.NotifySortedSiteScenariosChanged();
			DialogEdited = true;
		}

		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Remove the minimize box from the window style
			nint hwnd = new WindowInteropHelper(this).Handle;
			// The style read from window index -16 is masked with -131073, which clears exactly
			// one bit and keeps all others, then written back.
			long value = GetWindowLong(hwnd, -16);
			_ = SetWindowLong(hwnd, -16, (int)(value & -131073));

			_ = (Grid)Template.FindName("rootGrid", this);
			IsQuickInputEnabled = false;

			// The ID list lives on ValidatedIDBox rather than this dialog, so it is emptied, or
			// created, and refilled with the site's scenario IDs on every load.
			if (ValidatedIDBox.SiteScenarioIDsCollection != null)
			{
				ValidatedIDBox.SiteScenarioIDsCollection.Clear();
			}
			else
			{
				ValidatedIDBox.SiteScenarioIDsCollection = new List<string>();
			}
			ValidatedIDBox.ClearPreviousText();

			if (this.Site.SortedSiteScenarios != null && this.Site.SortedSiteScenarios.Count() > 0)
			{
				SelectedSiteScenario = Site.SelectedSiteScenario;
				foreach (SiteScenario scenario in Site.SortedSiteScenarios)
				{
					ValidatedIDBox.SiteScenarioIDsCollection.Add(scenario.ID);
				}
			}

			// The volume type decides which selection gets the scenario, and that setter then sets
			// the Analyse flags and SelectedSiteScenario.
			if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.NominatedLocations)
			{
				// load custom volumes
				SelectedCustomScenario = SelectedSiteScenario;
			}
			else
			{
				// load local volumes
				SelectedDefaultScenario = SelectedSiteScenario;
			}
		}

		protected override bool DoValidateChanges()
		{
			// Accepting is blocked while any nominated-locations scenario has no selected volume
			// bin; the user gets an error box and the dialog stays open.
			if (Site.SortedSiteScenarios.Any((SiteScenario s) => s.VolumeType == enumSISiteScenarioVolumeTypes.NominatedLocations && s.SelectedVolumeBin == null))
			{
				string message = TryFindResource("dialogtextVehVolInvalidScenarioError") as string;
				string title = TryFindResource("dialogtextScenarioErrorCaption") as string;
				this.showErrorMessage(message, title);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Create the command to create a new site scenario
		///
		/// Adds the new scenario to the Site's scenarios and SortedSiteScenarios
		/// Also logs the new ID in ValidatedIDBox for validated text box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void commandCreateNewSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// New scenarios always use nominated locations and a numeric ID suffix, and become the
			// custom selection, which also marks them as the only analysed scenario.
			SiteScenario siteScenario = Site.CreateSiteScenario(enumSISiteScenarioVolumeTypes.NominatedLocations, enumSIIDSuffixOptions.Number);
			SelectedCustomScenario = siteScenario;
			ValidatedIDBox.SiteScenarioIDsCollection.Add(siteScenario.ID);

			Site.NotifySortedSiteScenariosChanged();
			DialogEdited = true;
		}

		private void commandCreateNewSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Creating needs the project to have volume-bin folders with at least one bin in them.
			if (Site != null && Site.Scenarios != null && Site.Project.HasSiteVolumeBinFolders && Site.Project.SortedSiteVolumeBins.Any())
			{
				e.CanExecute = true;
				return;
			}
			e.CanExecute = false;
		}

		/// <summary>
		/// Delete the selected custom site scenario from the Site's scenarios and SortedSiteScenarios
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void commandDeleteSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// A scenario referenced by any network-site scenario in any network that uses this
			// site cannot be deleted; the user is told why and nothing changes.
			if (Site.IsUsedInNetwork)
			{
				var nsSelectedForDeletion = Site.NetworkSites
					.Select(ns => ns.Network)
					.SelectMany(n => n.Scenarios)
					.SelectMany(ns => ns.NetworkSiteScenarios)
					.Where(nss => nss.SiteScenario == Site.SelectedSiteScenario);

				if (nsSelectedForDeletion.Any())
				{
					showErrorMessage(Application.Current.TryFindResource("msgboxtextDeleteSiteScenarioUsedInNetworkScenarioWarning") as string, TryFindResource("dialogtextScenarioErrorCaption") as string);
					return;
				}
			}

			// Picks the next selection before deleting: with more than one custom scenario, the
			// one just above the deleted one, so position 3 leads to position 2, and position 1
			// leads to position 0, which goes to the default selection. Otherwise position 1 is
			// looked up.
			var delScenario = SelectedCustomScenario;
			var delPosition = delScenario.Position;
			int newPosition = 1;

			if (Site.SortedCustomSiteScenariosCollection.Count() > 1 && delPosition > 0)
			{
				newPosition = delPosition - 1;
			}

			var scenarios = new List<SiteScenario> { delScenario };

			Site.DeleteSiteScenarios(scenarios);

			foreach (var m in scenarios)
			{
				// Deleted IDs leave the validated ID list so they can be reused by new scenarios.
				ValidatedIDBox.SiteScenarioIDsCollection.Remove(m.ID); // the ID box should be cleaned after successfully deleting a scenario in the grid
			}

			// If no scenario holds the target position, FirstOrDefault yields null and
			// SelectedCustomScenarioChanged falls back to the first sorted scenario.
			if (newPosition > 0)
			{
				SelectedCustomScenario = Site.SortedSiteScenarios.FirstOrDefault(m => m.Position == newPosition);
			}
			else
			{
				SelectedDefaultScenario = Site.SortedSiteScenarios.FirstOrDefault(m => m.Position == newPosition);
			}

			Site.NotifySortedSiteScenariosChanged();
			DialogEdited = true;
		}

		private void commandDeleteSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Scenarios at position 0 cannot be deleted, and a selected scenario is required.
			if (Site != null && Site.Scenarios != null && Site.Scenarios.Count() > 0 && Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.Position != 0)
			{
				e.CanExecute = true;
				return;
			}
			e.CanExecute = false;
		}

		private void commandCloneSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            // Clones whichever of the custom or default selection is set, using the user's naming,
            // ID and placement options, and selects the clone as custom.
            var selectedScenario = SelectedCustomScenario ?? SelectedDefaultScenario;
            var clonedScenario = Site.CloneSiteScenario(selectedScenario, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option);

            ValidatedIDBox.SiteScenarioIDsCollection.Add(clonedScenario.ID);
			SelectedCustomScenario = clonedScenario;
			Site.NotifySortedSiteScenariosChanged();
			DialogEdited = true;
		}

		/// <summary>
		/// Re-reads the site's selected scenario and sets the volume panel mode from its volume
		/// type; for nominated locations the first sorted volume bin becomes the selected one.
		/// </summary>
		private void UpdateSelectedSiteScenariosAndVolumeBins()
		{
			Site.NotifySelectedSiteScenarioChanged();
			SelectedSiteScenario = Site.SelectedSiteScenario;
			if (SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.NominatedLocations)
			{
				SelectedSiteScenarioVolumeBin = null;
				volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
				volumesSlidePanel.Refresh();
				return;
			}
			SelectedSiteScenarioVolumeBin = SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault();
			volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
			volumesSlidePanel.Refresh();
		}

		private void commandCloneSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Cloning is disabled for local-volume scenarios.
			if (Site != null && Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.LocalVolumes && Site.Scenarios != null && Site.Scenarios.Count() > 0)
			{
				e.CanExecute = true;
				return;
			}
			e.CanExecute = false;
		}

        /// <summary>
        /// Moves the selected custom scenario one row up in the grid's collection, then renumbers;
        /// e.g. position 3 sits at index 2 and moves to index 1, ending at position 2.
        /// </summary>
        private void commandMoveUpSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            moved = true;
            _ = SelectedCustomScenario;
            ObservableCollection<SiteScenario> observableCollection = customScenarioGrid.ItemsSource as ObservableCollection<SiteScenario>;
            int num = observableCollection.IndexOf(SelectedCustomScenario);
            observableCollection.Move(num, num - 1);
            UpdatePositions(observableCollection);
            moved = false;
        }

        private void commandMoveUpSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a selected scenario above position 1.
            if (Site != null && Site.SelectedSiteScenario != null 
                && Site.Scenarios != null && Site.Scenarios.Count() > 0
                && Site.SelectedSiteScenario.Position > 1)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Moves the selected custom scenario one row down in the grid's collection, then renumbers
        /// all positions.
        /// </summary>
        private void commandMoveDownSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            moved = true;
            _ = SelectedCustomScenario;
            ObservableCollection<SiteScenario> observableCollection = customScenarioGrid.ItemsSource as ObservableCollection<SiteScenario>;
            int num = observableCollection.IndexOf(SelectedCustomScenario);
            observableCollection.Move(num, num + 1);
            UpdatePositions(observableCollection);
            moved = false;
        }

        private void commandMoveDownSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires the selected position to be non-zero and different from the count of sorted
            // scenarios minus one.
            if (Site != null && Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.Position != 0
                && Site.Scenarios != null && Site.Scenarios.Count() > 0
                && Site.SelectedSiteScenario.Position != Site.SortedSiteScenarios.Count() - 1)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }

        private void Combobox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        /// <summary>
        /// Enables quick input when the previously focused control is on the same tab as the button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only when the button and the previously focused control share
            // the same TabItem ancestor; if neither is inside a tab both ancestors are null and
            // the test also passes.
            if (PreviousFocusedControl != null)
            {
                if (PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
                {
                    IsQuickInputEnabled = true;
                    return;
                }
            }
            IsQuickInputEnabled = false;
        }

        /// <summary>
        /// Remove add-buttons focus border when there is no previous control to be focused is maintained
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Forgetting the previous control means the next button focus disables quick input
            // until another control is focused.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
        }

        /// <summary>
        /// Select the scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }

        private void SiteScenario_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the analyse checkbox under the mouse and handles the click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere inside an analyse checkbox only ever checks it; an already checked
            // box is left as is. Marking the event handled stops the grid from handling the same
            // click.
            var origin = e.OriginalSource as DependencyObject;
            var checkbox = origin.FindAncestor<CheckBox>();

            if (checkbox != null)
            {
                var curCheck = checkbox.IsChecked;

                if (!curCheck.Value)
                {
                    checkbox.IsChecked = true;
                }

                e.Handled = true;
            }
        }

        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns early when no control had focus before the button; otherwise it reads that
            // control's current item and binding path without changing anything.
            string path = "";
            if (PreviousFocusedControl == null)
            {
                return;
            }
            if (PreviousFocusedControl.DataContext is IEnumerable)
            {
                _ = CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
            }
            else
            {
                _ = PreviousFocusedControl.DataContext;
            }
            if (PreviousFocusedControl is ComboBox)
            {
                path = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedItemProperty).Path.Path;
            }
            _ = path == nameof(SiteScenario);
        }

        /// <summary>
        /// Opens the button's context menu anchored to ButtonViewDisplays.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = ButtonViewDisplays;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Shows movement IDs slide panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }


        /// <summary>
        /// Shows site layout slide panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        /// <summary>
        /// Shows volumes slide panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemVolumes_Click(object sender, RoutedEventArgs e)
        {
            volumesSlidePanel.IsSelected = true;
            volumesSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        /// <summary>
        /// Shows linked scenarios slide panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemLinkedScenarios_Click(object sender, RoutedEventArgs e)
        {
            linkedScenariosSlidePanel.IsSelected = true;
        }

        /// <summary>
        /// Shows the LinkVolumeBinDialog to link or unlink site scenarios and volume bins,
        /// then refreshes the volumes shown for the selected scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandLinkVolumeBin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs the link dialog modally with this site; a cancelled link dialog leaves this
            // dialog untouched.
            LinkVolumeBinDialog linkDialog = new LinkVolumeBinDialog() { Owner = this, Site = Site };
            linkDialog.ShowDialog();
            if (linkDialog.DialogResult != true)
            {
                return;
            }

            Site.NotifySelectedSiteScenarioChanged();
            Site.NotifySortedSiteScenariosChanged();

            // Repeats the preview logic of SelectedSiteScenarioChanged, but refreshes only the
            // volumes panel, and leaves SiteInternal unchanged when the scenario's first link has
            // no volume bin.
            if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.LocalVolumes)
            {
                SiteInternal = null;
                IsShowLocalVolumes = true;
                volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    volumesSlidePanel.Refresh();
                }), DispatcherPriority.Loaded);
            }
            else
            {
                SiteVolumeBin volumeBin = null;
                var firstScenarioVolumeBin = SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault();
                if (firstScenarioVolumeBin != null)
                {
                    volumeBin = firstScenarioVolumeBin.VolumeBin;
                }

                if (volumeBin != null)
                {
                    Site siteClone = Site.Clone(Site.Project.SiteVolumeBinFolders.SelectMany(o => o.VolumeBins).ToDictionary(b => b.SiteVolumeBin_id));
                    siteClone.Model = Site.Model;
                    siteClone.CurrentMC = Movement_class.All;
                    Site.UpdateInternalSiteVolumesAndFactorsFromVolumeBin(siteClone, volumeBin); // clone and update with selected volume bin

                    SiteInternal = siteClone;
                    IsShowLocalVolumes = false;
                    volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        volumesSlidePanel.Refresh();
                    }), DispatcherPriority.Loaded);
                }
            }

            // Marks this dialog edited after any accepted link change.
            SetValue(MasterDialog.DialogEditedProperty, true);
        }

        /// <summary>
        /// Linking is possible when the selected scenario does not use local volumes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandLinkVolumeBin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Linking needs at least one scenario and a selected scenario that does not use local
            // volumes.
            if (Site != null && Site.Scenarios != null && Site.Scenarios.Count() > 0 && Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.LocalVolumes)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }


        /// <summary>
        /// Helper method to bring up error dialog
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="title"></param>
        private void showErrorMessage(string msg, string title)
        {
            // Shows an OK-only message box with the stop icon.
            MessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }


        /// <summary>
        /// Can perform import scenario if another site contains at least one custom scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandImportSiteScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //If a site has been selected that has custom scenarios, then import, else cannot import
            if (Site != null && Site.SiteFolder.Project.AllSites.Any(s => s != Site && s.SortedCustomSiteScenarios.Any()))
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Opens the ImportSiteScenarioDialog and refreshes the scenarios when it is accepted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commandImportSiteScenario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ImportSiteScenarioDialog importDialog = new ImportSiteScenarioDialog() { Owner = this, Site = Site };
            importDialog.ShowDialog();
            bool? dialogResult = importDialog.DialogResult;
            // Only an accepted import refreshes the scenario views and marks the dialog edited.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                Site.NotifySelectedSiteScenarioChanged();
                Site.NotifySortedSiteScenariosChanged();
                SetValue(MasterDialog.DialogEditedProperty, true);
            }
        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // Works as a toggle: with a slide panel showing, every panel is deselected; otherwise
            // the linked scenarios panel is opened.
            if (IsSlidePanelVisible == true)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                volumesSlidePanel.IsSelected = false;
                linkedScenariosSlidePanel.IsSelected = false;
            }
            else
            {
                linkedScenariosSlidePanel.IsSelected = true;
            }
        }

        #endregion
    }
}
