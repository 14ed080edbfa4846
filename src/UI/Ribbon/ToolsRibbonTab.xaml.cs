/*
 * Ribbon tab whose commands open category and user report template dialogs, compare the inputs or
 * outputs of two sites, networks or routes, and reassign duplicate unique IDs. Every CanExecute
 * handler reads the licensing singleton's IsLicensed value, so all of these commands are disabled
 * when the application is unlicensed. Executed handlers show a modal dialog owned by MainWindow,
 * usually handing it the current Project, and then read the user's choices once the dialog closes.
 * The comparison handlers capture the active tab group first and then pass a lambda to
 * TabItemsManager.OpenReports, which opens or reuses the matching comparison tab. The constructor
 * loads the XAML and then registers all bindings on the MainWindow class.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.TabItems.Route;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.GUIResources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class ToolsRibbonTab : BaseSIRibbonTab
    {
		#region Commands

		/// <summary>
		/// The commands are static, so ribbon controls and the MainWindow class bindings share the
		/// same instances. The string names each command, and the owner type is this tab.
		/// </summary>
		public static RoutedCommand ApplicationManageCategoriesCommand = new RoutedCommand("ManageCategories", typeof(ToolsRibbonTab));
		public static RoutedCommand ApplicationImportCategoriesCommand = new RoutedCommand("ImportCategories", typeof(ToolsRibbonTab));
		public static RoutedCommand ApplicationExportCategoriesCommand = new RoutedCommand("ExportCategories", typeof(ToolsRibbonTab));

		public static RoutedCommand ApplicationDefineUserReportTemplateCommand = new RoutedCommand("DefineUserReportTemplate", typeof(ToolsRibbonTab));
		public static RoutedCommand ApplicationImportUserReportTemplateCommand = new RoutedCommand("ImportUserReportTemplate", typeof(ToolsRibbonTab));
		public static RoutedCommand ApplicationExportUserReportTemplateCommand = new RoutedCommand("ExportUserReportTemplate", typeof(ToolsRibbonTab));

		public static RoutedCommand SiteInputComparisonCommand = new RoutedCommand("SiteInputComparison", typeof(ToolsRibbonTab));
		/// <summary>
		/// Unlike its siblings, this command is a readonly RoutedUICommand, so it also carries the
		/// display text "Network Input Compare" that a bound control can show.
		/// </summary>
		public static readonly RoutedUICommand NetworkInputCompareCommand = new RoutedUICommand("Network Input Compare", "NetworkInputCompare", typeof(ToolsRibbonTab));
		public static RoutedCommand NetworkOutputComparisonCommand = new RoutedCommand("NetworkOutputComparison", typeof(ToolsRibbonTab));
		public static RoutedCommand SiteOutputComparisonCommand = new RoutedCommand("SiteOutputComparison", typeof(ToolsRibbonTab));
        public static RoutedCommand RouteOutputComparisonCommand = new RoutedCommand("RouteOutputComparison", typeof(ToolsRibbonTab));
        public static RoutedCommand UniqueIDsCommand  = new RoutedCommand("UniqueIDsCommand", typeof(ToolsRibbonTab));
        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent loads the tab's XAML. The command bindings are registered
        /// afterwards.
        /// </summary>
        public ToolsRibbonTab()
        {
            InitializeComponent();

            CreateCommandBindings();
        }
        #endregion

        #region Command bindings, CanExecute and Executed code

        /// <summary>
        /// The bindings are registered on the MainWindow class rather than on this tab, so the
        /// commands work wherever they route through a MainWindow. The handlers are instance
        /// delegates of this tab, so they use this tab's Project and MainWindow properties.
        /// </summary>
        private void CreateCommandBindings()
		{
			// These bindings take effect when the main window has focus

			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationManageCategoriesCommand, commandApplicationManageCategories_Executed, commandApplicationManageCategories_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationImportCategoriesCommand, commandApplicationImportCategories_Executed, commandApplicationImportCategories_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationExportCategoriesCommand, commandApplicationExportCategories_Executed, commandApplicationExportCategories_CanExecute));

			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationDefineUserReportTemplateCommand, commandApplicationDefineUserReportTemplate_Executed, commandApplicationDefineUserReportTemplate_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationImportUserReportTemplateCommand, commandApplicationImportUserReportTemplate_Executed, commandApplicationImportUserReportTemplate_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ApplicationExportUserReportTemplateCommand, commandApplicationExportUserReportTemplate_Executed, commandApplicationExportUserReportTemplate_CanExecute));

			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(SiteInputComparisonCommand, commandSiteInputComparison_Executed, commandSiteInputComparison_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(NetworkInputCompareCommand, commandNetworkInputCompare_Executed, commandNetworkInputCompare_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(NetworkOutputComparisonCommand, commandNetworkOutputComparison_Executed, commandNetworkOutputComparison_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(SiteOutputComparisonCommand, commandSiteOutputComparison_Executed, commandSiteOutputComparison_CanExecute));
			CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(RouteOutputComparisonCommand, commandRouteOutputComparison_Executed, commandRouteOutputComparison_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(UniqueIDsCommand, commandUniqueIDs_Executed, commandUniqueIDs_CanExecute));
        }

        #region Application functions

        private void commandApplicationDefineUserReportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// GetValue returns an object, and the cast unboxes it, so the property value must be a
			// boxed bool. The same license check is repeated in every CanExecute handler below.
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandApplicationDefineUserReportTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The command parameter selects the template type and must be non-null, because Equals
			// is called on it. Any value other than "Site", "Network" or "Route" does nothing.
			if (e.Parameter.Equals("Site"))
			{
                DefineUserReportTemplateDialog defineUserReportTemplateDialog;

				// The enum value is cast to int because TemplateType takes an int. Owner makes the
				// dialog modal over the main window.
				defineUserReportTemplateDialog = new DefineUserReportTemplateDialog()
				{
					Owner = this.MainWindow,
					Project = this.Project,
					TemplateType = (int)enumSIUserReportTemplateTypes.SiteUserReportTemplate
				};

				// ShowDialog blocks until the dialog closes, and its result is ignored. The
				// Network and Route branches below differ only in the template type they pass.
				defineUserReportTemplateDialog.ShowDialog();
			}
			else if (e.Parameter.Equals("Network"))
			{
                DefineUserReportTemplateDialog defineUserReportTemplateDialog;

				defineUserReportTemplateDialog = new DefineUserReportTemplateDialog()
				{
					Owner = this.MainWindow,
					Project = this.Project,
					TemplateType = (int)enumSIUserReportTemplateTypes.NetworkUserReportTemplate
				};

				defineUserReportTemplateDialog.ShowDialog();
			}
			else if (e.Parameter.Equals("Route"))
			{
                DefineUserReportTemplateDialog defineUserReportTemplateDialog;

				defineUserReportTemplateDialog = new DefineUserReportTemplateDialog()
				{
					Owner = this.MainWindow,
					Project = this.Project,
					TemplateType = (int)enumSIUserReportTemplateTypes.RouteUserReportTemplate
				};

				defineUserReportTemplateDialog.ShowDialog();
			}
		}

		private void commandApplicationImportUserReportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}


		private void commandApplicationImportUserReportTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            Microsoft.Win32.OpenFileDialog importUserReportTemplateFileDialog;

            // The filter and title come from resources. The "as String" cast gives null when
            // TryFindResource finds no resource or finds a value that is not a string.
            importUserReportTemplateFileDialog = new Microsoft.Win32.OpenFileDialog()
			{
				Multiselect = false,
				Filter = this.TryFindResource("stringImportUserReportTemplateFileDialogFilter") as String,
				Title = this.TryFindResource("dialogTitleImportUserReportTemplate") as String
			};

			// ShowDialog returns a bool?, so "== true" treats both Cancel (false) and null as no
			// file chosen.
			if (importUserReportTemplateFileDialog.ShowDialog() == true)
			{
				// The template collection is checked right after construction, once FileName is
				// set and before the dialog is shown.
				ImportUserReportTemplateDialog importUserReportTemplateDialog = new ImportUserReportTemplateDialog()
				{
					FileName = importUserReportTemplateFileDialog.FileName,
					Owner = this.MainWindow
				};

				// The import dialog is shown only when the collection is non-null and holds at
				// least one template; otherwise the command ends silently.
				if (importUserReportTemplateDialog.UserReportTemplateCollection != null && importUserReportTemplateDialog.UserReportTemplateCollection.Any())
				{
					importUserReportTemplateDialog.ShowDialog();
				}
			}
		}

		private void commandApplicationExportUserReportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandApplicationExportUserReportTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			ExportUserReportTemplateDialog exportUserReportTemplateDialog;

            // Export needs no project or file name here; the dialog receives only its owner.
            exportUserReportTemplateDialog = new ExportUserReportTemplateDialog()
			{
				Owner = this.MainWindow
			};

			exportUserReportTemplateDialog.ShowDialog();
		}

		private void commandApplicationManageCategories_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandApplicationManageCategories_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            ManageCategoriesDialog manageCategoriesDialog;

            // The category manager, like the export dialogs, receives only an owner window.
            manageCategoriesDialog = new ManageCategoriesDialog()
			{
				Owner = this.MainWindow
			};

			manageCategoriesDialog.ShowDialog();
		}

		private void commandApplicationImportCategories_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandApplicationImportCategories_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            Microsoft.Win32.OpenFileDialog importUserCategoryFileDialog;

			// This mirrors the template import: it picks a single file, builds the dialog with
			// that file name, and shows it only if it has categories.
			importUserCategoryFileDialog = new Microsoft.Win32.OpenFileDialog()
			{
				Multiselect = false,
				Filter = this.TryFindResource("stringImportUserCategoryFileDialogFilter") as String,
				Title = this.TryFindResource("dialogTitleImportCategories") as String,
			};

			if (importUserCategoryFileDialog.ShowDialog() == true)
			{
                ImportCategoriesDialog importCategoriesDialog;

                importCategoriesDialog = new ImportCategoriesDialog()
				{
					FileName = importUserCategoryFileDialog.FileName,
					Owner = this.MainWindow
				};

				// If CategorySource is null or empty, the dialog is never shown and nothing is
				// imported.
				if (importCategoriesDialog.CategorySource != null && importCategoriesDialog.CategorySource.Any())
				{
					importCategoriesDialog.ShowDialog();
				}
			}
		}

		private void commandApplicationExportCategories_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandApplicationExportCategories_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            ExportCategoriesDialog exportCategoriesDialog;

			exportCategoriesDialog = new ExportCategoriesDialog()
			{
				Owner = this.MainWindow
			};

			exportCategoriesDialog.ShowDialog();
		}

		private void commandSiteInputComparison_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            SiteInputComparisonDialog dialog;

			// The owner and project are set before ShowDialog, which blocks until the user closes
			// the dialog.
			dialog = new SiteInputComparisonDialog();
            dialog.Owner = MainWindow;
            dialog.Project = Project;
            dialog.ShowDialog();

			// A comparison opens only when the dialog was accepted and both sites were chosen;
			// otherwise the handler returns without effect.
			if (dialog.DialogResult == true)
			{
				if (dialog.SiteA != null)
				{
					if (dialog.SiteB != null)
					{
						// The selections are copied into locals, so the lambda passed to
						// OpenReports captures these values rather than reading the dialog again.
						Site site1 = dialog.SiteA;
						Site site2 = dialog.SiteB;
						int compareOption = dialog.CompareOption;

                        // The active tab group is read now, before OpenReports runs the lambda, so
                        // the report targets the group that was active when the command ran.
                        TabGroup activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                        TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<InputComparisonTabItem>(site1, site2, compareOption, activeTabGroup));
					}
				}
			}
		}

		private void commandSiteInputComparison_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandNetworkInputCompare_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            NetworkInputComparisonDialog dialog;

			dialog = new NetworkInputComparisonDialog();
			dialog.Owner = MainWindow;
            dialog.Project = Project;
            dialog.ShowDialog();

			if (dialog.DialogResult == true)
			{
				if (dialog.NetworkA != null)
				{
					if (dialog.NetworkB != null)
					{
						Network network1 = dialog.NetworkA;
						Network network2 = dialog.NetworkB;
						int compareOption = dialog.CompareOption;

                        var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                        // ShowOrCreate returns the tab item, and its CompareOption is then set
                        // from the captured dialog. Whether the item is new or reused, it ends up
                        // with the option just chosen.
                        TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<NetworkInputComparisonTabItem>(network1, network2, compareOption, activeTabGroup).CompareOption = dialog.CompareOption);
					}
				}
			}
		}

		private void commandNetworkInputCompare_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandNetworkOutputComparison_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            NetworkOutputComparisonDialog dialog;

			dialog = new NetworkOutputComparisonDialog();
			dialog.Owner = MainWindow;
            dialog.Project = Project;
            dialog.ShowDialog();

			// Both networks are required. Whether the networks actually have output is checked
			// only inside the lambda, when OpenReports invokes it.
			if (dialog.DialogResult == true)
			{
				if (dialog.NetworkA != null)
				{
					if (dialog.NetworkB != null)
					{
						var networkA = dialog.NetworkA;
						var networkB = dialog.NetworkB;
                        var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                        TabItemsManager.OpenReports(() =>
                        {
                            // An option of 1 needs NetworkOutput on both networks. An option of 2
                            // needs multi-route output on both. Any other option, or missing
                            // output, opens nothing.
                            if (dialog.NetworkOutputCompareOption == 1 && networkA.NetworkOutput != null && networkB.NetworkOutput != null) // Summary comparison
                            {
                                TabItemsManager.ShowOrCreate<NetworkOutputComparisonTabItem>(networkA, networkB, activeTabGroup);
                            }
                            else if (dialog.NetworkOutputCompareOption == 2) // Route comparison
                            {
                                if (networkA.HasNetworkMultiRoutesOutput && networkB.HasNetworkMultiRoutesOutput)
                                {
                                    TabItemsManager.ShowOrCreate<NetworkRouteOutputComparisonTabItem>(networkA, networkB, activeTabGroup);
                                }
                            }
                        });
					}
				}
			}
		}

		private void commandNetworkOutputComparison_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

		private void commandSiteOutputComparison_Executed(object sender, ExecutedRoutedEventArgs e)
		{
            SiteOutputComparisonDialog dialog;

			dialog = new SiteOutputComparisonDialog();
			dialog.Owner = MainWindow;
            dialog.Project = Project;
            dialog.ShowDialog();

			// A site output comparison takes one of four paths, depending on which side, if any,
			// also names a network. Both sites must be non-null before any path is tried.
			if (dialog.DialogResult == true)
			{
				if (dialog.SiteA != null)
				{
					if (dialog.SiteB != null)
					{
						Site siteA = dialog.SiteA;
						Site siteB = dialog.SiteB;
						Network networkA = dialog.NetworkA;
						Network networkB = dialog.NetworkB;
                        var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                        TabItemsManager.OpenReports(() =>
                        {
                            // With no networks on either side, the plain site outputsets are
                            // compared, and only when both sites have one.
                            if (networkA == null && networkB == null)
                            {
                                if (siteA.HasOutputset && siteB.HasOutputset)
                                {
                                    TabItemsManager.ShowOrCreate<SiteOutputComparisonTabItem>(siteA, siteB, activeTabGroup);
                                }
                            }
                            else if (networkA != null && networkB != null)
                            {
                                if (networkA.HasNetworkOutput && networkB.HasNetworkOutput)
                                {
                                    // Each site is looked up among its network's NetworkSites
                                    // using ==. FirstOrDefault returns null when the site is not
                                    // in that network, and then nothing opens.
                                    var nwsA = networkA.NetworkSites.FirstOrDefault(nws => nws.Site == siteA);
                                    var nwsB = networkB.NetworkSites.FirstOrDefault(nws => nws.Site == siteB);

                                    if (nwsA != null && nwsA.SiteOutputset != null && nwsB != null && nwsB.SiteOutputset != null)
                                    {
                                        TabItemsManager.ShowOrCreate<NetworkSiteOutputComparisonTabItem>(nwsA, nwsB, activeTabGroup);
                                    }
                                }
                            }
                            else if (networkA != null)
                            {
                                // With only networkA set, network site A is compared against plain
                                // site B. For example, with networkA given and networkB null, this
                                // branch passes (nwsA, siteB, true).
                                if (networkA.HasNetworkOutput && siteB.HasOutputset)
                                {
                                    var nwsA = networkA.NetworkSites.FirstOrDefault(nws => nws.Site == siteA);

                                    if (nwsA != null && nwsA.SiteOutputset != null)
                                    {
                                        // The network site is always the first argument. The bool
                                        // tells the tab item whether that network site came from
                                        // side A (true) or side B (false).
                                        TabItemsManager.ShowOrCreate<NetworkSite_SiteOutputComparisonTabItem>(nwsA, siteB, true, activeTabGroup);
                                    }
                                }
                            }
                            else
                            {
                                // The remaining case has only networkB set, which is why networkB
                                // is dereferenced without a null check. Network site B is compared
                                // against site A with the flag false.
                                if (siteA.HasOutputset && networkB.HasNetworkOutput)
                                {
                                    var nwsB = networkB.NetworkSites.FirstOrDefault(nws => nws.Site == siteB);

                                    if (nwsB != null && nwsB.SiteOutputset != null)
                                    {
                                        TabItemsManager.ShowOrCreate<NetworkSite_SiteOutputComparisonTabItem>(nwsB, siteA, false, activeTabGroup);
                                    }
                                }
                            }
                        });
					}
				}
			}
		}

		private void commandSiteOutputComparison_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (bool) LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
		}

        private void commandRouteOutputComparison_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        private void commandRouteOutputComparison_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RouteOutputComparisonDialog dialog;

            dialog = new RouteOutputComparisonDialog();
            dialog.Owner = MainWindow;
            dialog.Project = Project;
            dialog.ShowDialog();

            if (dialog.DialogResult == true)
            {
                if (dialog.RouteA != null)
                {
                    if (dialog.RouteB != null)
                    {
                        var Route1 = dialog.RouteA;
                        var Route2 = dialog.RouteB;

                        // Unlike the network and site output handlers, the route output check runs
                        // before OpenReports is called. If either route lacks output, no report is
                        // requested at all.
                        if (Route1.HasRouteOutput && Route2.HasRouteOutput)
                        {
                            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                            TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<RouteOutputComparisonTabItem>(Route1, Route2, activeTabGroup));
                        }
                    }
                }
            }
        }

        private void commandUniqueIDs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ChangeDuplicateIDsDialog dialog;
            
            // The dialog receives the project through its constructor, and its icon is hidden
            // before showing.
            dialog = new ChangeDuplicateIDsDialog(Project);
            dialog.Owner = MainWindow;
            dialog.IconVisibility = Visibility.Collapsed;
            dialog.ShowDialog();

            // IDs are changed only when the user answers YES. Any other button or closing the
            // dialog leaves the project untouched. The dialog's AllIDs collection is passed to
            // Project.ChangeUniqueIDs.
            if (dialog.ButtonClicked == GeneralPurposeModelDialog.DlgResults.YES)
            {
                Project.ChangeUniqueIDs(dialog.AllIDs);
            }
        }

        private void commandUniqueIDs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        { 
            // Beyond the license check, a project must exist with sites or either kind of volume
            // bins. The && short-circuit tests Project for null before its Has properties are
            // read.
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null && (Project.HasSites || Project.HasSiteVolumeBins || Project.HasAssignVolumeBins);
        }

        #endregion
        #endregion
    }
}
