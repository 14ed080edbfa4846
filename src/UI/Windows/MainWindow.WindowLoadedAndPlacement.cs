using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xaml;
using System.Xml.Serialization;
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Newtonsoft.Json;
using EVMEVIK;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGridClipboardCellContent = System.Windows.Controls.DataGridClipboardCellContent;
using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Screen = System.Windows.Forms.Screen;

namespace AlroVex.SI.UI.Windows;

#region Main Window
public partial class MainWindow : Window
{
    #region Structs and enums
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Laid out sequentially so its fields match the native MINMAXINFO when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;

        // max size
        public POINT ptMaxSize;

        // max position
        public POINT ptMaxPosition;

        /// min track size
        public POINT ptMinTrackSize;

        /// max track size
        public POINT ptMaxTrackSize;
    }

    // RECT structure required by WINDOWPLACEMENT structure
    [Serializable]
    public struct RECT
    {
        public int left, top, right, bottom;
    }

    // WINDOWPLACEMENT stores the position, size, and state of a window
    [Serializable]
    public struct WINDOWPLACEMENT
    {
        /// <summary>
        /// Must hold the struct size in bytes before the struct is passed to SetWindowPlacement.
        /// </summary>
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
    #endregion

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        CheckForUpdates(true);

        string commandLineProject = (Application.Current as App).ProjectViaCommandline;
        bool opened = false;

        // An empty string means no project was given on the command line.
        if (commandLineProject != string.Empty)
        {
            try
            {
                // Only a project or an old project that is there can be opened; any other file
                // gets the open error, and the window starts with a new project as with none given.
                string extension = Path.GetExtension(commandLineProject);
                if (!File.Exists(commandLineProject)) throw new FileNotFoundException(null, commandLineProject);
                if (!extension.Equals(TryFindResource("stringProjectFileExtension") as string, StringComparison.OrdinalIgnoreCase) &&
                    !extension.Equals(TryFindResource("stringSIP9FileExtension") as string, StringComparison.OrdinalIgnoreCase)) throw new FileFormatException();

                // Opened as Open does: a project file in the background engine, with a fresh temporary
                // file as the output path, and an old project through its conversion.
                ProjectOpen(commandLineProject);
                opened = true;
            }
            catch (Exception openError)
            {
                showErrorMessage(string.Format(TryFindResource("stringOpeningProjectFailedMsgFormat") as string, commandLineProject, openError.Message));
            }
        }
        if (!opened && await ProjectSavePrompt()) ProjectNew();

        // Restore saved window position and size is possible
        if (UserSettingsManager.UserWindowPlacement != null && !UserSettingsManager.UserWindowPlacement.Window_Placement_XML.IsNullOrEmpty())
        {
            // EnsureHandle creates the native window handle if none exists yet, so the placement
            // calls have an HWND to act on.
            var hwnd = new WindowInteropHelper(this).EnsureHandle();
            GetWindowPlacement(hwnd, out var placement);
            var xmlSerializer = new XmlSerializer(typeof(WINDOWPLACEMENT));
            try
            {
                // The saved placement is an XML string; it is encoded as UTF-8 bytes so the
                // XmlSerializer can read it from a stream.
                using (MemoryStream memoryStream = new(new UTF8Encoding().GetBytes(UserSettingsManager.UserWindowPlacement.Window_Placement_XML)))
                    placement = (WINDOWPLACEMENT)xmlSerializer.Deserialize(memoryStream);

                // SetWindowPlacement expects length to hold the struct size, and the XML is not
                // trusted to carry it, so it is set after deserializing.
                placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                // A saved showCmd of 2 is turned into 1, so a window saved in that state is
                // restored in its normal state rather than that way.
                placement.showCmd = placement.showCmd == 2 ? 1 : placement.showCmd;
                SetWindowPlacement(hwnd, ref placement);
            }
            catch (InvalidOperationException) { }          
        }
        else WindowState = WindowState.Maximized; // Else maximize
            
        TryShowFirstRunMessage();
    }
}
#endregion
