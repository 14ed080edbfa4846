/*
 * Backs the ribbon application menu. It declares the routed commands that the menu's items raise,
 * and on construction attaches their handlers as class-level command bindings on MainWindow, so
 * the commands resolve wherever they are raised inside that window. The handlers read the Project
 * and MainWindow dependency properties and use them to close or convert projects, copy or open the
 * project folder, start update checks and PDF output, and reopen entries from the recent-projects
 * list. Other handlers open documents, help topics, links and the log folder through the shell,
 * and one copies a plain-text license summary built from LicenseManagerSingleton to the clipboard.
 * Failures are shown through ShowErrorMessage or a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Navigation;
using AlroVex.SI.UI.Extension;
using EVMEVIK;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Provides with ribbon application menu functionality.
    /// </summary>
    public partial class ApplicationMenu : RibbonApplicationMenuEnhanced
    {
        /// <summary>
        /// Backs the Project property. The ProjectClose CanExecute handler treats a null value as
        /// having no open project.
        /// </summary>
        public static DependencyProperty ProjectProperty;
        /// <summary>
        /// Backs the MainWindow property. Most handlers dereference it without a null check, so it
        /// must be set before those commands run.
        /// </summary>
        public static DependencyProperty MainWindowProperty;

        /// <summary>
        /// Each command is attached to its handler in CreateCommandBindings. A binding there with
        /// no CanExecute handler is reported as executable whenever routing reaches it, because WPF
        /// does this for any binding that has an Executed handler.
        /// </summary>
        public static RoutedCommand ApplicationConvertOldProjectCommand;
        public static RoutedCommand ProjectCloseCommand;
        public static RoutedCommand ApplicationUserGuideCommand;
        public static RoutedCommand ApplicationWhereIsUserGuideCommand;
        public static RoutedCommand ApplicationAssignUserGuideCommand;
        /// <summary>
        /// The name registered for this command differs from the field name, and the registered
        /// string is what the command reports as its Name.
        /// </summary>
        public static RoutedCommand ApplicationMimeviaMapsUserGuideCommand;
        public static RoutedCommand ApplicationGlossaryCommand;
        public static RoutedCommand ApplicationHelpCommand;
        public static RoutedCommand ApplicationCopyPathCommand;
        public static RoutedCommand ApplicationOpenFileLocationCommand;
        public static RoutedCommand ApplicationCheckForUpdatesCommand;
        public static RoutedCommand ApplicationSoftwareUpdateCommand;
        public static RoutedCommand CopyLicInfoCommand;
        public static RoutedCommand ViewLogFilesCommand;
        public static RoutedCommand OutputToPDFCommand;


        /// <summary>
        /// Runs once per type before first use, so the properties and commands exist before XAML or
        /// any instance refers to them.
        /// </summary>
        static ApplicationMenu()
        {
            // Registered without metadata, so the default value is null and no change callback
            // runs.
            ProjectProperty =
                DependencyProperty.Register("Project", typeof(Project), typeof(ApplicationMenu));

            MainWindowProperty =
                DependencyProperty.Register("MainWindow", typeof(MainWindow), typeof(ApplicationMenu));

            // The owner type is the class used for routing lookups, and the first argument is the
            // command's Name.
            ApplicationConvertOldProjectCommand = new RoutedCommand("ConvertOldProject", typeof(ApplicationMenu));
            ProjectCloseCommand = new RoutedCommand("ProjectClose", typeof(ApplicationMenu));
            ApplicationUserGuideCommand = new RoutedCommand("ApplicationUserGuide", typeof(ApplicationMenu));
            ApplicationWhereIsUserGuideCommand = new RoutedCommand("ApplicationWhereIsUserGuide", typeof(ApplicationMenu));
            ApplicationAssignUserGuideCommand = new RoutedCommand("ApplicationAssignUserGuide", typeof(ApplicationMenu));
            ApplicationMimeviaMapsUserGuideCommand = new RoutedCommand("ApplicationMapExtractUserGuide", typeof(ApplicationMenu));
            ApplicationGlossaryCommand = new RoutedCommand("ApplicationGlossary", typeof(ApplicationMenu));
            ApplicationHelpCommand = new RoutedCommand("ApplicationHelp", typeof(ApplicationMenu));
            ApplicationCopyPathCommand = new RoutedCommand("ApplicationCopyPath", typeof(ApplicationMenu));
            ApplicationOpenFileLocationCommand = new RoutedCommand("ApplicationOpenFileLocation", typeof(ApplicationMenu));
            ApplicationCheckForUpdatesCommand = new RoutedCommand("ApplicationCheckForUpdates", typeof(ApplicationMenu));
            ApplicationSoftwareUpdateCommand = new RoutedCommand("ApplicationSoftwareUpdate", typeof(ApplicationMenu));
            CopyLicInfoCommand = new RoutedCommand("CopyLicInfo", typeof(ApplicationMenu));
            ViewLogFilesCommand = new RoutedCommand("ViewLogFiles", typeof(ApplicationMenu));

            // This command gets a different owner type from the others in this block.
            OutputToPDFCommand = new RoutedCommand("OutputToPDF", typeof(SiteSetupRibbonTab));
        }

        /// <summary>
        /// InitializeComponent must run first, because it creates the named elements such as
        /// runCopyright that the last step writes to.
        /// </summary>
        public ApplicationMenu()
        {
            InitializeComponent();
            this.CreateCommandBindings();

            this.runCopyright.Text = EVMEVIK.SIApp.CopyrightString.Replace("Copyright ", "").Replace("Dortenex and Associates", "Dortenex & Associates");
        }

        public Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        public MainWindow MainWindow
        {
            get { return (MainWindow)GetValue(MainWindowProperty); }
            set { SetValue(MainWindowProperty, value); }
        }

        /// <summary>
        /// Each binding is registered on MainWindow's class. A command raised by any element inside
        /// a MainWindow therefore bubbles to the window and reaches these handlers, even when the
        /// menu itself is not on the route. The handlers are delegates bound to this instance, so
        /// they read this menu's Project and MainWindow values.
        /// </summary>
        private void CreateCommandBindings()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationConvertOldProjectCommand, this.commandApplicationConvertOldProject_Executed, this.commandApplicationConvertOldProject_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ProjectCloseCommand, this.commandProjectClose_Executed, this.commandProjectClose_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationUserGuideCommand, this.commandApplicationUserGuide_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationWhereIsUserGuideCommand, this.commandApplicationWhereIsUserGuide_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationAssignUserGuideCommand, this.commandApplicationAssignUserGuide_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationMimeviaMapsUserGuideCommand, this.commandApplicationMimeviaMapsUserGuide_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationGlossaryCommand, this.commandApplicationGlossary_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationHelpCommand, this.commandApplicationHelp_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationCopyPathCommand, this.commandApplicationApplicationCopyPath_Executed, this.commandApplicationApplicationCopyPath_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationOpenFileLocationCommand, this.commandApplicationApplicationOpenFileLocation_Executed, this.commandApplicationApplicationOpenFileLocation_CanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationCheckForUpdatesCommand, this.commandApplicationCheckForUpdates_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ApplicationSoftwareUpdateCommand, this.commandApplicationSoftwareUpdate_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(CopyLicInfoCommand, this.commandCopyLicInfo_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(ViewLogFilesCommand, this.commandViewLogFiles_Executed));

            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new
                    CommandBinding(OutputToPDFCommand, this.commandOutputToPDF_Executed, this.commandOutputToPDF_CanExecute));
        }

        /// <summary>
        /// The caption comes from a resource lookup. If the key is missing, TryFindResource returns
        /// null and the box shows no caption.
        /// </summary>
        internal void ShowErrorMessage(string msg)
        {
            MessageBox.Show(
                msg,
                TryFindResource("msgboxtextErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        /// <summary>
        /// Open external link using system's default Web browser.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void runLink_MouseLeftButtonUp(
            object sender,
            MouseButtonEventArgs e)
        {
            string url = String.Format("http://{0}", (sender as Run).Text);
            using (Process proc = new Process())
            {
                proc.StartInfo.FileName = url;
                // UseShellExecute hands the URL to the shell, which opens it in the default
                // browser instead of trying to run it as an executable.
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
            }
            // Marks the click as handled so that parent elements do not act on it as well.
            e.Handled = true;
        }

        /// <summary>
        /// Call converter dialog for old MIMEVIA INTERSECTION projects.
        /// </summary>
        private void commandApplicationConvertOldProject_Executed(
            object target,
            ExecutedRoutedEventArgs e)
        {
            // The parameter comes from the invoking control. The string KeepNewDefaults, in any
            // letter case, sets the flag passed to the conversion to true; null or any other value
            // leaves it false.
            string param = e.Parameter as string;
            bool useOldDefaults = false;
            if (param != null)
            {
                if (param.Equals("KeepNewDefaults", StringComparison.OrdinalIgnoreCase))
                {
                    useOldDefaults = true;
                }
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = TryFindResource("command_application_convert_old_project_text") as string;
            // Multiselect lets several old projects be converted in one batch.
            openFileDialog.Multiselect = true;
            // The filter is looked up in application resources, while the title above is looked up
            // from this element.
            openFileDialog.Filter = System.Windows.Application.Current.TryFindResource("stringConvertOldProjectFileDialogFilter") as string;

            bool? result = openFileDialog.ShowDialog();

            // ShowDialog returns null or false when the user cancels, and GetValueOrDefault treats
            // both as cancel. The length check skips the call when no files came back.
            if (result.GetValueOrDefault())
                if (openFileDialog.FileNames.Length != 0)
                {
                    // The conversion is handed to the window's background engine along with every
                    // selected path and the flag.
                    MainWindow
                        .BackgroundEngine
                        .ConvertOldProjects(openFileDialog.FileNames, useOldDefaults);
                }
        }

        private void commandApplicationConvertOldProject_CanExecute(
            object sender,
            CanExecuteRoutedEventArgs e)
        {
            // Always enabled, since converting old files does not need an open project.
            e.CanExecute = true;
        }

        /// <summary> Closes the current project. </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private async void commandProjectClose_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // ProjectSavePrompt is awaited first. A false result leaves the current project open
            // and does nothing more. Because the method is async void, an exception after the
            // await goes to the dispatcher rather than back to the command system.
            if (await MainWindow.ProjectSavePrompt())
            {
                // Closing is done by replacing the project with a new one; the site ribbon tab is
                // then selected.
                MainWindow.ProjectNew();
                MainWindow.ribbonTabSite.IsSelected = true;

                // Moving focus is best effort. Any exception here is swallowed, because the
                // project has already been replaced by this point.
                try
                {
                    // Gives the selected tab manager logical focus within the focus scope of the
                    // application's main window.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, MainWindow.TabControlManager.SelectedTabManager);
                }
                catch { }
            }
        }

        /// <summary>Determine whether a project is currently open; no project no project close. </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandProjectClose_CanExecute(
            object sender,
            CanExecuteRoutedEventArgs e)
        {
            // Disable command if there is no open project.
            e.CanExecute = Project != null;
        }

        /// <summary>
        /// Displays the User Guide.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandApplicationUserGuide_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // The PDF is resolved next to the entry assembly, not relative to the working
            // directory. Win32Exception is caught first, because Process.Start raises it when the
            // shell cannot open the file. Any other error is reported with its own message.
            try
            {
                using (Process proc = new Process())
                {
                    // Assembly.GetEntryAssembly() gives the application's startup executable, so
                    // all the guide handlers look in that program's folder.
                    proc.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                        "EVMEVIK_UserGuide.pdf");

                    proc.StartInfo.UseShellExecute = true;
                    proc.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                ShowErrorMessage("No PDF reader software is installed. You will not be able to read the User Guide until you install a PDF reader. Adobe Reader can be downloaded from www.adobe.com");
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Displays the MIMEVIA Input & Output Guide.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandApplicationWhereIsUserGuide_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // Follows the same launch-and-report pattern as the User Guide handler; only the
            // document name changes.
            try
            {
                using (Process proc = new Process())
                {
                    // The file name contains spaces and an ampersand. That is safe here because
                    // the shell receives it as a whole file name, not as a command line.
                    proc.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                        "WHERE IS MIMEVIA INPUT & OUTPUT.pdf");


                    proc.StartInfo.UseShellExecute = true;
                    proc.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                ShowErrorMessage("No PDF reader software is installed. You will not be able to read the User Guide until you install a PDF reader. Adobe Reader can be downloaded from www.adobe.com");
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Displays the MIMEVIA ASSIGN User Guide.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandApplicationAssignUserGuide_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // Opens a separate guide document through the shell, with the same two-level error
            // handling.
            try
            {
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                        "MIMEVIA ASSIGN_User Guide.pdf");


                    proc.StartInfo.UseShellExecute = true;
                    proc.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                ShowErrorMessage("No PDF reader software is installed. You will not be able to read the User Guide until you install a PDF reader. Adobe Reader can be downloaded from www.adobe.com");
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Displays the MIMEVIA MAPS User Guide.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandApplicationMimeviaMapsUserGuide_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // Like the other guide handlers, each call starts a fresh shell launch, and the
            // Process object is disposed once Start returns.
            try
            {
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                        "MIMEVIA MAPS_USER GUIDE.pdf");

                    proc.StartInfo.UseShellExecute = true;
                    proc.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                ShowErrorMessage("No PDF reader software is installed. You will not be able to read the User Guide until you install a PDF reader. Adobe Reader can be downloaded from www.adobe.com");
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Displays the MIMEVIA Glossary.
        /// </summary>
        /// <param name="sender"> Object generating this event. </param>
        /// <param name="e"> Event arguments. </param>
        private void commandApplicationGlossary_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // The no-reader message in this handler names the glossary instead of the User Guide.
            // Otherwise the handling matches the guide handlers.
            try
            {
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                        "MIMEVIA_GLOSSARY.pdf");

                    proc.StartInfo.UseShellExecute = true;
                    proc.Start();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                ShowErrorMessage("No PDF reader software is installed. You will not be able to read the MIMEVIA GLOSSARY until you install a PDF reader. Adobe Reader can be downloaded from www.adobe.com");
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Shows context help for whatever topic the HelpProvider attached property holds on this
        /// menu.
        /// </summary>
        private void commandApplicationHelp_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // The topic is read from this menu's own property value. An unset or empty value does
            // nothing.
            string node = GetValue(UI.Controls.HelpProvider.HelpStringProperty) as string;

            if (!string.IsNullOrEmpty(node))
            {
                // Opens the help file named by a resource at the page called after the topic. For
                // example, the topic ProjectClose opens ProjectClose.html. The null first argument
                // means the help window gets no owner control.
                System.Windows.Forms.Help.ShowHelp(
                    null,
                    TryFindResource("stringHelpFilename") as string,
                    string.Format("{0}.html", node));
            }
        }

        private void commandApplicationApplicationCopyPath_Executed(
            object target,
            ExecutedRoutedEventArgs e)
        {
            // Copies the directory that holds the project file, not the file's own path.
            Clipboard.SetText(Path.GetDirectoryName(MainWindow.ProjectFileName));
        }

        private void commandApplicationApplicationCopyPath_CanExecute(
            object sender,
            CanExecuteRoutedEventArgs e)
        {
            // Enabled only when that directory exists. GetDirectoryName returns null for a null
            // path, and Directory.Exists returns false for null, so a project with no file name
            // disables the command.
            string projectPath =
                Path.GetDirectoryName(MainWindow.ProjectFileName);

            e.CanExecute = Directory.Exists(projectPath);
        }

        private void commandApplicationApplicationOpenFileLocation_Executed(
            object target,
            ExecutedRoutedEventArgs e)
        {
            // The folder is resolved again at execution time, from the same ProjectFileName that
            // CanExecute checked.
            string projectPath =
                Path.GetDirectoryName(MainWindow.ProjectFileName);

            // Starting a folder path through the shell opens it in the system's file browser.
            Process.Start(new ProcessStartInfo { FileName = projectPath, UseShellExecute = true });
        }

        private void commandApplicationApplicationOpenFileLocation_CanExecute(
            object sender,
            CanExecuteRoutedEventArgs e)
        {
            string projectPath =
                Path.GetDirectoryName(MainWindow.ProjectFileName);

            // Uses the same existence test as the copy-path command, so both menu items are
            // enabled and disabled together.
            e.CanExecute = Directory.Exists(projectPath);
        }

        /// <summary> Initiate a check for updates now. </summary>
        private void commandApplicationCheckForUpdates_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            MainWindow.CheckForUpdates(false);
        }

        private void commandApplicationSoftwareUpdate_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // The updater's file name comes from a resource and is resolved next to the executing
            // assembly. Its working directory is set to that folder, so any relative paths it uses
            // resolve there.
            string executablePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), TryFindResource("stringUpdaterApp") as string);

            try
            {
                // The configure arguments come from a resource. Calling Close on the returned
                // Process only releases this process's handle to it; the updater keeps running.
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = Path.GetDirectoryName(executablePath),
                    FileName = executablePath,
                    Arguments = TryFindResource("stringUpdaterCommandLineConfigure") as string
                }).Close();
            }
            catch (Exception ex1)
            {
                // The resource format is filled with the error message as {0}, a newline as {1}
                // and the updater path as {2}.
                MessageBox.Show(string.Format(TryFindResource("msgboxtextAutoUpdateSettingsError") as string, ex1.Message, Environment.NewLine, executablePath));
            }
        }

        /// <summary>
        /// Builds a plain-text license summary line by line and copies it to the clipboard. Each
        /// value is read from a LicenseManagerSingleton dependency property and unboxed with a
        /// direct cast, so those properties must hold the expected types.
        /// </summary>
        private void commandCopyLicInfo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(SIApp.ProductString);
            sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutVersionStringFormat") as string, SIApp.VersionString));
            sb.AppendLine();

            bool isRegistered = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsRegisteredProperty);
            bool isTrial = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty);
            bool isLicensed = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty);
            bool isTimeLimited = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTimeLimitedProperty);

            var license = (enumLicenseLevel)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseLevelProperty);
            var licenseType = (enumSILicenseType)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.SILicenseTypeProperty);
            var cat = (AlroVex.Licensing.enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty);

            // A trial note is added only when the license is licensed, registered and trial.
            // Licensed and registered without trial adds no status line. If either licensed or
            // registered is false, the unlicensed line is written whatever isTrial says.
            if (isLicensed && isRegistered)
            {
                if (isTrial)
                {
                    sb.AppendLine(Application.Current.TryFindResource("stringUnlicensedTrialVersion") as string);
                }
            }
            else
            {
                sb.AppendLine(Application.Current.TryFindResource("stringUnlicensedVersion") as string);
            }

            // The company label is literal text, while the labels that follow come from format
            // resources.
            sb.AppendLine(string.Format("Company Name: {0}", LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.CompanyNameProperty)));
            sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutCustomerIDStringFormat") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.CustomerIDProperty)));
            sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutLicenseIDStringFormat") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseIDProperty)));
            sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutLicenseTypeStringFormat") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseTypeTextProperty)));

            // The seat-count line never appears for the Floating level. Otherwise it appears when
            // the category is Professional, the type is PLUS, or the level is Enterprise. For
            // example, a non-floating Enterprise license shows it, but a Floating license of type
            // PLUS does not.
            if (license != enumLicenseLevel.Floating &&
                (cat == AlroVex.Licensing.enumSSLicenseCategory.Professional ||
                 licenseType == enumSILicenseType.PLUS ||
                 license == enumLicenseLevel.Enterprise))
            {
                sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutLicenseMaxNumUsersStringFormat") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.MaxLicSeatsProperty)));
            }

            // The network-site limit line appears only when the value is above zero. The value is
            // read twice, once cast to int for this test and once boxed for formatting.
            if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.MaxNetworkSitesProperty) > 0)
            {
                sb.AppendLine(string.Format(Application.Current.TryFindResource("stringAboutLicenseMaxNetworkSitesStringFormat") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.MaxNetworkSitesProperty)));
            }

            if (isTimeLimited)
            {
                // The expiration text is appended as it is. If the value is not a string, the
                // as-cast yields null and AppendLine writes only a line break.
                sb.AppendLine(LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.ExpirationTimeTextProperty) as string);
            }

            // Passing true for copy keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(sb.ToString(), true);
        }

        private void commandViewLogFiles_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The loop body runs only once, because both branches end in break. The log path is
            // therefore read once for each command.
            string path;
            while (true)
            {
                // SIApp.LogPath is read fresh each time, and the folder is opened through the
                // shell only if it exists at that moment.
                path = SIApp.LogPath;
                if (Directory.Exists(path))
                {
                    using (Process proc = new Process())
                    {
                        proc.StartInfo.FileName = path;
                        proc.StartInfo.UseShellExecute = true;
                        proc.Start();
                    }
                    break;
                }

                ShowErrorMessage("Log files directory does not exist.");
                break;
            }
        }

        private void commandOutputToPDF_Executed(
            object sender,
            ExecutedRoutedEventArgs e)
        {
            // The dialog is built before the check, because IsAllTabItemsEmpty is read from it.
            // When that returns true, the dialog is dropped without being shown.
            OutputToPdfDialog outputToPdfDialog = new OutputToPdfDialog(MainWindow);
            if (outputToPdfDialog.IsAllTabItemsEmpty)
            {
                ShowErrorMessage("PDF of Detailed Output is not supported.");
                return;
            }
            // Setting Owner before ShowDialog keeps the modal dialog above the main window.
            outputToPdfDialog.Owner = MainWindow;
            outputToPdfDialog.ShowDialog();
        }

        private void commandOutputToPDF_CanExecute(
            object sender,
            CanExecuteRoutedEventArgs e)
        {
            // Has two paths. When the parameter is "-1" and the source is the enhanced scroll
            // viewer, the site count of the network behind that viewer decides the result through
            // ai.IsWithinSiteLimit. Otherwise the command is enabled when any tab item is outside
            // the restricted set.
            Network network = null;
            Route route = null;
            StandardReportTabItem reportTabItem = null;

            // Equals("-1") matches only the string "-1"; a boxed integer -1 is not equal to the
            // string.
            if (e.Parameter != null && e.Parameter.Equals("-1") &&
                e.OriginalSource is FlowDocumentScrollViewerEnhanced)
            {
                FlowDocumentScrollViewerEnhanced viewer = (FlowDocumentScrollViewerEnhanced)e.OriginalSource;

                reportTabItem = viewer.FindAncestor<StandardReportTabItem>();

                // A report tab whose viewer's data context is a Project supplies both a network
                // and a route. The network is tested first, so the route decides only when the
                // report's Network is null.
                if (viewer.DataContext is Project && reportTabItem != null)
                {
                    network = reportTabItem.Network;
                    route = reportTabItem.Route;
                }
                else
                {
                    NetworkBasedTabItem networkBasedTabItem = viewer.FindAncestor<NetworkBasedTabItem>();
                    NetworkCCGBasedTabItem networkCCGBasedTabItem = viewer.FindAncestor<NetworkCCGBasedTabItem>();

                    // A CCG-based ancestor takes precedence. The plain network-based ancestor is
                    // used only when the viewer's data context is a Network or a NetworkSite.
                    if (networkCCGBasedTabItem?.NetworkCCG?.Network != null)
                    {
                        network = networkCCGBasedTabItem.NetworkCCG.Network;
                    }
                    else if ((viewer.DataContext is Network || viewer.DataContext is NetworkSite) &&
                             networkBasedTabItem != null)
                    {
                        network = networkBasedTabItem.Network;
                    }
                }

                // Once a network or route is found, the site-limit result is final and the
                // tab-item test below is skipped. If neither is found, control falls through to
                // that test.
                if (network != null)
                {
                    e.CanExecute = ai.IsWithinSiteLimit(network.NetworkSites.Count, true);
                    return;
                }

                if (route != null)
                {
                    // For a route, the sites counted are those of the route's network.
                    e.CanExecute = ai.IsWithinSiteLimit(route.Network.NetworkSites.Count, true);
                    return;
                }
            }

            // Enabled when at least one tab item, across all tab managers, is missing from the
            // restricted list. It is disabled when there are no tab items at all or every one is
            // restricted.
            List<TabItemBase> restrictedTabItems = MainWindow.restrictedNetworkTabItems();
            e.CanExecute =
                MainWindow.TabControlManager.AllTabManagers.SelectMany(t => t.AllTabItems).Where(x => !restrictedTabItems.Contains(x)).Any();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            using (Process proc = new Process())
            {
                // The URI is handed to the shell as a string, so the scheme it carries selects the
                // program that opens it.
                proc.StartInfo.FileName = e.Uri.ToString();
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
            }
        }

        private void mru_MouseLeftButtonUp(
            object sender,
            MouseButtonEventArgs e)
        {
            // The row's data context is expected to be an Mrulist entry. Any other context fails
            // the as-cast and the click is ignored.
            Mrulist mru = (sender as DataGridRow).DataContext as Mrulist;
            if (mru != null)
            {
                // Reopens the project through the window's own open command, passing the stored
                // file name as the parameter, so it follows the same path as a normal open.
                MainWindow.ProjectOpenCommand.Execute(mru.Filename, null);
            }
        }
    }
}
