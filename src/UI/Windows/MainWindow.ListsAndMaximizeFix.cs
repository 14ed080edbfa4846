/*
 * Gathers MainWindow helpers for error dialogs, launching an external updater, refreshing the site
 * and network lists, cleaning up ListBox selections, gallery and settings event handlers, and
 * Enter-key shortcuts. It also includes a static window-message hook that clamps the ribbon
 * window's maximized size and position to the current monitor's work area. The hook is attached
 * once the window handle exists and reads its limits from Application.Current.MainWindow, not from
 * the window that raised the message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems.Network;
using UserSettingsManager = AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Windows;

public partial class MainWindow
{

    // Error dialog with "Do not display messages again" checkbox
    private bool showDoNotShowAgainErrorMessage(string title, string msg)
    {
        // Of the buttons, only OK and the stop-messages button are shown.
        var msgbox = new StopShowingErrorMsgDialog(msg)
                     {
                         Title = title,
                         IconVisibility = Visibility.Collapsed,
                         ShowYesButton = false, ShowNoButton = false,
                         ShowStopMessagesButton = true,
                         ShowOKButton =  true,
                         Owner = this
                     };

        msgbox.ShowDialog();

        // Returns true only when the dialog reports NO as the clicked button; every other result
        // gives false.
        return msgbox.ButtonClicked == GeneralPurposeModelDialog.DlgResults.NO;
    }

    // Error message
    private void showErrorMessage(string title, string msg)
    {
        // Chooses the Information icon when the title contains the localized warning caption, and
        // the Warning icon otherwise.
        MessageBox.Show(this, msg, title, MessageBoxButton.OK, title.Contains(TryFindResource("msgboxtextWarningCaption") as string)
                                                                   ? MessageBoxImage.Information
                                                                   : MessageBoxImage.Warning);
    }


        #region Update routine

        public void CheckForUpdates(bool startup)
        {
            // Update not enabled
            if (!IsUpdateEnabled)
                return;

            // The updater executable is looked up next to the running assembly, and its file name
            // comes from a resource.
            string path = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                       TryFindResource("stringUpdaterApp") as string);

            // Check if update utility exists
            if (!File.Exists(path))
                return;

            // Is an Internet connection available?
            if (!InternetGetConnectedState(out _, 0))
                return;

            // Run utility
            ProcessStartInfo cmd = new()
                                   {
                                       UseShellExecute = true,
                                       WorkingDirectory = Path.GetDirectoryName(path),
                                       FileName = path,
                                       Arguments = TryFindResource(startup ? "stringUpdaterCommandLineStartup" : "stringUpdaterCommandLineManual") as string
                                   };

            // Start update process
            try { Process.Start(cmd).Close(); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        #endregion

        #region TTreeview sites

        internal void refreshTreeViewSites()
        {
            (TreeViewSites.Items).Refresh();
            // Refresh rebuilds the item views, so the tree's selections are reapplied afterwards.
            TreeViewSites.ReapplySelections();
        }

    #endregion


        // Refresh list View of Network Sites
    private void refreshListboxNetworkSites()
    {
        // Any exception thrown while the view refreshes is ignored.
        try
        {
            (TreeViewNetworkSites.Items).Refresh();
        }
        catch { }
    }


    /// <summary>
    /// Drops repeated references from the selection, keeping the earliest occurrence, then forces
    /// every remaining item's container to the selected state.
    /// </summary>
    internal void removeListBoxDuplicatedSelection(ListBox listbox)
    {
        // The scan runs from the last index down to 1, comparing each item with all earlier ones.
        // Example: [A,B,A] at i=2 matches j=0, so index 2 is removed, leaving [A,B]. Then i=1
        // finds no match.
        int i = listbox.SelectedItems.Count - 1;

        while (i > 0)
        {
            object currentitem = listbox.SelectedItems[i];

            for (int j = 0; j < i; j++)
            {
                // If the current selected item (clicked) appear twice then remove the last one
                if (currentitem == listbox.SelectedItems[j])
                {
                    // Removing at i only shifts later entries, so indexes below i stay valid for
                    // the next pass.
                    listbox.SelectedItems.RemoveAt(i);
                    break;
                }
            }

            i -= 1;
        }

        // To make sure all items are really selected...
        foreach (object item in listbox.SelectedItems)
        {
            // ContainerFromItem gives null for items without a generated container, such as
            // virtualized ones; the resulting exception is swallowed.
            try
            {
                (listbox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem).IsSelected = true;
            }
            catch { }
        }

    }


    // Template selection
    private void ribbongalleryTemplates_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        var Template = e.NewValue;

        // Setting SelectedItem to null below raises this event again with a null NewValue. This
        // check ends that second call.
        if (Template == null)
            return;

        (sender as RibbonGallery).SelectedItem = null;
    }



    private void siUserSettings_SourceUpdated(object sender, DataTransferEventArgs e)
    {
        // Runs whenever a binding pushes a value back to its source, which marks the user settings
        // as modified.
        UserSettingsManager.UserSetting.IsModified = true;
    }

    // User options selection
    private void ribbonGalleryUserOptions_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        (sender as RibbonGallery).SelectedItem = null;
    }


    // Refresh  "All network settings summary" tables
    public void RefreshOtherSitesTableInAllNetworkSettingsSummary()
    {
        // Flattens the tabs of every tab manager and refreshes each site-settings summary tab.
        foreach (var item in TabControlManager.AllTabManagers.SelectMany(t => t.AllTabItems.Where(i => i is SiteSettingsSummaryTabItem)))
            (item as SiteSettingsSummaryTabItem).refreshOtherSitesTable();
    }


    // Keep ribbon window sised inside screen boundaries
    private static void FixMaximize_RibbonWindow_SourceInitialized(object sender, EventArgs e)
    {
        // The window handle exists only once SourceInitialized fires, so the hook is attached
        // here.
        HwndSource.FromHwnd(new WindowInteropHelper(sender as Window).Handle).AddHook(FixMaximize_RibbonWindow_WndProc);
    }

    /// <summary>
    /// Never sets handled and always returns zero, so Windows still runs its default handling after
    /// these adjustments.
    /// </summary>
    private static IntPtr FixMaximize_RibbonWindow_WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        var ribbonwin = Application.Current.MainWindow;
        var state = new WorkingAreaFit { hwnd = hwnd };

        switch (msg)
        {
            case 0x0024:
                // In this message, lParam points to a MINMAXINFO that is read, edited and written
                // back in place.
                MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                var hm = MonitorFromWindow(hwnd, 2);
                MONITORINFO mi = new MONITORINFO();
                GetMonitorInfo(hm, mi);
                RECT workArea = mi.rcWork;

                // Maximized position is set to (1,1), and maximized size to the work area's width
                // and height.
                mmi.ptMaxPosition.x = 1;
                mmi.ptMaxPosition.y = 1;
                mmi.ptMaxSize.x = Math.Abs(workArea.right - workArea.left);
                mmi.ptMaxSize.y = Math.Abs(workArea.bottom - workArea.top) + 3; //add extra pixels for client area bleed
                // Minimum track size reuses MainWindow's MinWidth and MinHeight, truncated to int.
                mmi.ptMinTrackSize.x = (int)ribbonwin.MinWidth;
                mmi.ptMinTrackSize.y = (int)ribbonwin.MinHeight;

                Marshal.StructureToPtr(mmi, lParam, false);

                break;
            case 0x0005:
                // Only a wParam value of 2 is handled; any other size event is left alone.
                if (wParam.ToInt32() != 2)
                    break;

                var rect = new RECT();

                // Uses the DWM frame bounds. A nonzero HRESULT falls back to the plain window
                // rectangle.
                if (DwmGetWindowAttribute(hwnd, 9,
                                          out rect, Marshal.SizeOf(typeof(RECT))) != 0)
                    GetWindowRect(hwnd, out rect);

                int width = Math.Abs(rect.right - rect.left);
                int height = Math.Abs(rect.bottom - rect.top);

                var hMonitor = MonitorFromWindow(hwnd, 2);
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(hMonitor, monitorInfo);
                RECT workingArea = monitorInfo.rcWork;

                state.leftPosOffset = workingArea.left;
                state.topPosOffset = workingArea.top;

                state.workingAreaWidth = Math.Abs(workingArea.right - workingArea.left);
                // Adds the same 3-pixel allowance as the maximized height above. Example: work
                // area 0,0–1920,1040 gives width 1920 and height 1043.
                state.workingAreaHeight = Math.Abs(workingArea.bottom - workingArea.top) + 3;


                // With that work area, a measured 1936x1056 window exceeds both limits, so the
                // resize runs first.
                if (width > state.workingAreaWidth || height > state.workingAreaHeight)
                    ribbonwin.Dispatcher.Invoke(DispatcherPriority.Send, new Action(state.ResizeToWorkingArea));

                // Bounds are applied synchronously at Send priority, while positioning is queued
                // to run afterwards.
                ribbonwin.Dispatcher.Invoke(DispatcherPriority.Send, new Action(state.ApplyWorkingAreaBounds));
                ribbonwin.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(state.PositionInWorkingArea));
                break;
        }

        return IntPtr.Zero;
    }





    // Keyboard shortcuts
    private void mainwindow_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter does anything, and only while the site or network tree is active.
        if (ActiveTreeView == enumTreeViews.Site)
        {
            if (e.Key != Key.Enter)
                return;

            // Expand/Collapse selected folders with the Enter key, otherwise open the site layout
            var sf = TreeViewSites.SelectedItems.OfType<SiteFolder>().ToList();
            // If any folders are selected, Enter flips each one's expanded state; otherwise it
            // runs the site layout command.
            if (sf.Any())
                sf.ForEach(f => f.IsExpanded = !f.IsExpanded);
            else
                SiteSetupRibbonTab.SiteLayoutCommand.Execute(null, mainwindow);
        }
        else if (ActiveTreeView == enumTreeViews.Network)
        {
            if (e.Key != Key.Enter)
                return;

            // Expand/Collapse selected folders with the Enter key, otherwise open the route or network layout
            var nf = TreeViewNetworks.SelectedItems.OfType<NetworkFolder>().ToList();
            // Network works the same way, except that without folders it picks the route or
            // network layout command, depending on whether a route is selected.
            if (nf.Any())
                nf.ForEach(f => f.IsExpanded = !f.IsExpanded);
            else
            if(NetworkProjectPane.IsRouteSelected)
                RouteSetupRibbonTab.RouteLayoutCommand.Execute(null, mainwindow);
            else
                NetworkSetupRibbonTab.NetworkLayoutCommand.Execute(null, mainwindow);
        }
    }

}
