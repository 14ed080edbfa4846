/*
 * Hosts a map control in a window that stays alive for reuse and remembers where it was placed. A
 * preview raised by a map becomes a site in the open project, but only if the user confirms it in
 * a dialog. On load, the saved bounds are restored through the Win32 SetWindowPos call. If they
 * are out of int range or not enough on any screen, the window is centred instead. Once loaded,
 * moves and resizes write back to the workspace settings. Position is stored scaled by the DPI
 * factor, while size is stored unscaled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MimeviaMapsWindow.xaml
    /// </summary>
    public partial class MimeviaMapsWindow : Window
    {

        #region properties and declarations

        public MimeviaMaps MimeviaMapsControl
        {
            get { return mapView; }
        }

        /// <summary>
        /// MainWindow
        /// </summary>
        public static readonly DependencyProperty MainWindowProperty
            = DependencyProperty.Register("MainWindow",
                         typeof(MainWindow), typeof(MimeviaMapsWindow));

        /// <summary>
        /// MainWindow
        /// </summary>
        public MainWindow MainWindow
        {
            get { return (MainWindow)GetValue(MainWindowProperty); }
            set { SetValue(MainWindowProperty, value); }
        }

        #endregion

        #region contructor

        /// <summary>
        /// MainWindow is set before InitializeComponent so bindings and handlers can read it. It is
        /// also made Owner, so this window stays above the main window.
        /// </summary>
        public MimeviaMapsWindow(MainWindow mw)
        {
            MainWindow = mw;
            Owner = MainWindow;
            InitializeComponent();
        }

        #endregion

        #region UI control event handlers

        /// <summary>
        /// Nothing happens unless the event carries site data and a project is open, because the
        /// preview result can only be added to a project. The map that raised the event (this
        /// window's or the main window's) makes the site.
        /// </summary>
        internal void mapView_PreviewSite(object sender, RoutedEventArgs e)
        {
            // Both casts throw if the handler is attached to anything other than a MimeviaMaps
            // raising MapViewRoutedEventArgs.
            MimeviaMaps map = (MimeviaMaps)sender;
            object siteData = ((Mapping.MapViewRoutedEventArgs)e).SiteData;;

            if (siteData != null && MainWindow.Project != null)
            {

                // The dictionary starts empty, is passed to CreateSite, and is then handed to the
                // dialog as OrientationMapping. Anything CreateSite stores in it therefore reaches
                // the dialog.
                Dictionary<double, int> om = new Dictionary<double, int>();
                string modelSignature = UserSettingsManager.UserOptions.Model_signature;

                Site s = map.CreateSite(siteData, SIResourceManager.GetModel(modelSignature), null, om);


                // The dialog's owner is the window that contains the raising map, so it opens over
                // whichever window the user was working in.
                var f = new MapSnipPreviewDialog()
                {
                    Site = s,
                    Tag = siteData,
                    Mapview = map,
                    OrientationMapping = om,
                    Owner = GetWindow(map),
                    ProjectContext = MainWindow.ProjectContext
                };

                // ShowDialog returns a nullable bool, so only an explicit true adds the site.
                // Cancelling or closing the dialog adds nothing.
                if (f.ShowDialog() == true)  
                {
                    // f.Site is read after the dialog closes and goes into the folder currently
                    // selected in the main window's project pane.
                    MainWindow.Project.AddExternalSite(f.Site, f.Site.Model, 2, MainWindow.siteProjectPane.CurrentFolder, 1, default(enumSIIDSeparatorOptions));
                }
            }
        }


        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            double l, t, w, h;

            l = UserSettingsManager.UserWorkspace.Map_Window_Left;
            t = UserSettingsManager.UserWorkspace.Map_Window_Top;
            w = UserSettingsManager.UserWorkspace.Map_Window_Width;
            h = UserSettingsManager.UserWorkspace.Map_Window_Height;

            // All four values are checked before any cast to int, because casting NaN, infinity or
            // an out-of-range double gives no usable position.
            if (IsInIntRange(l) && IsInIntRange(t) && IsInIntRange(w) && IsInIntRange(h))
            {
                var wih = new WindowInteropHelper(this);
                Rect wr = new(l, t, w, h);

                if (!CheckIfRectIsOnScreen(wr))
                {
                    // The window is moved to the saved spot before centring. Screen.FromHandle
                    // then picks the screen holding most of the window, so centring happens on the
                    // monitor nearest the saved position.
                    SetWindowPos(wih.Handle, wih.Handle, (int)l, (int)t, (int)Width, (int)Height, 0x0004 | 0x0001);
                    BringDialogToCentre();
                    return;
                }

                // The saved position is in device pixels. For example, at a scale of 1.5 a Left of
                // 200 was saved as 300, and moving to x = 300 pixels puts the window back at Left
                // 200.
                SetWindowPos(wih.Handle, wih.Handle, (int)l, (int)t, (int)Width, (int)Height, 0x0004 | 0x0001);
                _ = GetDialogScreen().WorkingArea;

                PresentationSource source = PresentationSource.FromVisual(this);

                double DpiScaleFactor = 1;
                if (source != null)
                {
                    Matrix m = source.CompositionTarget.TransformToDevice;
                    DpiScaleFactor = m.M11;
                }

                // Width and Height are WPF units, matching how SizeChanged stored them, so they
                // are assigned directly without scaling.
                Width = w;
                Height = h;
            }
            else
            {
                BringDialogToCentre();
            }
        }

        #endregion

        #region window event handlers

        private void window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden, so the same instance and its map can
            // be shown again.
            e.Cancel = true;
            Hide();
        }

        private void window_LocationChanged(object sender, EventArgs e)
        {
            // The IsLoaded check stops moves made during creation from overwriting the saved
            // position before window_Loaded has read it.
            if (IsLoaded)
            {
                PresentationSource source = PresentationSource.FromVisual(this);

                double DpiScaleFactor = 1;
                if (source != null)
                {
                    Matrix m = source.CompositionTarget.TransformToDevice;
                    DpiScaleFactor = m.M11;
                }

                // Left and Top are multiplied by the DPI factor so window_Loaded can pass them
                // straight to SetWindowPos as pixels.
                UserSettingsManager.UserWorkspace.Map_Window_Left = Left * DpiScaleFactor;
                UserSettingsManager.UserWorkspace.Map_Window_Top = Top * DpiScaleFactor;
            }
        }

        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsLoaded)
            {
                PresentationSource source = PresentationSource.FromVisual(this);

                double DpiScaleFactor = 1;
                if (source != null)
                {
                    Matrix m = source.CompositionTarget.TransformToDevice;
                    DpiScaleFactor = m.M11;
                }

                // Size is stored from NewSize in WPF units, unlike position.
                UserSettingsManager.UserWorkspace.Map_Window_Width = e.NewSize.Width;
                UserSettingsManager.UserWorkspace.Map_Window_Height = e.NewSize.Height;
            }
        }

        #endregion

        #region screen calcs

        /// <summary>
        /// Screen.FromHandle chooses the screen that contains the largest part of the window. The
        /// primary screen is the fallback.
        /// </summary>
        internal System.Windows.Forms.Screen GetDialogScreen()
        {
            var s = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);

            if (s != null)
            { return s; }

            return System.Windows.Forms.Screen.PrimaryScreen;

        }

        public void BringDialogToCentre()
        {
            double DpiScaleFactor;

            var wa = GetDialogScreen().WorkingArea;
            PresentationSource source = PresentationSource.FromVisual(this);
            double w = UserSettingsManager.UserWorkspace.Map_Window_Width;
            double h = UserSettingsManager.UserWorkspace.Map_Window_Height;

            DpiScaleFactor = 1;
            if (source != null)
            {
                Matrix m = source.CompositionTarget.TransformToDevice;
                DpiScaleFactor = m.M11;
            }

            var wih = new WindowInteropHelper(this);

            // The saved size is used when both values fit in an int. Otherwise the current Width
            // and Height are used.
            if (IsInIntRange(w) && IsInIntRange(h))
            {
                // With a 1920×1040 working area at 0,0, w = 800, h = 600 and a factor of 1, the
                // window lands at 560,220 with size 800×600.
                SetWindowPos(wih.Handle, wih.Handle, (int)((wa.Width - w) / 2 + wa.Left),
                             (int)((wa.Height - h) / 2 + wa.Top),
                             (int)(w * DpiScaleFactor),
                             (int)(h * DpiScaleFactor), 0x0004);
            }
            else
            {
                SetWindowPos(wih.Handle, wih.Handle, (int)((wa.Width - Width * DpiScaleFactor) / 2 + wa.Left), (int)((wa.Height - Height * DpiScaleFactor) / 2 + wa.Top),
                             (int)(Width * DpiScaleFactor), (int)(Height * DpiScaleFactor), 0x0004);
            }

            // The final bounds are written back in the same units the change handlers use:
            // position scaled, size not. This replaces saved values that failed the range check.
            UserSettingsManager.UserWorkspace.Map_Window_Left = Left * DpiScaleFactor;
            UserSettingsManager.UserWorkspace.Map_Window_Top = Top * DpiScaleFactor;
            UserSettingsManager.UserWorkspace.Map_Window_Width = Width;
            UserSettingsManager.UserWorkspace.Map_Window_Height = Height;
        }

        /// <summary>
        /// Rejects any value that would not survive a cast to int. For example, 3e9 exceeds
        /// int.MaxValue and fails.
        /// </summary>
        private static bool IsInIntRange(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value)
                   && value >= int.MinValue && value <= int.MaxValue;
        }

        /// <summary>
        /// Returns true when some screen's working area overlaps the rect by more than a third of
        /// its width and a third of its height. For example, a 900×600 rect needs more than 300×200
        /// of overlap, so a 250-pixel-wide overlap fails. Only whether a match exists matters, not
        /// which screen wins the ordering.
        /// </summary>
        internal bool CheckIfRectIsOnScreen(Rect rect)
        {

            var winScreen = System.Windows.Forms.Screen.AllScreens.
                Select(s => new { Screen = s, DialogIntersect = Rect.Intersect(rect, new Rect(s.WorkingArea.Left, s.WorkingArea.Top, s.WorkingArea.Width, s.WorkingArea.Height)) }).
                Where(si => !si.DialogIntersect.IsEmpty && ((si.DialogIntersect.Width > rect.Width / 3) && (si.DialogIntersect.Height > rect.Height / 3))).
                OrderByDescending(si => si.DialogIntersect.Width * si.DialogIntersect.Height).FirstOrDefault();

            if (winScreen is not null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region replace  <Window>  to avoid default positioning behaviour

        /// <summary>
        /// Every call passes the window's own handle as hWndInsertAfter, and the returned bool is
        /// ignored by all callers.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowPos")]
        internal static extern bool SetWindowPos
         (
              IntPtr hWnd,           // window handle
              IntPtr hWndInsertAfter,   // placement-order handle
              int X,         // horizontal position
              int Y,         // vertical position
              int cx,          // width
              int cy,          // height
              uint flags          // window positioning flags
         );

        #endregion

    }
}
