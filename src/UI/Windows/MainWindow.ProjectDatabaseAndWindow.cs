/*
 * Handles three jobs for the main window: taking over a freshly converted project database, saving
 * the project, and fitting the window to the monitor work area. Both conversion-complete handlers
 * drop the current context, open the converted file, renumber IDs, show a dialog when duplicates
 * were found, then mark the whole project as new and modified so it must be saved under a new
 * name. ProjectSave(bool) decides the target filename and hands it to ProjectSave(string), which
 * delegates to ProjectSaveAsync, and ProjectSavePrompt guards actions that discard the context.
 * OnSourceInitialized installs a Win32 message hook that resizes or repositions the window on
 * three messages.
 */
using CommunityToolkit.Mvvm.Messaging;
using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using EVMEVIK;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Convert.STAS;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using static AlroVex.SI.UI.Windows.MainWindow;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow
    {
        #region SIProject database

        #region New

        /// <summary>
        /// Runs when the importer raised by the sender finishes; the sender must be a SIPImporter,
        /// because its ConvertedFilename is read through a cast further down, and any other sender
        /// throws InvalidCastException.
        /// </summary>
        private void sipConversionProgress(object sender, SipConversionCompleteEventArgs e)
        {
            // The open context is cleared without a save prompt, so the converted database
            // replaces whatever project was loaded.
            if (ProjectContext != null)
            {
                ProjectContext = null;
            }

            //Diagnostics
            if (!string.IsNullOrEmpty(e.Message))
                MessageBox.Show(this, e.Message, TryFindResource("stringSipConversionImportDiagnostic") as string, MessageBoxButton.OK);

            // With this flag set, ProjectSave(bool) ignores ProjectFileName and opens the save
            // dialog, so the placeholder text below is never used as a path.
            _isNewProject = true;
            ProjectFileName = TryFindResource("stringProjectNotSaved") as string;

            // The second argument passed to OpenSIProjectDB is false for both importers.
            ProjectContext = SIProjectDB.OpenSIProjectDB(((SIPImporter)sender).ConvertedFilename, false);

            // The returned dictionary is keyed by project objects; only its key types are used
            // below, to pick which category headings to list.
            Dictionary<object, string> duplicates = Project.GenerateUniqueIDs(true);
            if (!duplicates.IsNullOrEmpty())
            {
                // Each entry pairs a text line with the typeface it is drawn in, so plain and bold
                // lines can alternate in one dialog.
                List<Tuple<string, Typeface>> multiLineText = new();

                Typeface times = new("Tahoma"), timesBold = new(new FontFamily("Tahoma"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_0") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_1_imported") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_2") as string, timesBold));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_3") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_4") as string, timesBold));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_5") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_6") as string, times));

                const int lineHeight = 12;
                // The base increase is 12 << 1 = 24; each category heading adds 12 more, so
                // duplicates among sites, networks and routes give 24 + 3 * 12 = 60 extra units of
                // height.
                int dialogSizeIncrease = lineHeight << 1;

                //***** If there are any sites/networks/routes... *****//

                if (duplicates.Keys.OfType<Site>().Any())
                {
                    // The leading newline puts a blank line before each category heading.
                    multiLineText.Add(new Tuple<string, Typeface>("\nSites", timesBold));
                    dialogSizeIncrease += lineHeight;
                }
                if (duplicates.Keys.OfType<Network>().Any())
                {
                    multiLineText.Add(new Tuple<string, Typeface>("\nNetworks", timesBold));
                    dialogSizeIncrease += lineHeight;
                }
                if (duplicates.Keys.OfType<Route>().Any())
                {
                    multiLineText.Add(new Tuple<string, Typeface>("\nRoutes", timesBold));
                    dialogSizeIncrease += lineHeight;
                }

                FormattedMsgDialog msg = new(multiLineText, TryFindResource("msgDuplicateIDsFoundTitle") as string);
                // Height is raised after construction so the extra heading lines fit without
                // scrolling.
                msg.Height += dialogSizeIncrease;
                msg.Owner = this;
                msg.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                msg.ShowDialog();
            }

            // Sites, networks and the project itself are flagged as newly created; routes are not
            // touched here.
            foreach (Site site in Project.AllSites)
                site.IsNewCreated = true;
            foreach (Network network in Project.AllNetworks)
                network.IsNewCreated = true;
            Project.IsNewCreated = true;

            // Setting IsModified makes ProjectSavePrompt ask before the imported project is
            // discarded.
            ProjectContext.IsModified = true;
            // The status is set to Ready only after the duplicate dialog has been closed, because
            // ShowDialog blocks until then.
            ApplicationStatus = (int)enumApplicationStatus.Ready;

            // Errors while switching to the site tab or focusing the tree are swallowed, since the
            // import itself has already completed at this point.
            try
            {
                ribbonTabSite.IsSelected = true;
                TreeViewSites.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same name as the handler above; C# picks the overload by event argument type, and this
        /// one requires a StasConverter sender.
        /// </summary>
        private void sipConversionProgress(object sender, StasConversionCompleteEventArgs e)
        {
            if (ProjectContext != null)
            {
                ProjectContext = null;
            }

            _isNewProject = true;
            ProjectFileName = TryFindResource("stringProjectNotSaved") as string;

            // Opens the file written by the converter, in the same way as the other handler.
            ProjectContext = SIProjectDB.OpenSIProjectDB(((StasConverter)sender).ConvertedFilename, false);

            Dictionary<object, string> duplicates = Project.GenerateUniqueIDs(true);
            if (!duplicates.IsNullOrEmpty())
            {
                List<Tuple<string, Typeface>> multiLineText = new();

                Typeface times = new("Tahoma"), timesBold = new(new FontFamily("Tahoma"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_0") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_1_imported") as string, times));
                multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_2") as string, timesBold));

                const int lineHeight = 12;
                int dialogSizeIncrease = lineHeight << 1;

                //***** If there are any sites/networks/routes... *****//

                if (duplicates.Keys.OfType<Site>().Any())
                {
                    // Here the third and fourth text lines appear only when sites have duplicates,
                    // and the fifth and sixth only when networks do, unlike the other handler,
                    // which always shows all seven.
                    multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_3") as string, times));
                    multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_4") as string, timesBold));
                    dialogSizeIncrease += lineHeight;
                }
                if (duplicates.Keys.OfType<Network>().Any())
                {
                    multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_5") as string, times));
                    multiLineText.Add(new Tuple<string, Typeface>(TryFindResource("dialogtextDuplicateIDsFound_6") as string, times));
                    dialogSizeIncrease += lineHeight;
                }
                if (duplicates.Keys.OfType<Route>().Any())
                {
                    multiLineText.Add(new Tuple<string, Typeface>("\nRoutes", timesBold));
                    dialogSizeIncrease += lineHeight;
                }

                FormattedMsgDialog msg = new(multiLineText, TryFindResource("msgDuplicateIDsFoundTitle") as string);
                msg.Height += dialogSizeIncrease;
                msg.Owner = this;
                msg.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                msg.ShowDialog();
            }

            // The project is flagged before its sites and networks here; the order has no effect
            // on the result.
            Project.IsNewCreated = true;
            foreach (Site site in Project.AllSites)
                site.IsNewCreated = true;
            foreach (Network network in Project.AllNetworks)
                network.IsNewCreated = true;

            ProjectContext.IsModified = true;
            ApplicationStatus = (int)enumApplicationStatus.Ready;

            //Diagnostics
            if (string.IsNullOrEmpty(e.Message)) return;

            // The diagnostic message comes last here, after the duplicate dialog and the Ready
            // status, while the other handler shows it first.
            MessageBox.Show(this, e.Message, TryFindResource("stringSipConversionImportDiagnostic") as string, MessageBoxButton.OK);
        }

        #endregion

        #region Open

        #endregion

        #region Save

        /// <summary>
        /// Returns true only when a file was actually written; a cancelled dialog or any exception
        /// yields false.
        /// </summary>
        public async Task<bool> ProjectSave(bool isSaveAs)
        {
            try
            {
                // A new or imported project has no real path yet, so a null filename forces the
                // save dialog below.
                string filename = _isNewProject ? null : ProjectFileName;

                //***** If the current file is read-only, a new filename is required... *****//

                if (!isSaveAs && filename != null && (File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // A read-only target turns a plain Save into Save As after a warning;
                    // GetAttributes throws for a missing file, which the catch below reports.
                    isSaveAs = true;
                    MessageBox.Show(TryFindResource("stringProjectFileReadonlyMsg") as string, 
                        SIApp.ProductString, 
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }

                //***** If there is no filename or the user wants a new one, we need to prompt for it... *****//

                if (filename == null || isSaveAs)
                {
                    // Because ?? binds looser than +, the suggested name is the existing filename
                    // or, when null, _newProjectName followed by the extension resource, e.g.
                    // "Project1" plus ".ext".
                    SaveFileDialog sd = new()
                    {
                        OverwritePrompt = true,
                        Filter = TryFindResource("stringSaveFileDialogFilter") as string,
                        Title = TryFindResource("stringSaveProjectDialogTitle") as string,
                        FileName = filename ?? _newProjectName + TryFindResource("stringProjectFileExtension")
                    };

                    //Show save file dialog
                    bool? result = sd.ShowDialog();

                    // A cancelled or closed dialog aborts the save with false, which also cancels
                    // any action waiting on ProjectSavePrompt.
                    if (result != true) return false;

                    //Retrieve filename
                    filename = sd.FileName;
                }

                // Exceptions thrown by the awaited save propagate into the catch below as well.
                return await ProjectSave(filename);
            }
            catch (Exception e)
            {
                // Errors are shown to the user instead of rethrown, so callers only see the false
                // result.
                showErrorMessage(e.Message);
            }
            return false;
        }

        //Method name is deliberately verbose for readability.
        // ReSharper disable once InconsistentNaming
        public async Task<bool> ProjectSave(string filename)
        {
            // ProjectSaveAsync reads and sets the window's properties on this thread and writes
            // the file on a worker thread.
            return await ProjectSaveAsync(filename);
        }

        /// <summary>
        /// Prompts the user about whether he/she wants to save the current project before performing an action requiring the current project context to be disposed.
        /// </summary>
        /// <returns>True to indicate the operation can go on, false to indicate cancellation.</returns>
        // Method name is deliberately verbose for readability.
        // ReSharper disable once InconsistentNaming
        public async Task<bool> ProjectSavePrompt()
        {
            // Nothing to lose: with no context, or no unsaved changes, the caller may proceed
            // without asking.
            if (ProjectContext is null || !ProjectContext.IsModified)
                return true;

            // The prompt text is built from the resource format string with the project name as
            // argument {0}.
            MessageBoxResult msg = MessageBox.Show(string.Format(TryFindResource("stringFormatProjectPromptToSaveMsg") as string, Project.Name),
                SIApp.ProductString,
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            // Yes depends on the save outcome, so cancelling the save dialog also cancels the
            // pending action.
            switch (msg)
            {
                case MessageBoxResult.Cancel:
                    return false;
                case MessageBoxResult.Yes:
                    return await ProjectSave(false);
                case MessageBoxResult.No:
                // Any result other than Yes or Cancel is treated as No, letting the action
                // continue without saving.
                default:
                    return true;
            }
        }

        #endregion

        #endregion

        #region Windows style & behaviour

        /// <summary>
        /// Returns the corresponding window coordinates.
        /// </summary>
        private Vector ToWindowCoordinates(Point point)
        {
            // Before the window has a presentation source there is no device transform, so a zero
            // vector is returned.
            HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(this);
            if (hwndSource is null) return new Vector();

            // TransformFromDevice maps device pixels to device-independent units; only the scale
            // terms are applied and offsets are ignored. At 144 DPI, M11 is 96/144, so point (300,
            // 150) becomes (200, 100).
            Matrix transformMatrix = hwndSource.CompositionTarget.TransformFromDevice;
            return new Vector(transformMatrix.M11 * point.X, transformMatrix.M22 * point.Y);
        }

        /// <summary>
        /// OnSourceInitialized override, used for snapping functionalities.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only once the source is initialized, which is why the hook
            // is added here and not in the constructor.
            nint handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(_HwndSourceHook);
        }

        /// <summary>
        /// Adds support to use WindowChrome to emulate snapping functionalities.
        /// </summary>
        /// <param name="hwnd">Handler.</param>
        /// <param name="msg">MSG.</param>
        /// <param name="wParam">WParam.</param>
        /// <param name="lParam">LParam.</param>
        /// <param name="handled">If true, then original WndProc is no longer being processed.</param>
        /// <returns></returns>
        private nint _HwndSourceHook(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            // Every message falls through to the default window procedure, because handled is
            // never set and zero is always returned.
            switch ((WM)msg)
            {
                case WM.GETMINMAXINFO:
                    {
                        // lParam points to a MINMAXINFO owned by the system; it is copied out
                        // here, edited, and written back at the end of this case.
                        MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

                        // Adjust the maximized size and position to fit the work area of the correct monitor
                        int MONITOR_DEFAULTTONEAREST = 0x00000002;
                        // The monitor nearest the window is used, so a window straddling screens
                        // still gets one monitor's work area.
                        nint monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                        if (monitor != nint.Zero)
                        {
                            MONITORINFO monitorInfo = new();
                            GetMonitorInfo(monitor, monitorInfo);

                            RECT rcWorkArea = monitorInfo.rcWork;
                            RECT rcMonitorArea = monitorInfo.rcMonitor;

                            //Compute offset
                            //-----------------------------------------------------
                            int leftPosOffset = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                            // ptMaxPosition is relative to the monitor origin, hence the
                            // difference from rcMonitor: a 40-pixel taskbar on the left gives
                            // work.left 40 and an offset of 40.
                            int topPosOffset = Math.Abs(rcWorkArea.top - rcMonitorArea.top);

                            //Compute working area width and height
                            //-----------------------------------------------------
                            int workingAreaWidth = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                            // With a 1920-pixel monitor and that 40-pixel taskbar, the width is
                            // 1920 - 40 = 1880.
                            int workingAreaHeight = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

                            //Compute working area width and height
                            //-----------------------------------------------------
                            mmi.ptMaxSize.x = workingAreaWidth;
                            mmi.ptMaxSize.y = workingAreaHeight;
                            mmi.ptMaxPosition.x = leftPosOffset;
                            mmi.ptMaxPosition.y = topPosOffset;

                            // The resize is queued at Background priority, so it runs after this
                            // message has been returned rather than inside it.
                            Application.Current.Dispatcher?.BeginInvoke(
                                DispatcherPriority.Background,
                                new ThreadStart(() =>
                                {
                                    // Flag 512 is SWP_NOOWNERZORDER, so the window is both moved
                                    // and sized to the full work area in screen coordinates.
                                    SetWindowPos(hwnd, nint.Zero, rcWorkArea.left, rcWorkArea.top, workingAreaWidth, workingAreaHeight, 512);
                                }));
                        }

                        // Writes the edited limits back; the true argument frees any old contents
                        // at that pointer before copying.
                        Marshal.StructureToPtr(mmi, lParam, true);
                    }
                    break;

                // Sent when the user finishes dragging or resizing; the window is then resized to
                // the work area of the monitor it ended up on.
                case WM.EXITSIZEMOVE:
                    {
                        //Computes monitor that window belongs to
                        int MONITOR_DEFAULTTONEAREST = 0x00000002;
                        nint monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                        //Computes monitor info
                        if (monitor != nint.Zero)
                        {
                            MONITORINFO monitorInfo = new();
                            GetMonitorInfo(monitor, monitorInfo);

                            RECT rcWorkArea = monitorInfo.rcWork;

                            //Compute working area width and height
                            //-----------------------------------------------------
                            int workingAreaWidth = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                            int workingAreaHeight = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

                            //Compute working area width and height
                            //-----------------------------------------------------
                            Application.Current.Dispatcher?.BeginInvoke(
                                DispatcherPriority.Background,
                                new ThreadStart(() =>
                                {
                                    // Same queued move and resize as in the GETMINMAXINFO case,
                                    // again with flag 512.
                                    SetWindowPos(hwnd, nint.Zero, rcWorkArea.left, rcWorkArea.top, workingAreaWidth, workingAreaHeight, 512);
                                }));
                        }
                    }
                    break;

                // Sent when the window is shown; this case only moves the window and keeps its
                // size.
                case WM.SHOWWINDOW:
                    {
                        //Computes monitor that window belongs to
                        int MONITOR_DEFAULTTONEAREST = 0x00000002;
                        nint monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                        //Computes monitor info
                        if (monitor != nint.Zero)
                        {
                            MONITORINFO monitorInfo = new();
                            GetMonitorInfo(monitor, monitorInfo);

                            RECT rcWorkArea = monitorInfo.rcWork;

                            //Compute working area width and height
                            //-----------------------------------------------------
                            Application.Current.Dispatcher?.BeginInvoke(
                                DispatcherPriority.Background,
                                new ThreadStart(() =>
                                {
                                    // Flags 513 combine SWP_NOSIZE (1) with SWP_NOOWNERZORDER
                                    // (512). The zero width and height are therefore ignored, and
                                    // only the position moves to the work area's corner.
                                    SetWindowPos(hwnd, nint.Zero, rcWorkArea.left, rcWorkArea.top, 0, 0, 513);
                                }));
                        }
                    }
                    break;
            }

            return nint.Zero;
        }
        #endregion
    }
}
