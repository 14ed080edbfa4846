/*
 * Lets the user pick one or more site templates from the resource databases and imports clones of
 * them into the open project. Picking a template type runs RefreshTemplates, which filters the
 * repository sites by type and model signature and then renders a layout preview for each one. It
 * does this by opening a temporary copy of each resource database file. Confirming closes the
 * dialog and hands the selected templates to a BackgroundWorker. The worker clones the matching
 * sites on its own thread, marshals every project change onto the UI thread, and reports progress
 * to the main window's status bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SelectTemplateDialog.xaml
    /// </summary>
    public partial class SelectTemplateDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Created in the constructor and started only by the OK command, after the dialog has
        /// already closed; its handlers update the main window rather than this dialog.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Taken from the main window in the constructor and used to fill the folder combo box.
        /// </summary>
        private Project Project;

        private ObservableCollection<TemplateTypeDataItem> templateTypes;
        /// <summary>
        /// Backing field for CurrentFolder; the import reads the combo box selection, not this
        /// field.
        /// </summary>
        private SiteFolder currentFolder;

        public ObservableCollection<TemplateTypeDataItem> TemplateTypes
        {
            get { return templateTypes; }
            private set { templateTypes = value; }
        }

        public SiteFolder CurrentFolder
        {
            get { return currentFolder; }
            set
            {
                currentFolder = value;
                // IndexOf returns -1 when the folder is not in the combo box, so Math.Max falls
                // back to index 0, the "create new" entry.
                cbSelectedSiteFolder.SelectedIndex = Math.Max(cbSelectedSiteFolder.Items.IndexOf(CurrentFolder), 0);
            }
        }

        public TemplateTypeDataItem SelectedTemplateType
        {
            get { return (TemplateTypeDataItem)GetValue(SelectedTemplateTypeProperty); }
            set { SetValue(SelectedTemplateTypeProperty, value); }
        }

        public IEnumerable<Repository_site> Templates
        {
            get { return (IEnumerable<Repository_site>)GetValue(TemplatesProperty); }
            set { SetValue(TemplatesProperty, value); }
        }

        public Repository_site SelectedTemplate
        {
            get { return (Repository_site)GetValue(SelectedTemplateProperty); }
            set { SetValue(SelectedTemplateProperty, value); }
        }


        public Model SoftwareSetup
        {
            get { return (Model)GetValue(SoftwareSetupProperty); }
            set { SetValue(SoftwareSetupProperty, value); }
        }

        public double ThumbnailSize
        {
            get { return (double)GetValue(ThumbnailSizeProperty); }
            set { SetValue(ThumbnailSizeProperty, value); }
        }

        public GridLength PreviewColumnWidth
        {
            get { return (GridLength)GetValue(PreviewColumnWidthProperty); }
            set { SetValue(PreviewColumnWidthProperty, value); }
        }


        /// <summary>
        /// Changing the template type re-filters Templates and rebuilds all the preview layouts
        /// through RefreshTemplates.
        /// </summary>
        public static DependencyProperty SelectedTemplateTypeProperty = DependencyProperty.Register("SelectedTemplateType", typeof(TemplateTypeDataItem), typeof(SelectTemplateDialog),
            new PropertyMetadata(null, (s, e) => ((SelectTemplateDialog)s).OnSelectedTemplateTypeChanged(e)));

        public static DependencyProperty TemplatesProperty = DependencyProperty.Register("Templates", typeof(IEnumerable<Repository_site>), typeof(SelectTemplateDialog));

        /// <summary>
        /// Its change callback is currently empty.
        /// </summary>
        public static DependencyProperty SelectedTemplateProperty = DependencyProperty.Register("SelectedTemplate", typeof(Repository_site),
            typeof(SelectTemplateDialog), new PropertyMetadata(((s, e) => ((SelectTemplateDialog)s).OnSelectedTemplateChanged(e))));

        public static readonly DependencyProperty SoftwareSetupProperty = DependencyProperty.Register("SoftwareSetup", typeof(Model), typeof(SelectTemplateDialog), new PropertyMetadata(null));

        /// <summary>
        /// The default of 300 matches the MediumTiles size set in DisplayMode_SelectionChanged.
        /// </summary>
        public static readonly DependencyProperty ThumbnailSizeProperty = DependencyProperty.Register("ThumbnailSize", typeof(double), typeof(SelectTemplateDialog),
            new PropertyMetadata(300d));

        /// <summary>
        /// The default 1.5-star width matches the width that the List display modes restore.
        /// </summary>
        public static readonly DependencyProperty PreviewColumnWidthProperty = DependencyProperty.Register("PreviewColumnWidth", typeof(GridLength), typeof(SelectTemplateDialog),
            new PropertyMetadata(new GridLength(1.5, GridUnitType.Star)));


        /// <summary>
        /// Inializes the dialog.
        /// </summary>
        public SelectTemplateDialog(enumSITemplateTypes templateType = enumSITemplateTypes.SITE_BLANK)
        {
            // Created before the populate calls that fill it.
            TemplateTypes = new ObservableCollection<TemplateTypeDataItem>();

            // Must run before PopulateSiteFolders, because that method uses the
            // cbSelectedSiteFolder control created here.
            InitializeComponent();

            // Requires the application's main window to be a MainWindow with a loaded project;
            // PopulateSiteFolders reads its folders next.
            Project = ((MainWindow)Application.Current.MainWindow).Project;

            PopulateSiteFolders();

            PopulateTemplateTypes();

            // Setting the property fires OnSelectedTemplateTypeChanged, so the template list and
            // previews are built here. SITE_BLANK is the default and is always among the five
            // populated types.
            SelectedTemplateType = TemplateTypes.FirstOrDefault(t => t.TemplateType == templateType);

            // Progress reporting is enabled because DoWork calls ReportProgress once for each
            // imported site.
            _backgroundWorker = new System.ComponentModel.BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += (_backgroundWorker_DoWork);
            _backgroundWorker.RunWorkerCompleted += (_backgroundWorker_RunWorkerCompleted);
            _backgroundWorker.ProgressChanged += (_backgroundWorker_ProgressChanged);

        }

        /// <summary>
        /// Populate the site folder combobox.
        /// </summary>
        private void PopulateSiteFolders()
        {
            // Index 0 is always the localized "create new" entry, which tells the import to create
            // new folders instead of using an existing one.
            cbSelectedSiteFolder.Items.Add(TryFindResource("dialogtextSelectTemplateCreateNew") as string);
            // The separator is added only when the project already has folders, so it always sits
            // between the create-new entry and the first folder.
            if (Project.SortedSiteFolders.Count() > 0)
            {
                cbSelectedSiteFolder.Items.Add(new Separator());
                foreach (var folder in Project.SortedSiteFolders)
                {
                    cbSelectedSiteFolder.Items.Add(folder);

                }
            }

            // Starts on "create new" until CurrentFolder selects a folder.
            cbSelectedSiteFolder.SelectedIndex = 0;
        }

        /// <summary>
        /// Populate template type set.
        /// </summary>
        private void PopulateTemplateTypes()
        {
            // Each of the five template types is paired with the icon of its matching intersection
            // type.
            TemplateTypes.Add(new TemplateTypeDataItem(enumSITemplateTypes.SITE_BLANK, SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.Unsignalised)));
            TemplateTypes.Add(new TemplateTypeDataItem(enumSITemplateTypes.SITE_SIGNALLED, SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.Signalised)));
            TemplateTypes.Add(new TemplateTypeDataItem(enumSITemplateTypes.ROUNDABOUT, SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.Roundabout)));
            TemplateTypes.Add(new TemplateTypeDataItem(enumSITemplateTypes.TURBO, SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.TurboRoundabout)));
            TemplateTypes.Add(new TemplateTypeDataItem(enumSITemplateTypes.CONNECTOR_ONLY, SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.BusConnectorOnly)));
        }

        /// <summary>
        /// Called when state of SelectedTemplate property is changed.
        /// </summary>
        private void OnSelectedTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            //do nothing now.
        }

        /// <summary>
        /// Called when state of SelectedTemplateType property is changed.
        /// </summary>
        private void OnSelectedTemplateTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds the template list and previews for the newly chosen type.
            RefreshTemplates();
        }

        
        /// <summary>
        /// Runs on the UI thread and passes the worker's message and percentage on to the main
        /// window's status bar.
        /// </summary>
        void _backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            var win = Application.Current.MainWindow as MainWindow;
            win.ApplicationStatusText = e.UserState as string;
            win.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }

        void _backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            var win = Application.Current.MainWindow as MainWindow;
            // Resets the status and progress bar whether the import succeeded, failed or had
            // nothing to do.
            win.ApplicationStatus = (int)enumApplicationStatus.Ready;
            win.ApplicationOperationProgressPercentage = 0;

            // An exception thrown in DoWork shows up here as e.Error and is shown to the user as a
            // message box.
            if (e.Error != null)
            {
                MessageBox.Show(win, e.Error.Message, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        void _backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var worker = sender as System.ComponentModel.BackgroundWorker;
            // The argument is the OfType sequence of the selected list items passed by
            // commandOk_Executed.
            var templates = e.Argument as IEnumerable<Repository_site>;

            // With no templates the worker ends at once; RunWorkerCompleted still runs and resets
            // the status.
            if (templates == null || !templates.Any())
                return;

            var count = templates.Count();
            MainWindow win = null;

            var project = null as Project;
            var stringImportProgressTemplate = "";
            // DoWork runs on a worker thread, so the main window, the project and the progress
            // format string are read through a blocking Invoke on the UI thread.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
            {
                win = Application.Current.MainWindow as MainWindow;
                project = win.Project;
                stringImportProgressTemplate = this.FindResource("stringFormatOpenSiteTemplateProgress") as string;

            }));
            var namingSuffixOption = UserSettingsManager.UserOptions.Naming_suffix_option;    // won't change after dialog closed.
            var idSuffixOption = UserSettingsManager.UserOptions.ID_suffix_option;             // won't change after dialog closed.
            var idSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;          // won't change after dialog closed.


            // Counts the sites started so far across every database group and feeds both the
            // percentage and the "n of count" text.
            var progress = 0;
            // creat a temp database
            foreach (var group in templates.GroupBy(o => o.File_path))
            {
                // need to find the resource database in post MIMEVIA setup module folder first.
                var rdpath = Path.Combine(SIResourceManager.ResourceDatabaseFolder, group.Key); // path of the resource db

                // The database is looked up first in the resource database folder and then next to
                // the executing assembly; if it is in neither, the group is reported and skipped.
                if (!File.Exists(rdpath))
                {
                    // now search from the executing process path.
                    string afn = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), group.Key); // alternative file name, path that contains the installed resource database.
                    if (File.Exists(afn))
                        rdpath = afn;
                    else
                    {
                        MessageBox.Show(string.Format(TryFindResource("stringFormatFileNotExist") as string, rdpath), TryFindResource("msgboxtextErrorCaption") as string);
                        continue;
                    }
                }


                // The import works on a temporary copy of the resource database, which is deleted
                // once the database has been disposed.
                var tfn = TempFilesManager.AllocateTransitoryTempFile();
                File.Copy(rdpath, tfn, true);

                FileInfo fileInfo = new FileInfo(tfn);
                // The copy can keep the source's read-only attribute, so it is cleared before the
                // database is opened.
                if (fileInfo.IsReadOnly)
                {
                    fileInfo.IsReadOnly = false;
                }

                using (var db = SIProjectDB.OpenSIProjectDB(tfn, false))
                {
                    // Template entries are matched to database sites by name; every site whose
                    // name appears in this group is imported.
                    var selectedSites = db.CurrentProject.AllSites.Where(s => group.Any(t => t.Name == s.Name)).ToList();

                    // Source folders are visited in their Position order, so any new folders are
                    // created in the same order as in the template database.
                    foreach (var oriSiteFolderClone in selectedSites.Select(s => s.SiteFolder).Distinct().OrderBy(f => f.Position).ToList())
                    {
                        SiteFolder targetFolder = null;

                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            // If an existing folder is selected, all imported sites go into it;
                            // with "create new", one new project folder is added per source
                            // folder, named after it.
                            targetFolder = cbSelectedSiteFolder.SelectedItem is SiteFolder ? (SiteFolder)cbSelectedSiteFolder.SelectedItem : project.AddNewSiteFolder(oriSiteFolderClone.Name);
                            win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                        }));

                        // Sites within a folder are imported in Position order.
                        foreach (var oriSiteCloneClone in selectedSites.Where(s => s.SiteFolder == oriSiteFolderClone).OrderBy(s => s.Position))
                        {
                            // progress++ yields the old value for the percentage, and the
                            // formatted text then sees the incremented value. With count 4, the
                            // first site reports (0.2/4.2)*100 = 4% with index 1, and the last
                            // reports (3.2/4.2)*100 = 76%, truncated by the int cast.
                            worker.ReportProgress((int)(((0.2 + progress++) / (count + 0.2)) * 100), string.Format(stringImportProgressTemplate, oriSiteCloneClone.Name, progress, count));

                            // The clone is made on the worker thread; only the property writes and
                            // the project insertion below go through the dispatcher.
                            var siteCloned = oriSiteCloneClone.Clone(null);
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                            {
                                // Marks the clone as new and replaces its creator and modifier
                                // fields with fixed values before it joins the project.
                                siteCloned.IsNewCreated = true;
                                siteCloned.Created_by = "Default";
                                siteCloned.Created_by_company = "Example Traffic Software Co";
                                siteCloned.Modified_by = "Default";
                                siteCloned.Modified_by_company = "Example Traffic Software Co";
                                // The naming and ID suffix options read before the loop decide how
                                // the clone is renamed and re-identified when it is added to the
                                // target folder.
                                project.AddExternalSite(siteCloned, oriSiteCloneClone.Model, namingSuffixOption, targetFolder, idSuffixOption, idSeparatorOption);
                                win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                            }));
                        }
                    }
                }

                TempFilesManager.DeleteTransitoryTempFile(tfn);

            }

        }

        private void commandOk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is enabled only while at least one template is selected in the list.
            e.CanExecute = templateList.SelectedItems.Count > 0;
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;

            // Releases the preview layouts before closing, since they are not needed after the
            // dialog is gone.
            Cleanup();

            Close();

            ((MainWindow)Application.Current.MainWindow).ApplicationStatus = (int)enumApplicationStatus.Importing;
            // The import starts after Close, so its progress is shown only in the main window's
            // status bar.
            _backgroundWorker.RunWorkerAsync(templateList.SelectedItems.OfType<Repository_site>());
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Cleanup();

            Close();
        }

        private void Cleanup()
        {
            // Clearing Layout drops the rendered preview visuals of every template that is
            // currently listed.
            if (Templates != null && Templates.Count() != 0)
            {
                foreach (var item in Templates)
                    item.Layout = null;
            }
        }

        private void RefreshTemplates()
        {
            // Assumes a template type is selected.
            var templateType = SelectedTemplateType.TemplateType;

            // A negative type leaves Templates and their previews unchanged.
            if ((int)templateType < 0)
                return;

            // A defined type is filtered by model signature; any other non-negative value lists
            // every repository site.
            if (Enum.IsDefined(typeof(enumSITemplateTypes), templateType))
            {
                // The model comes from the signature in the user options; if it is not found, the
                // method returns and the list stays as it was.
                SoftwareSetup = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);

                if (SoftwareSetup == null)
                    return;

                IEnumerable<Repository_site> templates = Enumerable.Empty<Repository_site>();
                // If the base model is not found, templates stays empty.
                if (SoftwareSetup.Usermodel)
                {
                    var baseModel = SIResourceManager.GetBaseModel(SoftwareSetup.Base_model_id);

                    if (baseModel != null)
                    {
                        templates = SIResourceManager.RepositorySites.Where(rs => rs.Type == (int)templateType && rs.Model_signature == baseModel.Signature);
                    }
                }
                else
                {
                    templates = SIResourceManager.RepositorySites.Where(rs => rs.Type == (int)templateType && rs.Model_signature == UserSettingsManager.UserOptions.Model_signature);
                }

                // Templates are shown in name order.
                Templates = templates.OrderBy(rs => rs.Name);
            }
            else
            {
                Templates = SIResourceManager.RepositorySites.ToArray();
            }

            // Every listed template gets a fresh layout preview, including templates that already
            // had one.
            GenerateTemplateLayouts();
        }

        private void GenerateTemplateLayouts()
        {
            // Templates are grouped by database file, so each file is located, copied and opened
            // once, in the same way as in the import.
            foreach (var group in Templates.GroupBy(o => o.File_path))
            {
                var rdpath = Path.Combine(SIResourceManager.ResourceDatabaseFolder, group.Key); // path of the resource db

                if (!File.Exists(rdpath))
                {
                    string afn = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), group.Key); // alternative file name, path that contains the installed resource database.
                    if (File.Exists(afn))
                        rdpath = afn;
                    else
                    {
                        MessageBox.Show(string.Format(TryFindResource("stringFormatFileNotExist") as string, rdpath), TryFindResource("msgboxtextErrorCaption") as string);
                        continue;
                    }
                }

                var tfn = TempFilesManager.AllocateTransitoryTempFile();
                File.Copy(rdpath, tfn, true);

                FileInfo fileInfo = new FileInfo(tfn);
                if (fileInfo.IsReadOnly)
                {
                    fileInfo.IsReadOnly = false;
                }

                using (var db = SIProjectDB.OpenSIProjectDB(tfn, false))
                {
                    foreach (var template in group)
                    {
                        // First throws if the database holds no site with the template's name.
                        var site = db.CurrentProject.AllSites.First(s => s.Name == template.Name);

                        //Generate site layout.
                        template.Layout = SiteLayout.Create(site);

                        // Measuring with unlimited space gives the layout's natural DesiredSize,
                        // which the preview rectangle in templateList_SelectionChanged then uses
                        // as its size.
                        template.Layout.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                        // The brush paints the layout uniformly scaled, so the same visual can
                        // serve as a thumbnail of any size.
                        template.LayoutBrush = new VisualBrush() { Visual = template.Layout, Stretch = Stretch.Uniform };
                    }
                }

                TempFilesManager.DeleteTransitoryTempFile(tfn);

            }
        }

        private void templateList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click on the list acts like the OK button.
            OkDialogCommand.Execute(null, this);
        }

        private void templateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With several templates selected, the preview shows the one that was added to the
            // selection last.
            var currentTemplate = templateList.SelectedItems.Count > 0 ? templateList.SelectedItems[templateList.SelectedItems.Count - 1] as Repository_site : null;

            if (currentTemplate != null)
            {
                textBoxName.Text = currentTemplate.Name;
                textBoxTitle.Text = currentTemplate.Title;

                // The preview is a rectangle with the layout's measured size, filled with the
                // template's brush; a template without a layout gets an empty preview.
                layoutContainer.Child = currentTemplate.Layout == null ? null : new System.Windows.Shapes.Rectangle()
                {
                    Width = currentTemplate.Layout.DesiredSize.Width,
                    Height = currentTemplate.Layout.DesiredSize.Height,
                    Fill = currentTemplate.LayoutBrush,
                };

                txtNoSelection.Visibility = Visibility.Collapsed;
            }
            else
            {
                textBoxName.Text = "";
                textBoxTitle.Text = "";
                layoutContainer.Child = null;

                // The "no selection" text is shown only when nothing is selected.
                txtNoSelection.Visibility = Visibility.Visible;
            }
        }


        private void DisplayMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the display mode from the user options, not from the event arguments. The List
            // modes restore the 1.5-star preview column and keep the current thumbnail size, while
            // the tile modes set the size to 200, 300 or 400 and give the preview column Auto
            // width.
            switch (UserSettingsManager.UserOptions.Site_Template_Display_Mode)
            {
                case enumSITemplateDisplayMode.List:
                case enumSITemplateDisplayMode.ListCompact:
                    PreviewColumnWidth = new GridLength(1.5, GridUnitType.Star);
                    break;

                case enumSITemplateDisplayMode.SmallTiles:
                    ThumbnailSize = 200;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;


                case enumSITemplateDisplayMode.MediumTiles:
                    ThumbnailSize = 300;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;

                case enumSITemplateDisplayMode.LargeTiles:
                    ThumbnailSize = 400;
                    PreviewColumnWidth = new GridLength(1, GridUnitType.Auto);
                    break;
            }
        }

        private void templateListBoxItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click on a list item confirms the dialog in the same way as the OK button.
            OkDialogCommand.Execute(null, this);
        }
    }
}
