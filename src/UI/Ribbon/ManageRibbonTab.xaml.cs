namespace AlroVex.SI.UI.Ribbon
{
    using Data;
    using Graphics.Layout;
    using Licensing;
    using Resources;
    using global::AlroVex.SI.Resources;
    using UI.Classes;
    using UI.Controls;
    using UI.UserSettings;
    using UI.Windows;
    using Convert.ResModel;
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ManageRibbonTab.xaml
    /// </summary>
    public partial class ManageRibbonTab : BaseSIRibbonTab
    {
        #region Routed commands

        #region Application commands

        /// <summary>
        /// The application command customise output.
        /// </summary>
        public static RoutedCommand ApplicationCustomiseOutputCommand = new RoutedCommand("CustomiseOutput", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command customise displays.
        /// </summary>
        public static RoutedCommand ApplicationCustomiseDisplaysCommand = new RoutedCommand("CustomiseDisplays", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command site output.
        /// </summary>
        public static RoutedCommand ApplicationSiteOutputCommand = new RoutedCommand("SiteOutput", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command display options.
        /// </summary>
        public static RoutedCommand ApplicationDisplayOptionsCommand = new RoutedCommand("DisplayOptions", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command signal timing.
        /// </summary>
        public static RoutedCommand ApplicationSignalTimingOutputoptionsCommand = new RoutedCommand("SignalTimingOutputoptions", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command set user preferences.
        /// </summary>
        public static RoutedCommand ApplicationUserOptionsCommand = new RoutedCommand("UserOptions", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command roundabout layout option.
        /// </summary>
        public static RoutedCommand ApplicationRoundaboutoptionsCommand = new RoutedCommand("RoundaboutOptions", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command output option.
        /// </summary>
        public static RoutedCommand ApplicationOutputOptionsCommand = new RoutedCommand("OutputOptions", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command set default values for a model.
        /// </summary>
        public static RoutedCommand ApplicationModelDefaultsCommand = new RoutedCommand("ApplicationModelDefaults", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command export a model to a file.
        /// </summary>
        public static RoutedCommand ApplicationModelExportCommand = new RoutedCommand("ApplicationModelExport", typeof(ManageRibbonTab));

        /// <summary>
        /// The application command import a model from a file.
        /// </summary>
        public static RoutedCommand ApplicationModelImportCommand = new RoutedCommand("ApplicationModelImport", typeof(ManageRibbonTab));

        #endregion Application commands

        /// <summary>
        /// Create command bindings for this ribbon tab.
        /// </summary>
        private void CreateCommandBindings()
        {
            // The bindings are registered on the MainWindow class, not on this tab. They are
            // therefore available to any command source routed through a main window, and they are
            // registered again every time a tab instance is constructed.
            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationCustomiseOutputCommand, commandCustomiseOutput_Executed, commandCustomiseOutput_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationCustomiseDisplaysCommand, commandCustomiseDisplays_Executed, commandCustomiseDisplays_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationSiteOutputCommand, commandSiteOutput_Executed, commandSiteOutput_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationDisplayOptionsCommand, commandDisplayOptions_Executed, commandDisplayOptions_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationSignalTimingOutputoptionsCommand, commandSignalTimingOutputoption_Executed, commandSignalTimingOutputoption_CanExecute));

            // User options has no CanExecute handler, so it stays enabled even without a licence,
            // unlike the other commands here.
            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationUserOptionsCommand, commandApplicationUserOptions_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationRoundaboutoptionsCommand, commandRoundaboutLayoutOption_Executed, commandRoundaboutLayoutOption_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationOutputOptionsCommand, commandOutputOption_Executed, commandOutputOption_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationModelDefaultsCommand, commandApplicationModelDefaults_Executed, commandApplicationModelDefaults_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationModelExportCommand, commandApplicationModelExport_Executed, commandApplicationModelExport_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(Windows.MainWindow), new CommandBinding(ApplicationModelImportCommand, commandApplicationModelImport_Executed, commandApplicationModelImport_CanExecute));
        }
        #endregion Routed commands

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageRibbonTab"/> class.
        /// </summary>
        public ManageRibbonTab()
        {
            InitializeComponent();
            // The bindings are created before the galleries are populated, and the handlers they
            // refer to live on this instance.
            CreateCommandBindings();

            ribbonGalleryUserOptionsGraphDisplays.Command = ApplicationCommands.Print;
            ribbonGalleryUserOptionsGraphDisplays.Command = null;
            ribbonGalleryUserOptionsVariableRun.Command = ApplicationCommands.Print;
            ribbonGalleryUserOptionsVariableRun.Command = null;

            // The gallery contents are built once, here. Options added to the settings later will
            // not appear until a new tab is created.
            LoadGraphDisplaysOptionsDropDown();
            LoadVariableRunOptionsDropDown();
        }
        #endregion Constructor

        #region Select all category mouse handlers
        /// <summary>
        /// Handles the MouseEnter event of the SelectAllChk control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void SelectAllChk_MouseEnter(object sender, EventArgs e)
        {
            if (sender is RibbonGalleryCategory ribbonGalleryCategory)
            {
                // Only RibbonGalleryCategory senders are handled. Any other sender is ignored.
                ribbonGalleryCategory.Background = this.TryFindResource("SelectAllChkBackgroundMouseOver") as Brush;
            }
        }

        /// <summary>
        /// Handles the MouseLeave event of the SelectAllChk control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void SelectAllChk_MouseLeave(object sender, EventArgs e)
        {

            if (sender is RibbonGalleryCategory ribbonGalleryCategory)
            {
                ribbonGalleryCategory.Background = this.TryFindResource("SelectAllChkBackgroundDefault") as Brush;
            }
        }
        #endregion Select all category mouse handlers

        #region Private methods

        /// <summary>
        /// The load graph displays options drop down.
        /// </summary>
        private void LoadGraphDisplaysOptionsDropDown()
        {
            // Graph Displays
            RibbonGalleryCategory ribbonGalleryCategoryraph = new RibbonGalleryCategory();

            // Items are shown in ascending Position order. The checkboxes bind directly to each
            // option's Visible, so no separate save step copies them back.
            foreach (Options_OutputGraph graph in UserSettingsManager.Options_OutputGraphs.OrderBy(table => table.Position))
            {
                // Create a selection box with its description
                CheckBox box = new CheckBox();
                box.HorizontalAlignment = HorizontalAlignment.Left;
                box.Margin = new Thickness(2, 0, 0, 0);
                // The label comes from a resource keyed "graph_name_" followed by the id. An id
                // with no resource gives a checkbox with no text.
                box.Content = this.TryFindResource("graph_name_" + graph.Graphid) as string;

                // The binding is two-way with NotifyOnSourceUpdated, so ticking a box raises
                // SourceUpdated. That event bubbles to the gallery's siUserSettings_SourceUpdated
                // handler, which marks the settings as modified.
                Binding Binding_Visible = new Binding { Source = (graph), Path = new PropertyPath("Visible"), Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true, NotifyOnTargetUpdated = true };

                box.SetBinding(ToggleButton.IsCheckedProperty, Binding_Visible);

                box.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                // This overrides the Left alignment set above, so the checkbox stretches across
                // the item.
                box.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

                // Add it to the list
                RibbonGalleryItem item = new RibbonGalleryItem();
                item.Content = box;
                item.Background = Brushes.White;
                item.Style = this.TryFindResource("styleRibbonGalleryItem") as Style;
                ribbonGalleryCategoryraph.Items.Add(item);
            }

            ribbonGalleryUserOptionsGraphDisplays.Items.Add(ribbonGalleryCategoryraph);
        }

        /// <summary>
        /// The load variable run options drop down.
        /// </summary>
        private void LoadVariableRunOptionsDropDown()
        {
            RibbonGalleryCategory ribbonGalleryCategorySelectAll = new RibbonGalleryCategory();

            // Select all variable runs
            ribbonGalleryCategorySelectAll.Margin = new Thickness(0, 2, 0, 3);
            CheckBox boxSelectAll = new CheckBox();
            boxSelectAll.Style = this.TryFindResource("SelectAllCheckBox") as Style;

            // The select-all box binds to a single AllVariableRunsVisible flag on the user
            // options. How that flag affects the individual run checkboxes is decided in
            // UserOptions.
            Binding Binding_AllVariableRunsVisible = new Binding { Source = (UserSettingsManager.UserOptions), Path = new PropertyPath("AllVariableRunsVisible"), Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true, NotifyOnTargetUpdated = true };

            boxSelectAll.SetBinding(ToggleButton.IsCheckedProperty, Binding_AllVariableRunsVisible);

            boxSelectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            boxSelectAll.Margin = new Thickness(5, 0, 0, 0);
            boxSelectAll.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Stretch replaces the earlier Left value.
            boxSelectAll.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            boxSelectAll.Foreground = Brushes.White;

            // The checkbox is the category header, not an item, so clicking it never selects a
            // gallery item.
            ribbonGalleryCategorySelectAll.Header = boxSelectAll;
            ribbonGalleryCategorySelectAll.Background = this.TryFindResource("SelectAllChkBackgroundDefault") as Brush;
            ribbonGalleryCategorySelectAll.BorderBrush = Brushes.Gray;
            // These hover handlers swap the header background between two brush resources. A
            // missing resource sets the background to null.
            ribbonGalleryCategorySelectAll.MouseEnter += SelectAllChk_MouseEnter;
            ribbonGalleryCategorySelectAll.MouseLeave += SelectAllChk_MouseLeave;

            // The select-all category is added before the parameter category so that it sits on
            // top.
            ribbonGalleryUserOptionsVariableRun.Items.Add(ribbonGalleryCategorySelectAll);

            // Output parameter
            RibbonGalleryCategory ribbonGalleryCategoryOuputPara = new RibbonGalleryCategory();
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            TextBlock textBlock = new TextBlock();
            textBlock.Text = "Output Parameters";
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.Margin = new Thickness(5, 0, 0, 0);
            stackPanel.Children.Add(textBlock);
            stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            ribbonGalleryCategoryOuputPara.Header = stackPanel;
            ribbonGalleryCategoryOuputPara.Background = this.TryFindResource("PaneTitleGradientBrush") as Brush;
            ribbonGalleryCategoryOuputPara.BorderBrush = Brushes.Transparent;

            ribbonGalleryUserOptionsVariableRun.Items.Add(ribbonGalleryCategoryOuputPara);

            // Add a checkbox for each variable run to the category
            foreach (Options_VariableRun variableRun in UserSettingsManager.Options_VariableRuns.OrderBy(table => table.Position))
            {
                // Create a selection box with its description
                CheckBox box = new CheckBox();
                box.HorizontalAlignment = HorizontalAlignment.Left;
                box.Margin = new Thickness(2, 0, 0, 0);
                // Variable runs take their labels from the same "graph_name_" resource prefix as
                // the graphs, keyed by VariableRun_id.
                box.Content = this.TryFindResource("graph_name_" +variableRun.VariableRun_id) as string;

                // Same two-way, notifying binding as the graphs, so each toggle marks the settings
                // as modified.
                Binding Binding_Visible = new Binding { Source = (variableRun), Path = new PropertyPath("Visible"), Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true, NotifyOnTargetUpdated = true };

                box.SetBinding(ToggleButton.IsCheckedProperty, Binding_Visible);

                box.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                box.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

                // Add it to the list
                RibbonGalleryItem item = new RibbonGalleryItem();
                item.Style = this.TryFindResource("styleRibbonGalleryItem") as Style;
                item.Content = box;
                item.Background = Brushes.White;
                ribbonGalleryCategoryOuputPara.Items.Add(item);
            }
        }
        #endregion Private methods

        #region Application command event handlers

        /// <summary>
        /// The handler for the application command CustomiseOutput.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandCustomiseOutput_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the customise output dialog
            CustomiseOutputDialog customiseDialog = new Windows.CustomiseOutputDialog
            {
                Owner = Application.Current.MainWindow
            };
            customiseDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command CustomiseOutput.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandCustomiseOutput_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command CustomiseDisplays.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandCustomiseDisplays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the customise displays dialog
            CustomiseDisplaysDialog customiseDisplays = new Windows.CustomiseDisplaysDialog
            {
                Owner = Application.Current.MainWindow
            };
            customiseDisplays.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command CustomiseDisplays.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandCustomiseDisplays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command SiteOutput.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandSiteOutput_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the site output dialog
            SiteOutputDialog siteOutputDialog = new Windows.SiteOutputDialog
            {
                Owner = Application.Current.MainWindow
            };
            siteOutputDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command SiteOutput.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandSiteOutput_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command DisplayOptions.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandDisplayOptions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the display options dialog
            DisplayOptionsDialog displayOptionsDialog = new Windows.DisplayOptionsDialog
            {
                Owner = MainWindow
            };
            displayOptionsDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command DisplayOptions.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandDisplayOptions_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command SignalTimingOutputoption.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandSignalTimingOutputoption_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the signal timing output options dialog
            SignalTimingOutputOptionsDialog signalTimingOutputOptionsDialog = new Windows.SignalTimingOutputOptionsDialog
            {
                Owner = Application.Current.MainWindow
            };
            signalTimingOutputOptionsDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command SignalTimingOutputoption.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandSignalTimingOutputoption_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command RoundaboutLayoutOption.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandRoundaboutLayoutOption_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the layout options dialog
            LayoutOptionsDialog layoutOptionsDialog = new Windows.LayoutOptionsDialog
            {
                Owner = Application.Current.MainWindow
            };
            layoutOptionsDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command RoundaboutLayoutOption.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandRoundaboutLayoutOption_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command OutputOption.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandOutputOption_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the output options dialog
            OutputOptionsDialog outputOptionsDialog = new Windows.OutputOptionsDialog
            {
                Owner = Application.Current.MainWindow
            };
            outputOptionsDialog.ShowDialog();
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command OutputOption.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandOutputOption_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command ApplicationModelDefaults.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandApplicationModelDefaults_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ModelDefaultsDialog modelDefaultsDialog = new ModelDefaultsDialog()
            {
                Owner = Application.Current.MainWindow,
                Model = ribbonComboBoxModels.SelectedItem as Model // Specify current model
            };
            // This is modal, so the refresh below sees whatever the dialog saved.
            modelDefaultsDialog.ShowDialog();

            // The view source is looked up by resource key. If the resource is absent, the refresh
            // is skipped without an error.
            CollectionViewSource cvsGroupedModelList = this.TryFindResource("cvsGroupedModelList") as CollectionViewSource;

            // Refresh model groups view to recalculate whether models are generic, default etc, and trigger update of UI
            if (cvsGroupedModelList != null)
            {
                // The dialog can change which models are default or generic, and the grouped list
                // does not re-evaluate that on its own.
                cvsGroupedModelList.View.Refresh();
            }
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command ApplicationModelDefaults.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandApplicationModelDefaults_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Default editing needs both a licence and a selected model that is a user model.
            // Built-in models are never editable here.
            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                Model currModel = ribbonComboBoxModels.SelectedItem as Model;
                // The `as` cast yields null both when nothing is selected and when the selected
                // item is not a Model.
                e.CanExecute = currModel != null && currModel.Usermodel;   // Will be null if no model
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// The handler for the application command ApplicationModelExport.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandApplicationModelExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Model currentModel = ribbonComboBoxModels.SelectedItem as Model;

                // This repeats the CanExecute rule because Execute can be invoked without
                // CanExecute being consulted first. The thrown message reaches the user through
                // the catch block.
                if (currentModel == null || !currentModel.Usermodel)
                {
                    throw new Exception(this.TryFindResource("msgboxtextUserModelNeedBeSelected") as string);
                }

                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    OverwritePrompt = true,
                    Filter = this.TryFindResource("stringExportModelFileDialogFilter") as string,
                    Title = this.TryFindResource("command_export_user_model_tooltip_title") as string
                };

                // If the extension resource is missing, the suggested name is the bare model name.
                saveFileDialog.FileName = currentModel.Name + (this.TryFindResource("stringModelFileExtension") as string ?? string.Empty);

                bool? dialogResult = saveFileDialog.ShowDialog();

                if (dialogResult == true)
                {
                    // Only the file name without its folder or extension is compared with the
                    // model name. The comparison is exact and case-sensitive, so "Model" and
                    // "model" count as different.
                    string modelFileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                    bool labelsMatch = modelFileName.Equals(currentModel.Name);

                    if (labelsMatch == false)
                    {
                        MessageBoxResult msgResult = MessageBox.Show(Application.Current.MainWindow,
                            string.Format(this.TryFindResource("msgboxtextExportModelFileNameDifferStrFormat") as string, modelFileName, currentModel.Name), this.TryFindResource("command_export_user_model_tooltip_title") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

                        // Any answer other than Yes abandons the export without writing a file.
                        // The finally block still clears the cursor.
                        if (msgResult != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    // The wait cursor is set only after the user has confirmed, so it is never
                    // shown while a dialog is waiting for input.
                    Mouse.OverrideCursor = Cursors.Wait;
                    SIResourceManager.WriteModelToFile(currentModel, saveFileDialog.FileName);
                }
                else
                {
                    // User has cancelled
                    return;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the "select a user model" rule above, is reported as a
                // message box rather than propagated.
                this.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // Runs on all paths, so a failed write never leaves the wait cursor stuck.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command ApplicationModelExport.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandApplicationModelExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export uses the same rule as model defaults: licensed and a user model selected.
            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
            {
                Model currModel = ribbonComboBoxModels.SelectedItem as Model;
                e.CanExecute = currModel != null && currModel.Usermodel;   // Will be null if no model
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// The handler for the application command ApplicationModelImport.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandApplicationModelImport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Multiselect = false
                };
                openFileDialog.Filter = this.TryFindResource("stringImportModelFileDialogFilter") as string;
                openFileDialog.Title = this.TryFindResource("command_import_user_model_tooltip_title") as string;
                // Only one file can be chosen. A cancelled dialog returns without loading
                // anything.
                bool? dialogResult = openFileDialog.ShowDialog();

                if (dialogResult == true)
                {
                    Model userModel = null;
                    string fileName = openFileDialog.FileName;
                    // The wait cursor is cleared again before the duplicate check and the dialog.
                    // An exception from the converters still clears it through the finally block.
                    Mouse.OverrideCursor = Cursors.Wait;
                    string fileNameExtension = Path.GetExtension(fileName);

                    // Both extension comparisons ignore case. A file whose extension matches
                    // neither resource leaves userModel null.
                    if (fileNameExtension.Equals(this.TryFindResource("stringModel9FileExtension") as string, StringComparison.OrdinalIgnoreCase))
                    {
                        userModel = Model9Importer.ConvertFile(fileName, false);
                    }
                    else if (fileNameExtension.Equals(this.TryFindResource("stringModelFileExtension") as string, StringComparison.OrdinalIgnoreCase))
                    {
                        userModel = SIResourceManager.LoadModelFromFile(fileName);
                    }

                    Mouse.OverrideCursor = null;

                    // Reject the file if a model with the same signature is already loaded
                    if (SIResourceManager.Models.Any(m => m.Signature == userModel.Signature))
                    {
                        throw new Exception(string.Format(this.TryFindResource("msgboxtextImportModelExistErrorStrFormat") as string, Path.GetFileName(fileName), userModel.Name));
                    }

                    ImportUserModelDialog importUserModelDialog = new ImportUserModelDialog();
                    {
                        // Properties
                        importUserModelDialog.Owner = Application.Current.MainWindow;
                        importUserModelDialog.FileName = fileName;
                        importUserModelDialog.NewUserModel = userModel;
                        // The dialog is offered only user models as replacement targets.
                        importUserModelDialog.CurrentUserModelList = SIResourceManager.Models.Where(m => m.Usermodel == true).ToList();
                    }

                    // Show the import dialog
                    bool? result = importUserModelDialog.ShowDialog();

                    // Anything other than true, whether Cancel or closed, leaves the existing
                    // models untouched.
                    if (result == true)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        // The replacement target is whichever existing user model is selected in
                        // the dialog's list. If nothing is selected, the dialog can still return
                        // true, but no model is replaced and the imported data is discarded.
                        Model selectedModel = importUserModelDialog.listboxCurrentUserModels.SelectedItem as Model;

                        if (selectedModel != null)
                        {
                            // Written to being 'user created on this machine'
                            userModel.InitialiseCreatedModifiedInfo();

                            // Get value to track whether this is the current model, need to keep current model after reload
                            bool isCurrentModel = UserSettingsManager.UserOptions.Model_signature == selectedModel.Signature;

                            // Replace selected model with imported data
                            SIResourceManager.ReplaceModel(selectedModel, userModel);
                            // Only when the replaced model was the current one does the stored
                            // signature move to the imported model. Otherwise the user's current
                            // model choice is left as it was.
                            if (isCurrentModel)
                            {
                                UserSettingsManager.UserOptions.Model_signature = userModel.Signature;
                            }

                            CollectionViewSource cvsGroupedModelList = this.TryFindResource("cvsGroupedModelList") as CollectionViewSource;

                            // Refresh model groups view to recalculate whether models are generic, default etc, and trigger update of UI
                            if (cvsGroupedModelList != null)
                            {
                                cvsGroupedModelList.View.Refresh();
                            }
                        }
                    }
                }
                else
                {
                    // User has cancelled
                    return;
                }
            }
            catch (Exception ex)
            {
                this.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // This runs on every exit path, including cancel and error, so the combo box
                // always re-reads its items after an import attempt.
                Mouse.OverrideCursor = null;

                // Update list of models, so our new model shows in the list in correct order
                ribbonComboBoxModels.Items.Refresh();
            }
        }

        /// <summary>
        /// The <see cref="CommandBinding.CanExecute"/> handler for the command ApplicationModelImport.
        /// </summary>
        /// <param name="sender">
        /// Event source.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void commandApplicationModelImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enable only if software licensed
            e.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
        }

        /// <summary>
        /// The handler for the application command set user preferences.
        /// </summary>
        /// <param name="sender">
        /// The command's source.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void commandApplicationUserOptions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open the user options dialog
            InterfaceOptionsDialog interfaceOptionsDialog = new Windows.InterfaceOptionsDialog
            {
                Owner = MainWindow
            };
            interfaceOptionsDialog.ShowDialog();
        }
        #endregion Application command event handlers

        #region Source updated event handlers

        /// <summary>
        /// Handles the SourceUpdated event of the siUserSettings control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void siUserSettings_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Mark settings as modified so user will be prompted when they close the dialog
            UserSettingsManager.UserSetting.IsModified = true;
        }
        #endregion Source updated event handlers

        #region Event handlers

        /// <summary>
        /// Handles the SelectionChanged event of the ribbonGalleryUserOptions control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="SelectionChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void ribbonGalleryUserOptions_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((RibbonGallery)sender).SelectedItem = null;
        }
        #endregion Event handlers
    }
}
