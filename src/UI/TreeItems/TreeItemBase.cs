/*
 * Base WPF tree node for the project tree; derived node types supply the data object, and this
 * class turns Enter or a left click into a modal editing dialog. ShowDialog checks the license,
 * then runs the version and items-source hooks, and asks the item to create its dialog. It hands
 * the dialog the node's site, network, route, assign scheme or volume bin, and after the dialog
 * closes it clears those references and bindings and refocuses the active tab. The volume-store
 * cases depend on the shared Is_Assign_Volume_Mode user setting. Private guards check the most
 * recent output set's analysis flag before report-style actions and warn when it is set.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TreeItems.AssignItems;
using AlroVex.SI.UI.TreeItems.NetworkItems;
using AlroVex.SI.UI.TreeItems.RouteItems;
using AlroVex.SI.UI.TreeItems.SiteItems;
using AlroVex.SI.UI.TreeItems.VolumeStoreItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.TreeItems
{
	public class TreeItemBase : TreeViewItem
	{
		static TreeItemBase()
		{
			// Makes WPF look up the default style keyed by TreeItemBase rather than the inherited
			// TreeViewItem key, so templates defined for this type are applied to every derived
			// node.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeItemBase), new FrameworkPropertyMetadata(typeof(TreeItemBase)));
		}

		[SuppressMessage("ReSharper", "PublicConstructorInAbstractClass")]
		public TreeItemBase()
		{
			// This runs in the base constructor, before any derived constructor body, so
			// CreateChildTreeItems cannot rely on state that the derived constructor assigns.
			if (this is ITreeItemParent senior)
			{
				// create child items for every instance of the class that implements this interface
				senior.CreateChildTreeItems();
			}
		}

		public UserSettings.StandardReportSetting StandardReportSettings
		{
			get; set;
		}

		public Options_MovementDisplay MovementDisplayOptions
		{
			get; set;
		}

		public Options_LaneDisplay LaneDisplayOptions
		{
			get; set;
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Both image properties default to null: the left one explicitly, and the right one
		/// because it is registered without metadata and its type is a reference type.
		/// </summary>
		public static readonly DependencyProperty LeftSmallImageProperty = DependencyProperty.Register("LeftSmallImage",
			typeof(ImageSource),
			typeof(TreeItemBase), new PropertyMetadata(null));

		public static readonly DependencyProperty RightSmallImageProperty = DependencyProperty.Register("RightSmallImage",
			typeof(ImageSource),
			typeof(TreeItemBase));

		public ImageSource LeftSmallImage
		{
			get => (ImageSource)GetValue(LeftSmallImageProperty);
			set => SetValue(LeftSmallImageProperty, value);
		}

		public ImageSource RightSmallImage
		{
			get => (ImageSource)GetValue(RightSmallImageProperty);
			set => SetValue(RightSmallImageProperty, value);
		}

		/// <summary>
		/// Backing field for the Parent below, which hides FrameworkElement.Parent; callers holding
		/// a TreeItemBase reference see this field, while code typed as FrameworkElement still sees
		/// the WPF logical parent.
		/// </summary>
		private TreeItemBase _parent;

		// ReSharper disable once PropertyHidesOverridden
		public TreeItemBase Parent
		{
			get => _parent;
			protected set => _parent = value;
		}

		/// <summary>
		/// The four header flags all default to false and are plain dependency properties with no
		/// change callbacks here, so any effect they have comes from styles or bindings.
		/// </summary>
		public static readonly DependencyProperty HeaderEditableProperty =
			DependencyProperty.Register("HeaderEditable", typeof(bool), typeof(TreeItemBase), new PropertyMetadata(false));

		public static readonly DependencyProperty HeaderEditingProperty =
			DependencyProperty.Register("HeaderEditing", typeof(bool), typeof(TreeItemBase), new PropertyMetadata(false));

		public static readonly DependencyProperty HeaderWithBreakLineProperty =
			DependencyProperty.Register("HeaderWithBreakLine", typeof(bool), typeof(TreeItemBase), new PropertyMetadata(false));

		public static readonly DependencyProperty HeaderWithBottomBreakLineProperty =
			DependencyProperty.Register("HeaderWithBottomBreakLine", typeof(bool), typeof(TreeItemBase), new PropertyMetadata(false));

		public bool HeaderEditable
		{
			get => (bool)GetValue(HeaderEditableProperty);
			set => SetValue(HeaderEditableProperty, value);
		}

		public bool HeaderEditing
		{
			get => (bool)GetValue(HeaderEditingProperty);
			set => SetValue(HeaderEditingProperty, value);
		}

		public bool HeaderWithBreakLine
		{
			get => (bool)GetValue(HeaderWithBreakLineProperty);
			set => SetValue(HeaderWithBreakLineProperty, value);
		}

		public bool HeaderWithBottomBreakLine
		{
			get => (bool)GetValue(HeaderWithBottomBreakLineProperty);
			set => SetValue(HeaderWithBottomBreakLineProperty, value);
		}

		/// <summary>
		/// Function only for input file
		/// </summary>
		protected virtual bool CheckVersionCompatibilityForInput()
		{
			// Each node kind checks the model object it edits; route nodes check their route's
			// network. For volume-store nodes, the assign-volume mode setting picks
			// AssignVolumeBin or SiteVolumeBin, and a null bin skips the check. The method returns
			// true on every path, so failures surface only as exceptions, which ShowDialog catches
			// and reports.
			if (this is TreeItemSiteBase siteBase)
			{
				siteBase.Site.CheckVersionCompatibilityForInput();
			}
			else if (this is TreeItemNetworkBase nwBase)
			{
				
				nwBase.Network.CheckVersionCompatibilityForInput();
			}
			else if (this is TreeItemRouteBase routeBase)
			{
				routeBase.Route.Network.CheckVersionCompatibilityForInput();
			}
			else if (this is TreeItemVolumeStoreBase siteVolBase && !Classes.UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode)
			{
				if (siteVolBase.SiteVolumeBin != null)
				{
					siteVolBase.SiteVolumeBin.CheckVersionCompatibilityForInput();
				}
			}
			else if (this is TreeItemVolumeStoreBase aVolBase && Classes.UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode)
			{
				if (aVolBase.AssignVolumeBin != null)
				{
					aVolBase.AssignVolumeBin.CheckVersionCompatibilityForInput();
				}
			}
			return true;
		}

		// call it before showing a dialog and do not call it in Dialog Constructor
		protected virtual void CheckItemsSource()
		{
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			
			// Only dialog-capable items consume Enter; every other key, and Enter on other items,
			// goes to the base handler so normal tree keyboard navigation keeps working.
			if (e.Key == Key.Enter && this is ITreeItemDialogBase)
			{
				ShowDialog();
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Dialog items return early, so an item that is both a dialog item and a parent never
            // toggles its expansion on click.
            if (this is ITreeItemDialogBase)
            {
                //a single click opens the dialog
                ShowDialog();
                e.Handled = true;
                return;
            }
            // For parent nodes, clicking an item that is already selected flips IsExpanded, giving
            // single-click expand and collapse.
            if (IsSelected && this is ITreeItemParent)
            {
                IsExpanded = !IsExpanded;
            }
        }

		protected TabItemsManager TabItemsManager => (Application.Current.MainWindow as MainWindow).TabItemsManager;

		private void showErrorMessage(string msg)
		{
            System.Windows.MessageBox.Show(msg, "Scheme Demand Error", MessageBoxButton.OK, MessageBoxImage.Warning);
		}

		private void ShowDialog()
		{
            // The license check comes first: when unlicensed, the user gets a warning and no
            // dialog is created, so the finally block below is never entered.
            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
				ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);
				return;
			}

			// Declared outside the try so the finally block can see how far the attempt got and
			// clean up.
			MasterSIProjectDBBasedDialog dialog = null;
			TabItemBase activeTab = null;
			bool isShown = false;

			try
			{
                // Both hooks run before the dialog exists; an exception here is reported, and
                // because dialog is still null, cleanup only refocuses the active tab.
                CheckVersionCompatibilityForInput();
                CheckItemsSource();

                dialog = ((ITreeItemDialogBase)this).CreateDialog();
				// A null dialog means the item has nothing to open; the return still passes
				// through finally.
				if (dialog == null)
				{
					return;
				}

				// The casts assume CreateDialog returns the dialog subclass matching the node
				// kind; a mismatch throws InvalidCastException, which the general catch reports.
				// The assign-mode volume branch must stay before the plain volume branch, or the
				// mode would never be seen.
				if (this is TreeItemSiteBase)
				{
					Site site = ((TreeItemSiteBase)this).Site;
					// Movement control data is reset only for the phasing, lane movement and
					// priorities dialogs, and only while it has not yet been initiated.
					if (site.IsMovControlDataInitiated == false && (dialog is PhasingTimingDialog || dialog is LaneMovementsDialog || dialog is PrioritiesDialog))
					{
						site.ResetMovControlData();
					}
					((MasterSiteBasedDialog)dialog).Site = site;
				}
				else if (this is TreeItemNetworkBase)
				{
					((MasterNetworkBasedDialog)dialog).Network = ((TreeItemNetworkBase)this).Network;
				}
				else if (this is TreeItemRouteBase)
				{
					((MasterRouteBasedDialog)dialog).Route = ((TreeItemRouteBase)this).Route;
				}
				else if (this is TreeItemAssignBase)
				{
					((MasterAssignBasedDialog)dialog).AssignScheme = ((TreeItemAssignBase)this).AssignScheme;
				}
				else if (this is TreeItemVolumeStoreBase && UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode)
				{
					((MasterVolumeStoreBasedDialog)dialog).AssignVolumeBin = ((TreeItemVolumeStoreBase)this).AssignVolumeBin;
				}
				else if (this is TreeItemVolumeStoreBase)
				{
					((MasterVolumeStoreBasedDialog)dialog).SiteVolumeBin = ((TreeItemVolumeStoreBase)this).SiteVolumeBin;
				}

                // Owning the dialog by the main window keeps it above that window; ShowDialog
                // blocks until the dialog closes, and only then is isShown set.
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();
				isShown = true;
			}
			catch (NullReferenceException exc)
			{
				// Uses the localized resource text when present, otherwise the exception's own
				// message.
				System.Windows.MessageBox.Show((Application.Current.TryFindResource("msgboxtextNullReferenceException") as string) ?? exc.Message);
			}
			catch (Exception ex)
			{
                
                ShowErrorMessage(ex.Message);
            }
			finally
			{
				// Cleanup has its own try so that a failure while closing, clearing or refocusing
				// does not escape the key or mouse handler that called ShowDialog.
				try
				{
                    // clean up the dialog
                    if (dialog != null)
					{
						// Close is attempted only for a dialog that was created but never shown or
						// failed while showing; a shown modal dialog is already closed.
						if (!isShown)
						{
							try
							{
								dialog.Close();
							}
							catch
							{
								// the dialog may not be closable
							}
						}

						// Clearing command bindings and data bindings, and then nulling the model
						// reference below, leaves the finished dialog holding no reference to the
						// node's model object. The branch order mirrors the assignment above;
						// assign dialogs also drop their SelectedNetwork.
						dialog.CommandBindings.Clear();
						BindingOperations.ClearAllBindings(dialog);

						if (this is TreeItemSiteBase)
						{
							((MasterSiteBasedDialog)dialog).Site = null;
						}
						else if (this is TreeItemNetworkBase)
						{
							((MasterNetworkBasedDialog)dialog).Network = null;
						}
						else if (this is TreeItemRouteBase)
						{
							((MasterRouteBasedDialog)dialog).Route = null;
						}
						else if (this is TreeItemAssignBase)
						{
							((MasterAssignBasedDialog)dialog).SelectedNetwork = null;
							((MasterAssignBasedDialog)dialog).AssignScheme = null;
						}
						else if (this is TreeItemVolumeStoreBase && UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode)
						{
							((MasterVolumeStoreBasedDialog)dialog).AssignVolumeBin = null;
						}
						else if (this is TreeItemVolumeStoreBase)
						{
							((MasterVolumeStoreBasedDialog)dialog).SiteVolumeBin = null;
						}
					}

                    //getting tab selected again
                    activeTab = ((MainWindow)Application.Current.MainWindow).TabControlManager.SelectedTabManager.ActiveTab;

					// After a modal dialog, keyboard focus is sent back to the active tab's
					// content, including on error paths.
					if (activeTab != null)
					{
						activeTab.FocusOnContent();
					}
				}
				catch (Exception )
				{
					// whatever happens we need to continue 
				}
			}
		}

		private void ShowWarningMessage(string msg)
		{
			// Warning boxes are owned by the main window and take their caption from the resource
			// dictionary.
			MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK,
				MessageBoxImage.Warning);
		}

		private void ShowErrorMessage(string msg)
		{
			MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK,
				MessageBoxImage.Error);
		}

		private bool CheckGraph(NetworkCCG ccg)
		{
			// Uses the output set of the first sorted network site. Any flag above zero is
			// appended to the resource key, e.g. flag 2 looks up "reportNetworkGraphsException_2",
			// which is formatted with the CCG name as {0}. A null output set, or a flag of zero or
			// less, passes.
			var oSet = ccg.SortedNetworkSites.FirstOrDefault().SiteOutputset;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					string s = TryFindResource("reportNetworkGraphsException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, ccg.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckVariableRun(NetworkCCG ccg)
		{
			// Same pattern as the graph check, but with the variable-run key prefix.
			var oSet = ccg.SortedNetworkSites.FirstOrDefault().SiteOutputset;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					var s = TryFindResource("reportNetworkVariableRunException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, ccg.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckGraph(Site site)
		{
			// Single-site variant that reads the site's most recent output set and uses the
			// non-network key prefix.
			var oSet = site.Outputset_Mostrecent;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					var s = TryFindResource("reportGraphsException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, site.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckVariableRun(Site site)
		{
			// Same as the site graph check, with the variable-run resource prefix.
			var oSet = site.Outputset_Mostrecent;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					var s = TryFindResource("reportVariableRunException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, site.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckMultiSeq(Site site)
		{
			// Fails only when an output set exists but holds no multisequence analyses; the
			// resource key suffix is fixed at 1. A site with no output set passes.
			var oSet = site.Outputset_Mostrecent;
			if (oSet != null)
			{
				if (!oSet.Output_multisequence_analyses.Any<Output_multisequence_analysis>())
				{
					var s = TryFindResource("reportMultiSequenceException_1") as string;
					ShowWarningMessage(string.Format(s, site.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckGraph(NetworkSite nwSite)
		{
			// Network-site variants read the site's own output set but share the network key
			// prefixes used by the CCG checks.
			var oSet = nwSite.SiteOutputset;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					var s = TryFindResource("reportNetworkGraphsException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, nwSite.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckVariableRun(NetworkSite nwSite)
		{
			var oSet = nwSite.SiteOutputset;
			if (oSet != null)
			{
				if (oSet.Analysis_method_flag > 0)
				{
					var s = TryFindResource("reportNetworkVariableRunException_" + oSet.Analysis_method_flag) as string;
					ShowWarningMessage(string.Format(s, nwSite.Name));
					return false;
				}
			}
			return true;
		}

		private bool CheckMultiSeq(NetworkSite nwSite)
		{
			var oSet = nwSite.SiteOutputset;
			if (oSet != null)
			{
				var move = oSet.Output_multisequence_analyses;
				if (!move.Any())
				{
					// Unlike the other guards, this message is built in code rather than from
					// resources, with the site name, a colon and a line break before the text.
					var msg = $"{nwSite.Name}:{Environment.NewLine}Multiple Sequence Analysis is not available.";
					ShowWarningMessage(msg);
					return false;
				}
			}

			return true;

		}
	}
}
